using UnityEngine;
using System;

// 게임 준비 화면의 특수 연계 효과: 현재 팀에서 이어진 슬롯 쌍(SlotMatchingPair)의 효과만 켠다.
public class SpecialLinkEffect : MonoBehaviour
{
	public void EnableSpecialLinkEffect()
	{
		GogCharacterInven inven = Singleton<GogCharacterInven>.Instance;
		inven.CheckCurrentSpecialLink();

		foreach (SlotMatchingPair pair in Enum.GetValues(typeof(SlotMatchingPair)))
		{
			transform.FindChild("Link_" + pair).gameObject.SetActive(inven.mListSpecialLink.Contains(pair));
		}
	}
}
