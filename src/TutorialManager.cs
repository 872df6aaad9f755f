/*
 * Drives the lobby tutorial as a state machine held in tutoProgress. TutorialPlay runs on each
 * return to the lobby home and either advances the state, opens the step's dialog through
 * LobbyManager, or lifts the button the player must press. Lifting adds TUTO_DEPTH to the
 * UIWidgets under a target and records them in dicRaised, so the Tuto*Return methods and
 * TutorialGetReward can subtract exactly that later. In the tutorial mission MissionStep pauses
 * play for in-game dialogs and DialogOff resumes or ends the game.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using TUTO_TYPE = TutorialTabelManager.TutorialData.TUTO_TYPE;

// 로비 튜토리얼 진행: 단계(tutoProgress), 단계 앞 대화, 눌러야 할 버튼 강조(depth 올리기)
// 단계: 첫 미션(_START → _MISSION: 미션 안의 대화 _INGAME_P1~P3) → 팀 설정 → 장비 → 강화 → 레벨업 → 캐릭터 획득 → _END → 보상(_EXIT)
public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Each _*_DIAL state precedes its action state; TutorialPlay answers a dialog state by
	/// reopening that dialog, while _START, _EXIT and _CANCEL have no case there and do nothing.
	/// </summary>
	public enum TUTO_PROCESS
	{
		_NONE = 0,
		_START,
		_MISSION,
		_TEEM_DIAL,
		_TEAMSEETING,
		_ITEM_DIAL,
		_ITEM,
		_ENC_DIAL,
		_ENCHANT,
		_LVUP_DIAL,
		_LEVELUP,
		_CHAR_DIAL,
		_CHARACTER,
		_END,
		_EXIT,
		_CANCEL,
		_AGAIN,
	}

	static TutorialManager instance = null;
	/// <summary>
	/// Lookup order is the cached field, then any TutorialManager in the scene, then a new one
	/// added to StaticObject's object; Awake also sets the field, so the latest one to wake
	/// replaces an earlier one.
	/// </summary>
	public static TutorialManager Instance
	{
		get
		{
			if (instance == null)
				instance = (TutorialManager)FindObjectOfType(typeof(TutorialManager));
			// 없으면 씬이 바뀌어도 남는 StaticObject 에 붙인다
			if (instance == null)
				instance = Singleton<StaticObject>.Instance.gameObject.AddComponent<TutorialManager>();
			return instance;
		}
	}

	/// <summary>
	/// Within this class only three moves are made: _NONE or _AGAIN to _START, _MISSION to
	/// _TEEM_DIAL, and _TEAMSEETING to _ITEM_DIAL.
	/// </summary>
	public TUTO_PROCESS tutoProgress = TUTO_PROCESS._NONE;
	/// <summary>
	/// Last step type shown; MissionStep compares it in enum order to tell whether an in-game step
	/// was already shown.
	/// </summary>
	public TutorialTabelManager.TutorialData.TUTO_TYPE tutoType = TutorialTabelManager.TutorialData.TUTO_TYPE._NONE;

	// 지금 단계의 조작(버튼 누르기)을 하는 중인가
	public bool isPalying = false;
	// 튜토리얼 대화창이 떠 있는가
	public bool OnDialog = false;
	public bool missionTutoDial = false;

	public bool enchentSuccess = false;
	public bool teamJoinBtnClick = false;
	public bool levelupClick = false;
	public bool chartutoSetting = false;
	public int equipPos = 0;

	/// <summary>
	/// Lifting by 1000 keeps the raised widgets' order among themselves while putting them above
	/// the rest of the screen.
	/// </summary>
	const int TUTO_DEPTH = 1000;
	const string HOME_BTNS = "Lobby/0_Home/Btns";
	/// <summary>
	/// Keyed by the raised root transform with the widgets changed under it; an entry both blocks
	/// raising the same target twice and records what to undo.
	/// </summary>
	Dictionary<Transform, List<UIWidget>> dicRaised = new Dictionary<Transform, List<UIWidget>>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	// 로비 홈에 들어올 때마다 불린다: 지금 단계에 맞는 대화를 띄우거나 눌러야 할 버튼을 강조한다
	public void TutorialPlay()
	{
		// Every call is ignored while a dialog is open; ShowDialog and MissionStep set OnDialog,
		// and nothing in this class clears it.
		if (OnDialog)
			return;

		switch (tutoProgress)
		{
			case TUTO_PROCESS._NONE:
			case TUTO_PROCESS._AGAIN:
				// From _NONE or _AGAIN this only moves to _START, with no dialog or highlight.
				tutoProgress = TUTO_PROCESS._START;
				break;
			case TUTO_PROCESS._MISSION:
				// 첫 미션을 마치고 돌아왔다: 튜토리얼용 인벤으로 바꾸고 팀 설정 대화
				Singleton<Tablesmanager>.Instance.m_TutorialTableManager.SetTutoInvendictionary();
				tutoProgress = TUTO_PROCESS._TEEM_DIAL;
				ShowDialog(TutorialTabelManager.TutorialData.TUTO_TYPE._TEAM);
				break;
			case TUTO_PROCESS._TEEM_DIAL:
				ShowDialog(TutorialTabelManager.TutorialData.TUTO_TYPE._TEAM);
				break;
			case TUTO_PROCESS._ITEM_DIAL:
				ShowDialog(TutorialTabelManager.TutorialData.TUTO_TYPE._ITEM);
				break;
			case TUTO_PROCESS._ENC_DIAL:
				ShowDialog(TutorialTabelManager.TutorialData.TUTO_TYPE._ENCHANT);
				break;
			case TUTO_PROCESS._LVUP_DIAL:
				ShowDialog(TutorialTabelManager.TutorialData.TUTO_TYPE._LEVEL);
				break;
			case TUTO_PROCESS._CHAR_DIAL:
				ShowDialog(TutorialTabelManager.TutorialData.TUTO_TYPE._CHAR);
				break;
			case TUTO_PROCESS._END:
				// 마지막 단계 다음 줄(_MAX)의 대화가 마무리 대화
				ShowDialog(TutorialTabelManager.TutorialData.TUTO_TYPE._MAX);
				break;
			case TUTO_PROCESS._TEAMSEETING:
				// The team step ends only after the join button was clicked and isPalying is
				// false; until then each call tries to raise the team-setting button, which
				// RaiseDepth ignores when it is already raised, so depths do not stack.
				if (teamJoinBtnClick && !isPalying)
				{
					// 팀 설정을 마쳤다
					tutoProgress = TUTO_PROCESS._ITEM_DIAL;
					ShowDialog(TutorialTabelManager.TutorialData.TUTO_TYPE._ITEM);
				}
				else
					RaiseDepth(FindHome("00_TeamSetting"));
				break;
			case TUTO_PROCESS._ITEM:
			// Equipment, enchant and level-up steps all start from the team-setting home button;
			// the button inside the detail page comes from DetailButtonPath.
			case TUTO_PROCESS._ENCHANT:
			case TUTO_PROCESS._LEVELUP:
				RaiseDepth(FindHome("00_TeamSetting"));
				break;
			case TUTO_PROCESS._CHARACTER:
				RaiseDepth(FindHome("03_Character"));
				break;
		}
	}

	// 단계 앞의 대화를 로비 대화창(HUIDialog)으로 띄운다. 대화가 끝나면 HUIDialog 가 다음 단계로 넘긴다.
	void ShowDialog(TutorialTabelManager.TutorialData.TUTO_TYPE type)
	{
		// _MAX is the closing dialog rather than a step, so tutoType keeps the last real step
		// while the table row is still looked up by _MAX's number.
		if (type != TutorialTabelManager.TutorialData.TUTO_TYPE._MAX)
			tutoType = type;
		isPalying = false;

		TutorialTabelManager.TutorialData data = Singleton<Tablesmanager>.Instance.m_TutorialTableManager.GetTutorialData((int)type);
		// A missing row returns before OnDialog is set, so the next TutorialPlay call tries the
		// same dialog again.
		if (data == null)
		{
			Debug.LogError("TutorialManager : no tutorial data " + type);
			return;
		}

		LobbyManager lobbyManager = Singleton<StaticObject>.Instance.lobbyManager;
		OnDialog = true;
		lobbyManager.queueDialogEvent.Add(data.dialogSN);
		lobbyManager.OpenPage(StaticObject.LOBBY_PAGE.DIALOG);
	}

	// 튜토리얼 미션: 몬스터 무리가 나올 때마다 다음 단계(_INGAME_P1, _INGAME_P2), 길 끝에서 _INGAME_P3.
	// 단계마다 게임을 멈추고 그 대화를 스테이지의 튜토리얼 대화창(HUIDialog_Tuto)으로 띄운다. 띄웠으면 true
	public bool MissionStep(bool bPathEnd)
	{
		// Example: with tutoType below _INGAME_P1, the first group shows _INGAME_P1 and the next
		// _INGAME_P2; later groups ask for _INGAME_P2 again, tutoType already equals it, and
		// nothing is shown. The path end asks for _INGAME_P3 once.
		TUTO_TYPE type = bPathEnd ? TUTO_TYPE._INGAME_P3 : (tutoType < TUTO_TYPE._INGAME_P1 ? TUTO_TYPE._INGAME_P1 : TUTO_TYPE._INGAME_P2);
		// Outside the _MISSION step this returns false at once, so SpawnGroup's call after every
		// group does nothing in normal play.
		if (tutoProgress != TUTO_PROCESS._MISSION || tutoType >= type)
			return false;

		tutoType = type;
		// Play is paused before the dialog is enabled; DialogOff resumes it.
		EasyFind<MatchingTeam>.instance.GamePause();
		missionTutoDial = true;
		OnDialog = true;
		HUIDialog_Tuto dialog = GameObject.Find("GameUI").transform.FindChild("Dialog_Tuto").GetComponent<HUIDialog_Tuto>();
		dialog.queueDialogEvent.Add(Singleton<Tablesmanager>.Instance.m_TutorialTableManager.GetTutorialData((int)type).dialogSN);
		dialog.SetEnable(true);
		return true;
	}

	// 튜토리얼 대화창(HUIDialog_Tuto)이 끝났다: 미션 중이면 게임을 잇고, 마지막 단계(_INGAME_P3) 뒤에는 미션을 끝낸다
	public void DialogOff()
	{
		// The dialog is hidden in any step, but play resumes only during _MISSION.
		HUIDialog_Tuto dialog = (HUIDialog_Tuto)FindObjectOfType(typeof(HUIDialog_Tuto));
		if (dialog != null)
			dialog.SetEnable(false);
		if (tutoProgress != TUTO_PROCESS._MISSION)
			return;

		EasyFind<MatchingTeam>.instance.GameResume();
		// After the last in-game dialog the game is ended through the scene's PlayerEvent right
		// after resuming.
		if (tutoType == TUTO_TYPE._INGAME_P3)
			((PlayerEvent)FindObjectOfType(typeof(PlayerEvent))).GameEnd();
	}

	// 튜토리얼을 마쳤다: 원래 인벤으로 되돌리고 보상을 받는다
	public void TutorialGetReward()
	{
		// Depths are restored first, so no highlighted widget stays raised after the tutorial.
		ReturnAllDepth();
		Singleton<Tablesmanager>.Instance.m_TutorialTableManager.RetrunTutoInvenDic();

		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

		GOGWebMsg msg = new GOGWebMsg();
		msg.SetUrl(GlobalUtils.SER_URL() + "GOG/user/tutorialreward/" + userSN + "/" + authCode);
		// The only form field is a fixed none/none pair; the user number and auth code travel in
		// the URL path.
		msg.AddKeyValue("none", "none");
		// The handlers are given as strings, so renaming either method also means changing this
		// line.
		msg.SetCallbackInfo(gameObject, "TutorialRewardOK", "TutorialRewardFail");

		GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		net.Send(msg, GOGNetwork.WebMessageType.POST);
	}

	void TutorialRewardOK(WWW www)
	{
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(false);

		JsonData jdata = JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(jdata, "result");
		// Any result other than Success shows the server's code and message and leaves TutoReward
		// unset.
		if (result != (int)GOGError.Success)
		{
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, JsonUtil.GetSafeString(jdata, "message"));
			return;
		}
		Singleton<UserManager>.Instance.GetMyUserInfo().TutoReward = true;
	}

	void TutorialRewardFail(WWW www)
	{
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(false);
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("TutorialRewardFail : " + www.text, null, string.Empty);
	}

	#region 버튼 강조
	Transform FindHome(string name)
	{
		GameObject go = GameObject.Find(HOME_BTNS + "/" + name);
		return go != null ? go.transform : null;
	}

	Transform FindInPage(System.Type pageType, string path)
	{
		// Finds the first active component of the page type; when the page is not open the result
		// is null and RaiseDepth and ReturnDepth do nothing.
		Component page = (Component)FindObjectOfType(pageType);
		return page != null ? page.transform.FindChild(path) : null;
	}

	void RaiseDepth(Transform target)
	{
		if (target == null || dicRaised.ContainsKey(target))
			return;

		// Inactive widgets are included, so parts that appear later are lifted too; a button with
		// depths 5 and 6 becomes 1005 and 1006.
		List<UIWidget> list = new List<UIWidget>(target.GetComponentsInChildren<UIWidget>(true));
		for (int i = 0; i < list.Count; i++)
			list[i].depth += TUTO_DEPTH;
		dicRaised.Add(target, list);
	}

	void ReturnDepth(Transform target)
	{
		List<UIWidget> list;
		// Only targets recorded by RaiseDepth are lowered, so a return without a raise or a second
		// return changes nothing; widgets destroyed in between are skipped.
		if (target == null || !dicRaised.TryGetValue(target, out list))
			return;

		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null)
				list[i].depth -= TUTO_DEPTH;
		}
		dicRaised.Remove(target);
	}

	void ReturnAllDepth()
	{
		// Iterates a copy of the keys because ReturnDepth removes entries from dicRaised.
		foreach (Transform target in new List<Transform>(dicRaised.Keys))
			ReturnDepth(target);
	}

	public void TutoIconDepthReturn(string path, string name)
	{
		GameObject go = GameObject.Find(path + "/" + name);
		if (go != null)
			ReturnDepth(go.transform);
	}

	// 상세 정보: 팀에 없으면 참가 버튼, 이미 팀에 있으면 뒤로 버튼
	public void TutoTeamDetail(bool bJoin)
	{
		RaiseDepth(FindInPage(typeof(LobbyDetailInfo), bJoin ? "Btns/2_Button_Join" : "Btns/2_Button_Back"));
	}

	public void TutoTeamDetailReturn(bool bInTeam)
	{
		// Both buttons are lowered; the one never raised is not in dicRaised and is skipped.
		ReturnDepth(FindInPage(typeof(LobbyDetailInfo), "Btns/2_Button_Join"));
		ReturnDepth(FindInPage(typeof(LobbyDetailInfo), "Btns/2_Button_Back"));
	}

	string DetailButtonPath()
	{
		// Gives null for every step other than _ITEM, _ENCHANT and _LEVELUP, and TutoDetail and
		// TutoDetailReturn then do nothing.
		switch (tutoProgress)
		{
			case TUTO_PROCESS._ITEM: return "Btns/7_Button_Equip";
			case TUTO_PROCESS._ENCHANT: return "Btns/6_Button_Enchant";
			case TUTO_PROCESS._LEVELUP: return "Btns/4_Button_LevelUp";
		}
		return null;
	}

	// 상세 정보: 지금 단계의 버튼(장비/강화/레벨업)
	public void TutoDetail()
	{
		string path = DetailButtonPath();
		if (path != null)
			RaiseDepth(FindInPage(typeof(LobbyDetailInfo), path));
	}

	public void TutoDetailReturn()
	{
		string path = DetailButtonPath();
		if (path != null)
			ReturnDepth(FindInPage(typeof(LobbyDetailInfo), path));
	}

	// 장비: 인벤토리의 아이템
	public void TutoEquipDepth()
	{
		// Raise and return must use the same page and path, so that ReturnDepth finds the same
		// Transform key.
		RaiseDepth(FindInPage(typeof(LobbyEquipment), "ScrollParent_E/Inventory"));
	}

	public void TutoEquipDepthReturn()
	{
		ReturnDepth(FindInPage(typeof(LobbyEquipment), "ScrollParent_E/Inventory"));
	}

	// 강화: 강화 단계 선택
	public void TutoEnchentInfoDepth()
	{
		RaiseDepth(FindInPage(typeof(LobbyUpgrade), "3_Upgrade_Select"));
	}

	public void TutoEnchantInfoReturn()
	{
		ReturnDepth(FindInPage(typeof(LobbyUpgrade), "3_Upgrade_Select"));
	}

	// 강화: 재료 목록
	public void TutoEnchentItemDepth()
	{
		RaiseDepth(FindInPage(typeof(LobbyUpgrade), "ScrollParent_U/Scroll View/Grid"));
	}

	public void TutoEnchentItemReturn()
	{
		ReturnDepth(FindInPage(typeof(LobbyUpgrade), "ScrollParent_U/Scroll View/Grid"));
	}

	// 캐릭터 획득: 캐릭터 목록
	public void TutoCharItemDepth()
	{
		// Like the other pairs, this highlight stays until TutoCharItemReturn or TutorialGetReward
		// lowers it.
		RaiseDepth(FindInPage(typeof(LobbyMyRoom), "ScrollParent_Char/List_Character/grid"));
	}

	public void TutoCharItemReturn()
	{
		ReturnDepth(FindInPage(typeof(LobbyMyRoom), "ScrollParent_Char/List_Character/grid"));
	}
	#endregion
}
