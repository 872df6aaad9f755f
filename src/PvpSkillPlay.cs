/*
 * Runs one auto-firing skill slot for the PvP opponent. SetSkillData loads the icon, the use count
 * and a hidden skill character with PvpSkillAction attached. Update fires the skill whenever the
 * battle is running and the slot is not cooling down, then drains the mask over the cooldown. Each
 * use lowers the count until the slot is empty.
 */
using UnityEngine;

public class PvpSkillPlay : MonoBehaviour
{
    GogCharacterBase skillData;
    
    UISprite sprIcon;
    UISprite sprMask;
    UILabel lbCount;
    
    /// <summary>
    /// True until SetSkillData succeeds, and true again once the count reaches 0, which stops
    /// Update.
    /// </summary>
    public bool isEmpty = true;
    int skillCount;
	
	/// <summary>
	/// True while cooling down. skillTime counts up toward coolTime.
	/// </summary>
	bool bSkillPlay;
	float skillTime;
	float coolTime;
	
	GameObject skillCharacter;
	
    void Awake()
    {
        sprIcon = transform.Find( "Sprite" ).GetComponent<UISprite>();
        sprMask = transform.Find( "Mask" ).GetComponent<UISprite>();
        lbCount = transform.Find( "Count" ).GetComponent<UILabel>();
    }
    
    void Start()
    {
    }
    
    /// <summary>
    /// While isNoDamage is set, nothing fires and the cooldown also pauses, because the return
    /// comes before the timer update. Worked example: with coolTime 10, after 2.5 s the mask fill
    /// is 0.75. Once skillTime reaches coolTime, the slot is ready and fires again on a later frame
    /// if the battle is still running.
    /// </summary>
    void Update()
    {
		if( isEmpty ) { return; }
		if( null == skillData ) { return; }
		
		// 스킬 시전가능
		if( EasyFind<MatchingTeam>.instance.isNoDamage ) { return; }
		
		if( ! bSkillPlay )
		{
			if( EasyFind<PvpEnemyTeam>.instance.BattlePlayNow )
			{
				SkillPlay();
			}
		}
		else
		{
			// show skill cool time
			if( skillTime < coolTime )
			{
				skillTime += Time.deltaTime;
				float fillAmount = 1.0f - (skillTime / coolTime);
				sprMask.fillAmount = fillAmount;
			}
			else
			{
				// skill ready again;
				bSkillPlay = false;
			}
		}
    }
    
	/// <summary>
	/// Hides the slot's own background sprite and shows the icon and mask with the same skill
	/// image, the mask starting empty. The count comes from Star. The character prefab is loaded by
	/// FileName, placed at the origin on the "NoShadow" layer, has its SkillAction swapped for
	/// PvpSkillAction, and is kept inactive. SkillPlay needs skillCharacter set here.
	/// </summary>
	public void SetSkillData( GogCharacterBase data )
	{
		if( null == data ) { return; }

		skillData = data;
		isEmpty = false;

		transform.GetComponent<UISprite>().enabled = false;
		sprIcon.enabled = true;
		sprMask.enabled = true;

		sprMask.fillAmount = 0.0f;

		GlobalUtils.SetSkillSprite( sprIcon, skillData.FileName );
		GlobalUtils.SetSkillSprite( sprMask, skillData.FileName );

		lbCount.enabled = true;
		skillCount = skillData.Star;
		lbCount.text = skillCount.ToString();
		
		string sResName = "Prefab/Character/" + skillData.FileName;
		GameObject go1 = (GameObject)GlobalUtils.CreateInst<GameObject>( sResName );
		if( go1 )
		{
			GameObject go2 = GlobalUtils.InstantiateCheck( go1 );
            
			go2.transform.position = Vector3.zero;
			go2.transform.localScale = Vector3.one;
			go2.transform.localRotation = Quaternion.identity;
            int nLayer = LayerMask.NameToLayer("NoShadow");
            GlobalUtils.MoveToLayer(go2.transform, nLayer);
            SkillAction sa = go2.GetComponent<SkillAction>();
            if( null != sa )
            {
                sa.enabled = false;
                Destroy( go2.GetComponent<SkillAction>() );
            }
			go2.AddComponent<PvpSkillAction>();
            go2.SetActive( false );
            
			skillCharacter = go2;
		}
	}
    
	/// <summary>
	/// The cooldown length comes from ChargeSpeed_base. The character is activated before dispatch
	/// because SkillActionStart moves and animates it, and a COIN character is hidden again at
	/// once. Worked example: Star 3 shows 2, 1, 0, and the third use empties the slot.
	/// </summary>
	public void SkillPlay()
	{
		bSkillPlay = true;
		skillTime = 0;
		coolTime = skillData.ChargeSpeed_base;
		
		EasyFind<PvpEnemyTeam>.instance.SkillPlay();
		
		skillCharacter.SetActive( true );
		
		switch( skillData.AttType )
		{
		case GogCharacterBase.ATT_TYPE.SLOW :
			skillCharacter.GetComponent<PvpSkillAction>().SkillActionStart_Slow(
					EasyFind<MatchingTeam>.instance.WallVision2, skillData );
			break;
			
		case GogCharacterBase.ATT_TYPE.DAMAGE :		// 강력한 공격(일반))
			skillCharacter.GetComponent<PvpSkillAction>().SkillActionStart( skillData );
			break;
			
		case GogCharacterBase.ATT_TYPE.COIN :
			skillCharacter.GetComponent<PvpSkillAction>().SkillActionStart_COINMOUSE( skillData );
			skillCharacter.SetActive( false );
			break;
			
		case GogCharacterBase.ATT_TYPE.AUTOBOMB :
			skillCharacter.GetComponent<PvpSkillAction>().SkillActionStart_AUTOBOMB( skillData );
			break;

		case GogCharacterBase.ATT_TYPE.SHIELD :
			skillCharacter.GetComponent<PvpSkillAction>().SkillActionStart_SHIELD( skillData );
			break;

		case GogCharacterBase.ATT_TYPE.SHOT_POW :
			skillCharacter.GetComponent<PvpSkillAction>().SkillActionStart_POWUP( skillData );
			break;
			
		case GogCharacterBase.ATT_TYPE.DEFENCEUP :
			skillCharacter.GetComponent<PvpSkillAction>().SkillActionStart_DEFENCEUP( skillData );
			break;
			
		case GogCharacterBase.ATT_TYPE.COOLTIME :
			skillCharacter.GetComponent<PvpSkillAction>().SkillActionStart_COOLTIME( skillData );
			break;
			
		case GogCharacterBase.ATT_TYPE.UNBEATABLE :
			skillCharacter.GetComponent<PvpSkillAction>().SkillActionStart_UNBEATABLE( skillData );
			break;
		}
		
        lbCount.text = (--skillCount).ToString();
        
        if( 0 == skillCount )
        {
            isEmpty = true;
        }
	}
    
	/// <summary>
	/// Starts a cooldown of t seconds only when none is running, which holds off the next automatic
	/// cast.
	/// </summary>
	public void SetCoolTime( float t )
	{
		if( bSkillPlay )
		{
			return;
		}
		
		bSkillPlay = true;
		skillTime = 0;
		coolTime = t;
	}
}
