/*
 * Fills the attendance reward window with the attend count and a scroll list of per-day rewards.
 * The list component and its template row are built on the first Setup only; later calls just swap
 * in the new table and redraw.
 */
using UnityEngine;
using System.Collections.Generic;

// 출석 보상 창 (Lobby/11_Check_Attend): 출석 일수와 날짜별 보상 목록, 오늘 보상을 누르면 닫힌다.
public class HLobbyAttendance : HLobbyUIBase
{
	public class SetupInfo
	{
		public int AttendCount = 0;
		public Dictionary<int, AttendRewardInfo> dicRewardTable = new Dictionary<int, AttendRewardInfo>();
	}

	HListAttendanceReward mList;

	public void Setup(SetupInfo info)
	{
		// First call only: child 01 of the grid becomes the row template, and Init gets the item
		// count of this first table.
		if (mList == null)
		{
			mList = transform.FindChild("ScrollParent/List").gameObject.AddComponent<HListAttendanceReward>();
			UIGrid grid = mList.transform.FindChild("grid").GetComponent<UIGrid>();
			GameObject goBaseItem = grid.transform.FindChild("01").gameObject;
			if (goBaseItem.GetComponent<HListAttendanceRewardItem>() == null)
				goBaseItem.AddComponent<HListAttendanceRewardItem>();
			mList.Init("ListAttend", grid, goBaseItem, info.dicRewardTable.Count);
			SetButton("Button_Close", OnClickClose);
		}

		SetLabelText("Label_Title", "t_attend_title");
		SetLabelText("Label_Count", string.Format(GlobalUtils.GetText("t_attend_count"), info.AttendCount));

		// The list holds the caller's dictionary, not a copy.
		mList.mDicSetupInfo = info.dicRewardTable;
		// Floored at 1 so an empty reward table still gives a block size of 1 instead of 0.
		mList.SetBlockSize = Mathf.Max(info.dicRewardTable.Count, 1);
		mList.RefreshAll();
	}

	public void SetActiveCloseButton(bool bActive)
	{
		transform.FindChild("Button_Close").gameObject.SetActive(bActive);
	}

	public void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
