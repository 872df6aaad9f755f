/*
 * Runs a button cooldown: CoolTimeSkill disables the button's collider, shows its Mask sprite
 * draining from full to empty over t seconds, then restores both.
 */
using UnityEngine;
using System.Collections;

public class SkillManager : MonoBehaviour
{
    bool bSkillAble = true;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ClickSkill()
    {
    }

    public void ClickSkill_Slow()
    {
    }

    public void DisableSkill()
    {
    }

    public void EnableSkill()
    {
    }

    public void CoolTimeSkill(float t, BoxCollider bc)
    {
        StartCoroutine(CoolTime(t, bc));
    }

    /// <summary>
    /// Example: t = 4 gives fillAmount 0.75 after 1 s; with t ≤ 0 the loop is skipped and the
    /// button is restored at once.
    /// </summary>
    IEnumerator CoolTime(float t, BoxCollider bc)
    {
        bc.enabled = false;
        UISprite spr = bc.transform.Find("Mask").GetComponent<UISprite>();
        spr.enabled = true;
        float sumf = 0f;
        while (sumf < t)
        {
            sumf += Time.deltaTime;
            float rate = 1f - (sumf / t);
            spr.fillAmount = rate;
            yield return null;
        }
        bc.enabled = true;
        spr.enabled = false;
    }



}
