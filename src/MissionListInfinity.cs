/*
 * Shows one infinity-mission entry, or an empty spacer with every part hidden when mission is
 * null.
 */
using UnityEngine;

// 무한 미션 목록 한 칸 (미션이 없으면 목록 위아래 여백용 빈 칸)
public class MissionListInfinity : MonoBehaviour
{
	public MissionTableManager.Mission mMission;

	public void SetMission(MissionTableManager.Mission mission, bool bPlayable)
	{
		mMission = mission;

		transform.FindChild("Label_Level").gameObject.SetActive(mission != null);
		transform.FindChild("Sprite_Boss").gameObject.SetActive(mission != null);
		transform.FindChild("Sprite_Clear").gameObject.SetActive(mission != null && mission.Complete);
		transform.FindChild("Sprite_Lock").gameObject.SetActive(mission != null && !bPlayable);
		transform.FindChild("Sprite_Select").gameObject.SetActive(false);
		// The level label shows the MissionSN and is written only when a mission exists.
		if (mission != null)
			transform.FindChild("Label_Level").GetComponent<UILabel>().text = mission.MissionSN.ToString();
	}
}
