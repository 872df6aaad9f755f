/*
 * Builds the PVP rank reward list. Each Setup call destroys the rows it made before, clones the
 * hidden "Item" template once for each table key from 0 to RewardCount-1, and then has the grid
 * lay the rows out.
 */
using UnityEngine;
using System.Collections.Generic;

// PVP 등급별 보상 안내 창: 보상표 한 줄마다 목록 항목을 만든다.
public class HLobbyPVPReward : MonoBehaviour
{
	public class SetupInfo
	{
		public int RewardCount = 0;
		public Dictionary<int, PVPRankReward> dicRewardTable = new Dictionary<int, PVPRankReward>();
	}

	public SetupInfo setupinfo = new SetupInfo();

	List<GameObject> listItem = new List<GameObject>();

	public void Setup(SetupInfo info)
	{
		setupinfo = info;

		UIGrid grid = transform.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
		GameObject goBaseItem = grid.transform.FindChild("Item").gameObject;
		goBaseItem.SetActive(false);

		foreach (GameObject go in listItem)
			Destroy(go);
		listItem.Clear();

		for (int i = 0; i < info.RewardCount; i++)
		{
			// Missing keys are skipped. With RewardCount 5 and keys 0, 1 and 3, only three rows
			// appear: Reward_00, Reward_01 and Reward_03.
			if (!info.dicRewardTable.ContainsKey(i))
				continue;

			GameObject goItem = Instantiate(goBaseItem);
			goItem.name = string.Format("Reward_{0:00}", i);
			goItem.transform.parent = grid.transform;
			goItem.transform.localScale = Vector3.one;
			goItem.SetActive(true);

			HListPVPRewardItem item = goItem.GetComponent<HListPVPRewardItem>();
			if (item == null)
				item = goItem.AddComponent<HListPVPRewardItem>();
			item.Setup(info.dicRewardTable[i]);
			listItem.Add(goItem);
		}
		grid.Reposition();
	}
}
