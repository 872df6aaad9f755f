/*
 * Attaches and triggers one helper skill per character. SkillCharacterInit reads the character's
 * AttType, adds the matching skill component to this object and, for most types, calls its Init.
 * SkillActionPlay later switches on the same AttType, activates the object and forwards the
 * character's final stats to that component's SkillStart. SkillCharacterInit must be called first,
 * since both other public methods read mGogActor.
 */
using UnityEngine;

public class SkillAction : MonoBehaviour
{
    /// <summary>
    /// Character whose AttType and FinalStat drive both switches; set only by SkillCharacterInit.
    /// </summary>
    GogCharacterAct mGogActor;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Call once before SkillActionPlay: the component added here is the one SkillActionPlay later
    /// fetches with GetComponent, so the two switches must keep the same type for each case.
    /// </summary>
    public void SkillCharacterInit(GogCharacterAct gogAct)
    {
        mGogActor = gogAct;
        // An AttType with no case adds nothing, and SkillActionPlay then returns false.
        switch (gogAct.m_GogCharacterBase.AttType)
        {
            case GogCharacterBase.ATT_TYPE.SLOW:
                BulletTime skill1 = gameObject.AddComponent<BulletTime>();
                skill1.Init();
                break;
            case GogCharacterBase.ATT_TYPE.DAMAGE:
                AttackDamage skill2 = gameObject.AddComponent<AttackDamage>();
                skill2.Init();
                break;
            case GogCharacterBase.ATT_TYPE.COIN:
                // COIN, AUTOBOMB and DEBUSLOW components are added without an Init call; the other
                // cases call Init right away.
                CoinMouse skill3 = gameObject.AddComponent<CoinMouse>();
                break;
            case GogCharacterBase.ATT_TYPE.AUTOBOMB:
                AutoBomb skill4 = gameObject.AddComponent<AutoBomb>();
                break;
            case GogCharacterBase.ATT_TYPE.SHIELD:
                ShieldTime skill5 = gameObject.AddComponent<ShieldTime>();
                skill5.Init();
                break;
            case GogCharacterBase.ATT_TYPE.SHOT_POW:
                PowerUp skill6 = gameObject.AddComponent<PowerUp>();
                skill6.Init();
                break;
            case GogCharacterBase.ATT_TYPE.DEFENCEUP:
                DefenceUp skill7 = gameObject.AddComponent<DefenceUp>();
                skill7.Init();
                break;
            case GogCharacterBase.ATT_TYPE.DEBUSLOW:
                DebuSlow skill8 = gameObject.AddComponent<DebuSlow>();
                break;
            case GogCharacterBase.ATT_TYPE.COOLTIME:
                SkillCoolTime skill9 = gameObject.AddComponent<SkillCoolTime>();
                skill9.Init();
                break;
            case GogCharacterBase.ATT_TYPE.POISIONSHOT:
                SkillPoisonShot skill10 = gameObject.AddComponent<SkillPoisonShot>();
                skill10.Init();
                break;
            case GogCharacterBase.ATT_TYPE.ICESHOT:
                SkillIceShot skill11 = gameObject.AddComponent<SkillIceShot>();
                skill11.Init();
                break;
            case GogCharacterBase.ATT_TYPE.UNBEATABLE:
                SkillUnbeatable skill12 = gameObject.AddComponent<SkillUnbeatable>();
                skill12.Init();
                break;
            case GogCharacterBase.ATT_TYPE.FEARSHOT:
                SkillFearShot skill13 = gameObject.AddComponent<SkillFearShot>();
                skill13.Init();
                break;
            case GogCharacterBase.ATT_TYPE.ELECTRICSHOCK:
                ElectricShock skill14 = gameObject.AddComponent<ElectricShock>();
                skill14.Init();
                break;
        }
    }

    /// <summary>
    /// Returns true only when AttType matched a case and a skill was started; y is passed through
    /// as the height the helper is placed at.
    /// </summary>
    public bool SkillActionPlay(float y)
    {
        bool isSkillActiveActor = false;
        switch (mGogActor.m_GogCharacterBase.AttType)
        {
            case GogCharacterBase.ATT_TYPE.SLOW:
                // Activating first matters: skills such as PowerUp start coroutines from
                // SkillStart, and Unity won't start a coroutine on an inactive object.
                gameObject.SetActive(true);
                // SLOW, COIN, ICESHOT and ELECTRICSHOCK receive only Duration and y; every other
                // case also passes Power.
                gameObject.GetComponent<BulletTime>().SkillStart(mGogActor.FinalStat().Duration, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.DAMAGE:
                gameObject.SetActive(true);
                // DAMAGE takes Power with a fixed true flag rather than a duration.
                gameObject.GetComponent<AttackDamage>().SkillStart(mGogActor.FinalStat().Power, true, y);

                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.COIN:
                gameObject.SetActive(true);
                GetComponent<CoinMouse>().SkillStart(mGogActor.FinalStat().Duration, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.AUTOBOMB:
                gameObject.SetActive(true);
                // AUTOBOMB and DEBUSLOW insert a fixed extra argument (5 and 3) between Duration
                // and Power.
                GetComponent<AutoBomb>().SkillStart(mGogActor.FinalStat().Duration, 5f, mGogActor.FinalStat().Power, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.SHIELD:
                gameObject.SetActive(true);
                // For SHIELD, Power becomes the shieldPower given to PlayerEvent and Duration how
                // long the shield stays up.
                GetComponent<ShieldTime>().SkillStart(mGogActor.FinalStat().Duration, mGogActor.FinalStat().Power, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.SHOT_POW:
                gameObject.SetActive(true);
                // Duration becomes the buff length dt and Power the value PowerUp writes into
                // powerUpRate.
                GetComponent<PowerUp>().SkillStart(mGogActor.FinalStat().Duration, mGogActor.FinalStat().Power, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.DEFENCEUP:
                gameObject.SetActive(true);
                GetComponent<DefenceUp>().SkillStart(mGogActor.FinalStat().Duration, mGogActor.FinalStat().Power, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.DEBUSLOW:
                gameObject.SetActive(true);
                GetComponent<DebuSlow>().SkillStart(mGogActor.FinalStat().Duration, 3f, mGogActor.FinalStat().Power, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.COOLTIME:
                gameObject.SetActive(true);
                GetComponent<SkillCoolTime>().SkillStart(mGogActor.FinalStat().Duration, mGogActor.FinalStat().Power, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.POISIONSHOT:
                gameObject.SetActive(true);
                GetComponent<SkillPoisonShot>().SkillStart(mGogActor.FinalStat().Duration, mGogActor.FinalStat().Power, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.ICESHOT:
                gameObject.SetActive(true);
                // ICESHOT's Duration is handed on to the shot ball's ShotPlay.
                GetComponent<SkillIceShot>().SkillStart(mGogActor.FinalStat().Duration, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.UNBEATABLE:
                gameObject.SetActive(true);
                GetComponent<SkillUnbeatable>().SkillStart(mGogActor.FinalStat().Duration, mGogActor.FinalStat().Power, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.FEARSHOT:
                gameObject.SetActive(true);
                GetComponent<SkillFearShot>().SkillStart(mGogActor.FinalStat().Duration, mGogActor.FinalStat().Power, y);
                isSkillActiveActor = true;
                break;
            case GogCharacterBase.ATT_TYPE.ELECTRICSHOCK:
                gameObject.SetActive(true);
                GetComponent<ElectricShock>().SkillStart(mGogActor.FinalStat().Duration, y);
                isSkillActiveActor = true;
                break;
        }
        // On false the object's active state is left unchanged.
        return isSkillActiveActor;
    }
    public int GetSkillIndex()
    {
        // Returns the enum's underlying integer; like SkillActionPlay it needs SkillCharacterInit
        // to have set mGogActor.
        return (int)mGogActor.m_GogCharacterBase.AttType;
    }



}
