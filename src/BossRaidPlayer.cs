/*
 * Declares a MonoBehaviour for a boss-raid player whose lifecycle, hit, weapon-change and skill
 * methods all have empty bodies, so calling any of them has no effect.
 */
using UnityEngine;

public class BossRaidPlayer : MonoBehaviour
{
    #region 초기화
    void Start()
    {

    }

    void Update()
    {
        
    }

    public void InitPlayerInfo()
    {
        
    }
    #endregion

    #region hit & die
    public void HitDamage(int hit, int damage, bool die)
    {

    }
    #endregion

    #region item & skill
    public void ChangeWeapon(int characterSn)
    {
        
    }

    public void UseSkill(int skillSn)
    {
        
    }
    #endregion
}
