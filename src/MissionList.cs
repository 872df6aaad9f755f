/*
 * Displays one mission row in a stage list and reports selection changes to the lobby stage. Awake
 * puts the row's UIToggle into group 6 with ON_BG as its active sprite and disables the row's
 * UIButton. Setup then fills the title, gold, rank and reward icons from the mission table, and
 * locks the row when the mission is not playable. The three Open methods switch the panel between
 * rewards, ranking score and own score, each rewriting MissionRank; they read mMission, so Setup
 * must run first.
 */
using UnityEngine;

public class MissionList : HScrollViewItemBase
{
	public GameObject MissionClear;
	
	public UILabel MissionTitleNameLabel;
	public UILabel MissionTitleNumLabel;

	public UILabel MissionGold;
	public UILabel MissionRank;

	public UISprite Item1_Acc;
	public UISprite Item2_Acc;
	public UISprite Item3;			// 무우기의 영표
	public UISprite Item4;			// 수호신 영표

	public UIToggle ToggleButton;

	MissionTableManager.Mission mMission;
	LobbyStage lobbyStage;

	void Awake() {
		ToggleButton = gameObject.transform.GetComponent<UIToggle>();
		// optionCanBeNone lets the checked row in group 6 be unchecked, which sends OnChange into
		// its else branch.
		ToggleButton.optionCanBeNone = true;
		ToggleButton.group = 6;
		ToggleButton.activeSprite = this.transform.FindChild("ON_BG").GetComponent<UISprite>();
		EventDelegate.Set(ToggleButton.onChange, OnChange);

		UIButton btn = gameObject.transform.GetComponent<UIButton>();
		btn.enabled = false;

		bSetup = false;
	}


	public class SetupInfo
	{
		public int worldID = 1;
		public int difficulty = 0;
		public int missionSN = 1;
		public bool bPlayable = false;
		public bool bSelected = false;
		public bool bCleared = false;
	}

	public GameObject score;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public GameObject myscore;
	public UILabel myscoreLabel;
	public bool bSetup;
	public void Setup(SetupInfo setupInfo)
	{
		var MissionTestInfo = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetMission(setupInfo.worldID, setupInfo.difficulty, setupInfo.missionSN);
		mMission = MissionTestInfo;

		var missionStr = GlobalUtils.GetText(MissionTestInfo.Name);
		// The title is split on spaces: the first word goes to the number label and the last word
		// to the name label, so "Stage 3 Forest" shows "Stage" and "Forest"; a one-word title
		// fills both labels.
		var missionNumStr = missionStr.Split(' ');
		
		MissionTitleNameLabel.text = missionNumStr[missionNumStr.Length - 1];
		MissionTitleNumLabel.text = missionNumStr[0];

		MissionGold.text = MissionTestInfo.RewardGold.ToString();
		nameLabel.text = MissionTestInfo.rankName;
		scoreLabel.text = MissionTestInfo.rank.ToString();

		myscoreLabel.text = MissionTestInfo.PointShot.ToString();
		// The rank string compares the clear time against the S rank time and is shown only once
		// the mission is complete; OpenRward repeats this at the end of Setup.
		MissionRank.text = MissionTestInfo.Complete ? GlobalUtils.GetRankStr(MissionTestInfo.TimeForRankS, MissionTestInfo.minClearTime) : string.Empty	;
		// 획득 보상
		if (MissionTestInfo.RewardAccessary1 != 0) {
			Item1_Acc.gameObject.SetActive(true);

			var acc = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(MissionTestInfo.RewardAccessary1);
			if (acc != null) {
				Item1_Acc.enabled = true;
				GameObject obj = Item1_Acc.gameObject;
				if (obj != null) {
					var sp = obj.GetComponent<UISprite>();
					if (sp != null) {
						GlobalUtils.SetAccessarySprite(sp, acc.File);
					}
				}
			}
		}
		else {
			Item1_Acc.gameObject.SetActive(false);
		}

		if (MissionTestInfo.RewardAccessary2 != 0) {
			Item2_Acc.gameObject.SetActive(true);

			var acc = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(MissionTestInfo.RewardAccessary2);
			if (acc != null) {
				Item2_Acc.enabled = true;
				GameObject obj = Item2_Acc.gameObject;
				if (obj != null) {
					var sp = obj.GetComponent<UISprite>();
					if (sp != null) {
						GlobalUtils.SetAccessarySprite(sp, acc.File);
					}
				}
			}
		}
		else {
			Item2_Acc.gameObject.SetActive(false);
		}

		// Soul rewards are resolved through the accessory table, like the accessory slots.
		if (MissionTestInfo.RewardSoul1 != 0) {
			Item3.gameObject.SetActive(true);

			var acc = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(MissionTestInfo.RewardSoul1);
			Item3.enabled = true;
			GlobalUtils.SetAccessarySprite(Item3, acc.File);
		}
		else {
			Item3.gameObject.SetActive(false);
		}

		if (MissionTestInfo.RewardSoul2 != 0) {
			Item4.gameObject.SetActive(true);
			
			var acc = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(MissionTestInfo.RewardSoul2);
			Item4.enabled = true;
			GlobalUtils.SetAccessarySprite(Item4, acc.File);
		}
		else {
			Item4.gameObject.SetActive(false);
		}

		ToggleButton.enabled = setupInfo.bPlayable;
		// Alpha 0 hides the checked highlight when a row is set up, whatever state the row was in
		// before.
		ToggleButton.activeSprite.alpha = 0;

		transform.FindChild("Sprite_lock").gameObject.SetActive(!setupInfo.bPlayable);

		MissionClear.SetActive(setupInfo.bCleared);
		// Every setup ends with the reward panel showing.
		OpenRward();
		
		bSetup = true;
	}

	public void OnChange() {
		// The lobby stage is looked up on the first change and cached.
		if (lobbyStage == null) {
			lobbyStage = Singleton<StaticObject>.Instance.lobbyManager.lobbyStage;
		}

		if (lobbyStage == null || mMission == null) {
			return;
		}

		if(ToggleButton.value)
		{
			lobbyStage.SelectMission(this, mMission.MissionSN);
		}
		else
		{
			// Unchecking clears the stage's selection to -1 only if this row's mission is the one
			// currently selected, so another row's selection stays intact.
			if(lobbyStage.MissionID == this.mMission.MissionSN)
				lobbyStage.MissionID = -1;
		}
	}

	public void OpenScore() {
		// Missions without a rank name leave the current panel as it is.
		if (string.IsNullOrEmpty(mMission.rankName)) {
			return;
		}

		score.SetActive(true);
		myscore.SetActive(false);
		Rewards.SetActive(false);
		MissionRank.text = mMission.Complete ? GlobalUtils.GetPointRankStr(mMission.PointForRankS, mMission.rank) : string.Empty;
	}
	
	public void OpenMyScore() {
		// A positive PointShot is required; otherwise the panel stays unchanged.
		if (mMission.PointShot <= 0) {
			return;
		}

		score.SetActive(false);
		Rewards.SetActive(false);
		myscore.SetActive(true);
		MissionRank.text = mMission.Complete ? GlobalUtils.GetPointRankStr(mMission.PointForRankS, mMission.PointShot) : string.Empty;
	}
	public void OpenRward()
	{
		score.SetActive(false);
		myscore.SetActive(false);
		Rewards.SetActive(true);
		
		MissionRank.text = mMission.Complete ? GlobalUtils.GetRankStr(mMission.TimeForRankS, mMission.minClearTime) : string.Empty;
	}

	public GameObject Rewards;

}
