/*
 * Fills one reward slot with a soul icon, an accessory icon or a fixed reward sprite with a count.
 * Each setter turns on one of the two sprites and hides the other.
 */
using UnityEngine;
using UnityExtension;
using Soul;

public class RewardItem : MonoBehaviour
{
	public UISprite spSoulIcon;
	public UISprite spRewardIcon;
	public UILabel labelRewardCount;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetSoul(SoulInfo soul)
	{
		spSoulIcon.gameObject.SetActive(true);
		spRewardIcon.gameObject.SetActive(false);
		GlobalUtils.SetSoulSprite(spSoulIcon, soul.FileName);
		labelRewardCount.text = string.Empty;
	}

	/// <summary>
	/// The accessory icon is drawn in spSoulIcon, using the accessory table file found by
	/// AccessarySN.
	/// </summary>
	public void SetAccessary(AccessaryInfo acc)
	{
		spRewardIcon.gameObject.SetActive(false);
		spSoulIcon.gameObject.SetActive(true);
		AccessaryTableManager.AccessaryInfo tableInfo =  Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(acc.AccessarySN); 
		GlobalUtils.SetAccessarySprite(spSoulIcon, tableInfo.File);
		labelRewardCount.text = string.Empty;
	}

	/// <summary>
	/// Each of six type codes picks a fixed sprite name; an unknown code keeps the previous sprite
	/// but still sets the count.
	/// </summary>
	public void SetBasicReward(string type, int rewardCount)
	{
		spRewardIcon.gameObject.SetActive(true);
		spSoulIcon.gameObject.SetActive(false);
		switch(type)
        {
            case "g":
				spRewardIcon.spriteName = "gIcon_00";
				break;
            case "e":
				spRewardIcon.spriteName = "expIcon_00";
				break;
            case "c":
				spRewardIcon.spriteName = "diaIcon_00";
				break;
            case "s":
				spRewardIcon.spriteName = "bIcon_00";
				break;
            case "b":
				spRewardIcon.spriteName = "war_infinityIcon_00";
				break;
            case "st":
				spRewardIcon.spriteName = "starIcon_01";
				break;
		}
		labelRewardCount.text = rewardCount.ToString();
	}
}
