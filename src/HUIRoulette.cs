/*
 * Runs a 24-segment spinning wheel inside a lobby panel. It paints runs of segments from a setup,
 * spins, eases to a chosen stop segment, then shows a result panel with OK and retry buttons. A
 * begin method builds WingsSetupInfo runs and SetupRoulette paints them onto the wings. StartSpin
 * puts mPhase at KEEP_SPEED; SetRouletteResult or the mission path picks a target through
 * SetStopPos and moves mPhase to DECREASE_SPEED. DoUpdate then advances mPhase each frame until
 * ShowResultPanel. A mission-result retry repaints the wheel without gold, asks the server for a
 * new reward and aims the wheel at the segment that matches it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class HUIRoulette : HLobbyUIBase
{
	/// <summary>
	/// Builds a sample mission-result setup with two random souls and two random accessories.
	/// Integer Random.Range excludes its upper bound, so soul SNs fall in 1..42 and accessory SNs
	/// in 1..20. The soul fields are copied from the soul table entry for each drawn SN.
	/// </summary>
	public void TestInit()
	{
		int bonusCount = 5000;

		SetupInfo tmpSetupInfo = new SetupInfo();
		tmpSetupInfo.bonusType = BonusType.MISSION_RESULT;
		tmpSetupInfo.productCountOnly = bonusCount;
		tmpSetupInfo.listBonusSoul = new List<SoulInfo>();
		tmpSetupInfo.listBonusAccessary = new List<AccessaryInfo>();


		SoulInfo soulInfo = new SoulInfo();
		soulInfo.SoulSN = UnityEngine.Random.Range(1, 43);
		SoulTableInfo soulTableInfo = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(soulInfo.SoulSN);
		soulInfo.EvolutionType = soulTableInfo.EvolutionType;
		soulInfo.FileName = soulTableInfo.FileName;
		soulInfo.ListSN = 1;
		soulInfo.Name = soulTableInfo.Name;
		soulInfo.Star = soulTableInfo.Star;
		tmpSetupInfo.listBonusSoul.Add(soulInfo);

		SoulInfo soulInfo2 = new SoulInfo();
		soulInfo2.SoulSN = UnityEngine.Random.Range(1, 43);
		soulTableInfo = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(soulInfo2.SoulSN);
		soulInfo2.EvolutionType = soulTableInfo.EvolutionType;
		soulInfo2.FileName = soulTableInfo.FileName;
		soulInfo2.ListSN = 2;
		soulInfo2.Name = soulTableInfo.Name;
		soulInfo2.Star = soulTableInfo.Star;
		tmpSetupInfo.listBonusSoul.Add(soulInfo2);

		AccessaryInfo accessaryInfo1 = new AccessaryInfo();
		accessaryInfo1.AccessarySN = UnityEngine.Random.Range(1, 21);
		accessaryInfo1.ListSN = 1;
		accessaryInfo1.IsEquip = false;
		tmpSetupInfo.listBonusAccessary.Add(accessaryInfo1);

		AccessaryInfo accessaryInfo2 = new AccessaryInfo();
		accessaryInfo2.AccessarySN = UnityEngine.Random.Range(1, 21);
		accessaryInfo2.ListSN = 2;
		accessaryInfo2.IsEquip = false;
		tmpSetupInfo.listBonusAccessary.Add(accessaryInfo2);
	}

	/// <summary>
	/// Holds everything one spin needs: what the bonus segments show, the cost of a retry and the
	/// reward lists. BeginRoulette divides bonusRate by 4 to get a count of wings out of 24.
	/// ONClickOKButton invokes onClose once and then clears it.
	/// </summary>
	public class SetupInfo
	{
		public BonusType bonusType;
		public int bonusRate;
		public int bonusCount;

		//Price
		public int productCountOnly;
		public bool bGetBonus;

		public int buyType;
		public int buyPrice;
		public int buyItemSN;

		//Buy Soul
		public int buyMinStar;
		public int buyMaxStar;

		//Bonus Soul
		public int bonusStar;

		//list
		public List<SoulInfo> listBuySoul;
		public List<SoulInfo> listBonusSoul;
		public List<AccessaryInfo> listBuyAccessary;
		public List<AccessaryInfo> listBonusAccessary;

		//MissionResult
		public MissionResultBonusType missionResultBonus;

		//On Close Callback
		public EventDelegate.Callback onClose;
	}

	/// <summary>
	/// Describes one run of wingSize consecutive wings. SetupRoulette lays the runs out back to
	/// back from wing 0, so their sizes must add up to the 24 wings. iconItemSN is only read for
	/// the SOUL_DECIDED and ITEM_DECIDED types.
	/// </summary>
	public class WingsSetupInfo
	{
		public int wingSize;
		public Color wingColor = Color.white;
		public bool isBonus;
		public WingType wingType;
		public int iconItemSN;		//MissionResult SoulSN or ItemSN;
	}

	/// <summary>
	/// Caches the transform, background sprite and icon children of one wing; Setup must run before
	/// any label or icon method.
	/// </summary>
	public class Wing
	{
		public Transform mTrans;
		public Transform mTransNail;
		public UISprite mBG;
		public GameObject mgoAP;
		public GameObject mgoItem;
		public GameObject mgoSoul;
		public GameObject mgoMissionBonus;

		public void Setup(Transform trans)
		{
			mTrans = trans;
			// Each path must exist under the wing, because FindChild returns null for a missing
			// child and the following .gameObject would then throw.
			mTransNail = trans.FindChild("Sprite_Nail");
			mBG = trans.GetComponent<UISprite>();
			mgoAP = trans.FindChild("root_icon/Icon_AP").gameObject;
			mgoItem = trans.FindChild("root_icon/Icon_Item").gameObject;
			mgoSoul = trans.FindChild("root_icon/Icon_Soul").gameObject;
			mgoMissionBonus = trans.FindChild("root_icon/Mission_Bonus").gameObject;
		}

		public void SetSoulLabel(int minStar, int maxStar, int count, bool isBonus)
		{
			UILabel star = mgoSoul.transform.FindChild("Star/Label").GetComponent<UILabel>();
			// A range prints as "3~5" when minStar is 3 and maxStar is 5; equal values, or a min
			// above the max, print only maxStar.
			if (minStar < maxStar)
			{
				star.text = string.Format("{0}~{1}", minStar, maxStar);
			}
			else
			{
				star.text = string.Format("{0}", maxStar);
			}

			UILabel labelCount = mgoSoul.transform.FindChild("Count").GetComponent<UILabel>();
			// The "#,0" format adds group separators, so a count of 5000 shows as "+5,000" for a
			// bonus wing and "x5,000" otherwise.
			if(isBonus == true)
			{
				labelCount.text = string.Format("+{0:#,0}", count);
			}
			else
			{
				labelCount.text = string.Format("x{0:#,0}", count);
			}
		}

		public void SetAccessaryLabel(int minStar, int maxStar, int count, bool isBonus)
		{
			// Same star and count rules as SetSoulLabel, applied to the item icon instead of the
			// soul icon.
			UILabel star = mgoItem.transform.FindChild("Star/Label").GetComponent<UILabel>();
			if (minStar < maxStar)
			{
				star.text = string.Format("{0}~{1}", minStar, maxStar);
			}
			else
			{
				star.text = string.Format("{0}", maxStar);
			}

			UILabel labelCount = mgoItem.transform.FindChild("Count").GetComponent<UILabel>();
			if (isBonus == true)
			{
				labelCount.text = string.Format("+{0:#,0}", count);
			}
			else
			{
				labelCount.text = string.Format("x{0:#,0}", count);
			}
		}

		public void SetMissionBonusIcon(WingType wingtype, int itemSN)
		{
			UISprite icon = mgoMissionBonus.GetComponent<UISprite>();
			UILabel star = mgoMissionBonus.transform.FindChild("Star/Label").GetComponent<UILabel>();

			// Soul rewards index the soul table's list directly by SN, while accessories go
			// through GetAccessary. Any other wing type leaves the icon and star label unchanged.
			if (wingtype == WingType.SOUL_DECIDED)			//Mission Bonus Soul
			{
				SoulTableInfo info = Singleton<Tablesmanager>.Instance.m_SoulTableManager.mSoulList[itemSN];
				GlobalUtils.SetSoulSprite(icon, info.FileName);
				star.text = info.Star.ToString();
			}
			else if (wingtype == WingType.ITEM_DECIDED)		//Mission Bonus Accessary
			{
				GlobalUtils.DebugLog("itemSN : " + itemSN);
				AccessaryTableManager.AccessaryInfo info = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(itemSN);
				GlobalUtils.DebugLog("tableInfo : " + info);
				GlobalUtils.SetAccessarySprite(icon, info.File);
				star.text = info.Star.ToString();
			}
		}
	}

	/// <summary>
	/// BeginRoulette casts this to WingType. The first five values match numerically, and
	/// MISSION_RESULT (5) becomes SOUL_DECIDED.
	/// </summary>
	public enum BonusType
	{
		SOUL_GACHA  = 0,
		ITEM_GACHA  = 1,
		GAME_MONEY  = 2,
		AP          = 3,
		NONE        = 4,
		MISSION_RESULT = 5,
	}

	public enum WingType
	{
		SOUL_GACHA  = 0,
		ITEM_GACHA  = 1,
		GAME_MONEY  = 2,
		AP          = 3,
		NONE        = 4,
		SOUL_DECIDED = 5,
		ITEM_DECIDED = 6,
	}

	/// <summary>
	/// The values double as indexes into mMissionBonusWingSize and the rewardArray in
	/// BeginRoulette_MissionResult: 0 soul 1, 1 soul 2, 2 item 1, 3 item 2, 4 gold. TYPE_COUNT
	/// matches the six-slot arrays.
	/// </summary>
	public enum MissionResultBonusType
	{
		SOUL_1 = 0,
		SOUL_2 = 1,
		ITEM_1 = 2,
		ITEM_2 = 3,
		GOLD = 4,
		ALL = 5,
		TYPE_COUNT = 6,
	}

	/// <summary>
	/// mPhase stores these as ints and DoUpdate moves forward with mPhase++, so the members must
	/// stay in this order. KEEP_SPEED spins at a constant speed until a target is set. DONE and
	/// NO_SPIN stop wheel updates.
	/// </summary>
	public enum SpinPhase
	{
		NO_SPIN = -1,
		KEEP_SPEED,
		DECREASE_SPEED,
		CHECK_BEGIN_FINAL,
		FINAL_SPIN,
		DONE,
	}

	/// <summary>
	/// Degrees per second, because DoUpdate multiplies the speed by Time.deltaTime.
	/// </summary>
	const float INIT_SPEED          = 500f;

	Transform mtrOuterSpinPanel;
	Transform mtrSpinPanel;

	float rotateSpeed;
	/// <summary>
	/// The outer ring turns at this rate every frame, in every phase.
	/// </summary>
	float rotateSpeedOuter = 25f;
	/// <summary>
	/// Deceleration in degrees per second squared: from 500 down to the 80 floor takes (500 - 80) /
	/// 100 = 4.2 seconds.
	/// </summary>
	float forceDecreaseSpeed = 100f;
	float minSpeed = 80f;

	Wing[] mWing;
	/// <summary>
	/// Index 0..23 of the wing the wheel must stop on.
	/// </summary>
	int mTargetWing;
	/// <summary>
	/// Wing index 4 to 7 past the target, wrapped below 24. It starts the brake zone that
	/// IsTargetInBrakeZone checks.
	/// </summary>
	int posStartFinalSpin;
	int curWingAtTop;
	/// <summary>
	/// Angles in degrees of the spin panel's z rotation. finalSpinAngleTo can become negative once
	/// DoUpdate adjusts it to keep the direction of turn.
	/// </summary>
	float finalSpinAngleFrom;
	float finalSpinAngleTo;
	float finalSpinTimer;
	float finalSpinSpeedFactor;

	int mPhase = -1;

	public SetupInfo mInfo;
	HUIRouletteResult mResultPanel;
	bool DEBUG_MODE = false;
	/// <summary>
	/// Run sizes of the last layout, indexed by MissionResultBonusType, so the server reply can aim
	/// at the right run after a rebuild.
	/// </summary>
	int[] mMissionBonusWingSize;
	/// <summary>
	/// Once true, OnClickResultPanel hides the retry button instead of rebuilding the wheel.
	/// </summary>
	bool mbDoneRetryMissionBonus = false;
	public bool isOpenRoulett = false;

	void Awake()
	{
		// 24 wings of 15 degrees each cover the full circle.
		mWing = new Wing[24];
		for (int i = 0; i < 24; ++i)
		{
			mWing[i] = new Wing();
		}

		mtrSpinPanel = transform.FindChild("Panel_Spin");
		mtrOuterSpinPanel = transform.FindChild("Panel_Spin_Outer");
		// Wing 0 is the scene's template. The other 23 are cloned under the same parent, so only
		// the clones get the 1.5 scale below.
		mWing[0].Setup(mtrSpinPanel.FindChild("offset/Wing_N_00"));

		for (int i = 1; i < 24; ++i)
		{
			string objectName = string.Format("Wing_N_{0:00}", i);
			GameObject obj = GlobalUtils.CreateInstObject(mWing[0].mTrans.gameObject, objectName, mWing[0].mTrans.parent);
			obj.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			mWing[i].Setup(obj.transform);

			// Wing i sits at -15 * i degrees. A panel angle of 15 * i therefore brings wing i to
			// the top, which is the mapping that WingAtTop and SetStopPos rely on.
			mWing[i].mTrans.localRotation = Quaternion.Euler(0f,0f, i*-15f);

			if (DEBUG_MODE)
			{
				mWing[i].mTransNail.FindChild("Label").GetComponent<UILabel>().text = i.ToString();
			}
			else
			{
				mWing[i].mTransNail.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
			}
		}

		// The result panel component is added at runtime. Awake must run before InitialSetup,
		// which uses mResultPanel.
		mResultPanel = transform.FindChild("Panel_Result").gameObject.AddComponent<HUIRouletteResult>();
		mResultPanel.Init(this);

		// Six slots, matching MissionResultBonusType.TYPE_COUNT.
		mMissionBonusWingSize = new int[6];
	}

	public override void InitialSetup(LobbyManager lobbyManager)
	{
		// The guard makes repeated calls harmless. BeginRoulette_MissionResult calls this with a
		// null manager on every open.
		if (mInitialized == true)
		{
			return;
		}

		base.InitialSetup(lobbyManager);

		SetButton("Panel_Over/Roulette_Down/Button_OK", new EventDelegate.Callback(ONClickOKButton));
		SetActiveOKButton(false);

		SetButton("Panel_Result/Button_Close", new EventDelegate.Callback(OnClickResultPanel));
		mResultPanel.SetEnable(false);

		SetButton("Panel_Over/Button_Retry", new EventDelegate.Callback(OnClickRetry));
		SetActiveRetryButton(false);

		// With no lobby manager, the skip tap is wired to Sprite_BG(R); otherwise it goes to
		// Texture_BG. SetEnableSkip picks the same object by checking whether Texture_BG exists.
		if (lobbyManager == null)
		{
			SetButton("Panel_BG/Sprite_BG(R)", new EventDelegate.Callback(OnClickPanelToSkip));
		}
		else
		{
			SetButton("Panel_BG/Texture_BG", new EventDelegate.Callback(OnClickPanelToSkip));
		}

		mResultPanel.InitGachaObj();
	}

	void OnEnable()
	{
		// Set on each activation and cleared in ONClickOKButton.
		isOpenRoulett = true;
	}

	public void BeginRoulette(SetupInfo setupInfo)
	{
		mInfo = setupInfo;

		List<WingsSetupInfo> listSetupInfo = new List<WingsSetupInfo>();

		WingsSetupInfo bonusSetupInfo = new WingsSetupInfo();
		// Integer division: a bonusRate of 40 gives 10 bonus wings (0..9) and leaves 14 grey wings
		// (10..23). Both runs share the same wing type, so only the bonus flag changes their
		// labels.
		bonusSetupInfo.wingSize = setupInfo.bonusRate / 4;
		bonusSetupInfo.wingColor = Color.white;
		bonusSetupInfo.isBonus = true;
		bonusSetupInfo.wingType = (WingType)setupInfo.bonusType;

		listSetupInfo.Add(bonusSetupInfo);

		WingsSetupInfo maxSetupInfo = new WingsSetupInfo();
		maxSetupInfo.wingSize = 24 - bonusSetupInfo.wingSize;
		maxSetupInfo.wingColor = Color.grey;
		maxSetupInfo.isBonus = false;
		maxSetupInfo.wingType = (WingType)setupInfo.bonusType;

		listSetupInfo.Add(maxSetupInfo);
		SetupRoulette(listSetupInfo);
		SetActiveRetryButton(false);
		SetActiveOKButton(false);

		// The wheel keeps its full speed until SetRouletteResult supplies a target and moves the
		// phase on.
		StartSpin(INIT_SPEED);
	}

	public void BeginRoulette_MissionResult(MissionTableManager.Mission mission, MissionResultBonusType result, EventDelegate.Callback onCloseRoulette = null)
	{
		// mission roulette first try
		if (TutorialManager.Instance != null && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._MISSION) {
			mbDoneRetryMissionBonus = true;
		}

		InitialSetup(null);

		// RewardRatio is read as five two-digit numbers: chars 0-1 gold, 2-3 item 1, 4-5 item 2,
		// 6-7 soul 1, 8-9 soul 2. It needs at least ten digit characters, or Substring or Convert
		// throws. Example: "2010153025" gives gold 20, item 1 10, item 2 15, soul 1 30, soul 2 25.
		string rewardRatio = mission.RewardRatio;
		int[] rewardArray = new int[6];
		rewardArray[2] = Convert.ToInt32(rewardRatio.Substring(2, 2));
		rewardArray[3] = Convert.ToInt32(rewardRatio.Substring(4, 2));
		rewardArray[0] = Convert.ToInt32(rewardRatio.Substring(6, 2));
		rewardArray[1] = Convert.ToInt32(rewardRatio.Substring(8, 2));
		rewardArray[4] = Convert.ToInt32(rewardRatio.Substring(0, 2));

		SetupInfo setupInfo = new SetupInfo();
		setupInfo.bonusType = BonusType.MISSION_RESULT;
		// These retry cost values match the ones ConfirmRetryMissionResult puts in its dialog.
		setupInfo.buyType = 3;								
		setupInfo.buyPrice = 2;
		setupInfo.missionResultBonus = result;
		setupInfo.onClose = onCloseRoulette;

		setupInfo.productCountOnly = mission.RewardGold;

		// Four entries in a fixed order that later code indexes by position: [0] item 1, [1] item
		// 2, [2] soul 1 and [3] soul 2. The soul SNs are kept in the AccessarySN field.
		setupInfo.listBonusAccessary = new List<AccessaryInfo>();

		AccessaryInfo info1 = new AccessaryInfo();
		info1.AccessarySN = mission.RewardAccessary1;
		info1.ListSN = 1;
		info1.IsEquip = false;
		setupInfo.listBonusAccessary.Add(info1);

		AccessaryInfo info2 = new AccessaryInfo();
		info2.AccessarySN = mission.RewardAccessary2;
		info2.ListSN = 2;
		info2.IsEquip = false;
		setupInfo.listBonusAccessary.Add(info2);

		AccessaryInfo info1_2 = new AccessaryInfo();
		info1_2.AccessarySN = mission.RewardSoul1;
		info1_2.ListSN = 1;
		info1_2.IsEquip = false;
		setupInfo.listBonusAccessary.Add(info1_2);

		AccessaryInfo info2_2 = new AccessaryInfo();
		info2_2.AccessarySN = mission.RewardSoul2;
		info2_2.ListSN = 2;
		info2_2.IsEquip = false;
		setupInfo.listBonusAccessary.Add(info2_2);

		mInfo = setupInfo;

		int[] imageArray = new int[4];
		for (int i = 0; i < 4; ++i)
		{
			imageArray [i] = -1;
		}

		// Draws four distinct colour indexes from 0..5. On a clash, --i cancels the loop's ++i, so
		// the same slot is drawn again. Slots not yet drawn still hold -1 and can never clash.
		for (int i = 0; i < 4; ++i)
		{
			imageArray[i] = UnityEngine.Random.Range (0, 6);

			for (int j = 0; j < 4; ++j)
			{
				if (i != j)
				{
					if (imageArray[i] == imageArray[j])
					{
						--i;
						break;
					}
				}
			}
		}

		// wings
		List<WingsSetupInfo> listSetupInfo = new List<WingsSetupInfo>();
		// Wings left for the gold run. The ring order is soul 1, item 1, item 2, soul 2, gold.
		int temp = 24;

		// soul 1
		WingsSetupInfo info3 = new WingsSetupInfo();
		// Mathf.RoundToInt rounds halves to even. With the ratios above, soul 1 gets round(7.5) =
		// 8, item 1 round(2.5) = 2, item 2 round(3.75) = 4, soul 2 round(6.25) = 6, and gold takes
		// the remaining 24 - 20 = 4.
		info3.wingSize = Mathf.RoundToInt(rewardArray[0] / 4f);
		info3.wingColor = GetColor(imageArray[0]);
		info3.wingType = WingType.SOUL_DECIDED;
		info3.iconItemSN = setupInfo.listBonusAccessary[2].AccessarySN;
		listSetupInfo.Add(info3);
		temp -= info3.wingSize;

		// accessary 1
		WingsSetupInfo info4 = new WingsSetupInfo();
		info4.wingSize = Mathf.RoundToInt(rewardArray[2] / 4f);
		info4.wingColor = GetColor(imageArray[1]);
		info4.wingType = WingType.ITEM_DECIDED;
		info4.iconItemSN = setupInfo.listBonusAccessary[0].AccessarySN;
		listSetupInfo.Add(info4);
		temp -= info4.wingSize;

		// accessary 2
		WingsSetupInfo info5 = new WingsSetupInfo();
		info5.wingSize = Mathf.RoundToInt(rewardArray[3] / 4f);
		info5.wingColor = GetColor(imageArray[2]);
		info5.wingType = WingType.ITEM_DECIDED;
		info5.iconItemSN = setupInfo.listBonusAccessary[1].AccessarySN;
		listSetupInfo.Add(info5);
		temp -= info5.wingSize;

		// soul 2
		WingsSetupInfo info6 = new WingsSetupInfo();
		info6.wingSize = Mathf.RoundToInt(rewardArray[1] / 4f);
		info6.wingColor = GetColor(imageArray[3]);
		info6.wingType = WingType.SOUL_DECIDED;
		info6.iconItemSN = setupInfo.listBonusAccessary[3].AccessarySN;
		listSetupInfo.Add(info6);
		temp -= info6.wingSize;

		// gold
		WingsSetupInfo info7 = new WingsSetupInfo();
		// Gold fills the remainder, so the gold ratio itself never sets a size.
		info7.wingSize = temp;
		info7.wingColor = Color.white;
		info7.wingType = WingType.GAME_MONEY;
		listSetupInfo.Add(info7);

		// build
		SetupRoulette(listSetupInfo);

		// Stored by MissionResultBonusType index, not by ring order.
		mMissionBonusWingSize [0] = info3.wingSize;
		mMissionBonusWingSize [1] = info6.wingSize;
		mMissionBonusWingSize [2] = info4.wingSize;
		mMissionBonusWingSize [3] = info5.wingSize;
		mMissionBonusWingSize [4] = info7.wingSize;

		SetActiveRetryButton(false);
		SetActiveOKButton(false);
		StartSpin(INIT_SPEED);

		// Picks a random wing inside the run of the given result. With sizes 8, 2, 4, 6, 4, ITEM_2
		// starts at 8 + 2 = 10 and Range(10, 14) yields 10..13. ALL and TYPE_COUNT leave wing 0.
		int targetWing = 0;
		switch (setupInfo.missionResultBonus)
		{
		case MissionResultBonusType.SOUL_1:
			targetWing = UnityEngine.Random.Range(0, info3.wingSize);
			break;
		case MissionResultBonusType.ITEM_1:
			int startIndex = info3.wingSize;
			targetWing = UnityEngine.Random.Range(startIndex, startIndex + info4.wingSize);
			break;
		case MissionResultBonusType.ITEM_2:
			startIndex = info3.wingSize + info4.wingSize;
			targetWing = UnityEngine.Random.Range(startIndex, startIndex + info5.wingSize);
			break;
		case MissionResultBonusType.SOUL_2:
			startIndex = info3.wingSize + info4.wingSize + info5.wingSize;
			targetWing = UnityEngine.Random.Range(startIndex, startIndex + info6.wingSize);
			break;
		case MissionResultBonusType.GOLD:
			startIndex = info3.wingSize + info4.wingSize + info5.wingSize + info6.wingSize;
			targetWing = UnityEngine.Random.Range(startIndex, 24);
			break;
		}

		SetStopPos(targetWing);
		// Unlike BeginRoulette, the target is already known, so deceleration starts at once. Skip
		// is re-enabled, after StartSpin disabled it.
		mPhase = 1;
		SetEnableSkip(true);

		OnOpen_MissionResult();
	}

	public void SetRouletteResult(bool bGetBonus)
	{
		mInfo.bGetBonus = bGetBonus;

		int targetWing;
		if (mInfo.bGetBonus)
		{
			// The bonus wings are the first bonusRate / 4. With a bonusRate of 40, a win stops on
			// 0..9 and a loss on 10..23.
			targetWing = UnityEngine.Random.Range(0, mInfo.bonusRate/4);
		}
		else
		{
			targetWing = UnityEngine.Random.Range(mInfo.bonusRate / 4, 24);
		}

		SetStopPos(targetWing);
		mPhase = 1;
		SetEnableSkip(true);
	}

	public void CancelSpin()
	{
		// Stops wheel updates and then closes through the OK handler, which also fires onClose.
		mPhase = -1;
		ONClickOKButton();
	}

	public override void DoUpdate()
	{
		// The outer ring turns even when the main wheel is idle or done.
		mtrOuterSpinPanel.Rotate(Vector3.back, rotateSpeedOuter * Time.deltaTime);

		if (mPhase == (int)SpinPhase.DONE || mPhase == (int)SpinPhase.NO_SPIN)
		{
			return;
		}

		if (   rotateSpeed > 0f)
		{
			mtrSpinPanel.Rotate(Vector3.back, rotateSpeed * Time.deltaTime);
		}

		// Resets each nail to zero world rotation every frame, so the nails stay upright while the
		// panel turns.
		for (int i = 0; i < 24; ++i)
		{
			mWing[i].mTransNail.rotation = Quaternion.Euler(0f,0f,0f);
		}

		if (mPhase == (int)SpinPhase.FINAL_SPIN)
		{
			finalSpinTimer += Time.deltaTime;
			// Progress is timer × factor. The factor is 35 / distance, so the final ease runs at
			// 35 degrees per second. Example: from 100 to 40 gives a factor of 35 / 60 and lasts
			// about 1.71 s.
			if (finalSpinTimer * finalSpinSpeedFactor >= 1f)
			{
				mtrSpinPanel.localRotation = Quaternion.Euler(0f, 0f, finalSpinAngleTo);
				mPhase++;
				ShowResultPanel();
			}
			else
			{
				mtrSpinPanel.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(finalSpinAngleFrom, finalSpinAngleTo, finalSpinTimer * finalSpinSpeedFactor));
			}
		}
		else if (mPhase == (int)SpinPhase.CHECK_BEGIN_FINAL)
		{
			if  (IsTargetInBrakeZone() == true)
			{
				rotateSpeed = 0f;
				finalSpinAngleFrom = mtrSpinPanel.localRotation.eulerAngles.z;
				// Rotating about Vector3.back lowers the z angle, so the target has to lie below
				// the start. From 30 to a target of 45, the target becomes -315 and the wheel
				// turns 345 degrees forward instead of 15 degrees backward.
				if (finalSpinAngleFrom < finalSpinAngleTo)
				{
					finalSpinAngleTo -= 360;
				}
				finalSpinSpeedFactor = 35f/(finalSpinAngleFrom - finalSpinAngleTo);
				finalSpinTimer = 0f;
				mPhase++;
			}
		}
		else if (mPhase == (int)SpinPhase.DECREASE_SPEED)
		{
			// Once the speed is clamped to minSpeed, the phase moves to CHECK_BEGIN_FINAL.
			rotateSpeed -= forceDecreaseSpeed * Time.deltaTime;
			if (rotateSpeed < minSpeed)
			{
				rotateSpeed = minSpeed;
				mPhase++;
			}
		}
	}

	/// <summary>
	/// The wheel turns so that the wing at the top counts down, and posStartFinalSpin is reached
	/// before the target. The zone runs from the target up to posStartFinalSpin. Example: target 10
	/// and start 15 match a top wing of 10..15. When the range wraps, target 20 and start 2 match a
	/// top wing of 0..2 or 20..23.
	/// </summary>
	bool IsTargetInBrakeZone()
	{
		curWingAtTop = WingAtTop();
		if (mTargetWing < posStartFinalSpin)
		{
			return posStartFinalSpin >= curWingAtTop && mTargetWing <= curWingAtTop;
		}
		else
		{
			return posStartFinalSpin >= curWingAtTop || mTargetWing <= curWingAtTop;
		}
	}

	int WingAtTop()
	{
		// Angles within half a wing of 0, on either side of the 360 wrap, count as wing 0.
		// Otherwise z = 100 gives (100 + 7.5) / 15 = 7.17, which truncates to wing 7.
		if (mtrSpinPanel.localRotation.eulerAngles.z >= 360f-7.5f ||
		    mtrSpinPanel.localRotation.eulerAngles.z < 0f+7.5f)
		{
			return 0;
		}
		else
		{
			return (int)((mtrSpinPanel.localRotation.eulerAngles.z+7.5f) / 15f);
		}
	}

	void SetupRoulette(List<WingsSetupInfo> listSetupInfo)
	{
		// i runs across all the runs. mInfo must already be set, because the labels read it.
		int i = 0;
		foreach (WingsSetupInfo element in listSetupInfo)
		{
			// Only the middle wing of a run shows an icon: a run of 8 starting at 0 puts it on
			// wing 4, and every other wing has all icons hidden. NONE shows no icon.
			int startWing = element.wingSize/2 + i;
			for (int j = 0; j < element.wingSize; ++j)
			{
				mWing[i].mgoAP.SetActive(false);
				mWing[i].mgoItem.SetActive(false);
				mWing[i].mgoSoul.SetActive(false);
				mWing[i].mgoMissionBonus.SetActive(false);

				if (startWing == i)
				{
					switch(element.wingType)
					{
					case WingType.SOUL_GACHA:

						mWing[i].mgoSoul.SetActive (true);
						if (element.isBonus == true)
						{
							mWing[i].SetSoulLabel(mInfo.bonusStar, mInfo.bonusStar, mInfo.bonusCount, true);
						}
						else
						{
							mWing[i].SetSoulLabel(mInfo.buyMinStar, mInfo.buyMaxStar, mInfo.productCountOnly, false);
						}

						break;

					case WingType.ITEM_GACHA:

						mWing[i].mgoItem.SetActive(true);
						if (element.isBonus == true)
						{
							mWing[i].SetAccessaryLabel(mInfo.bonusStar, mInfo.bonusStar, mInfo.bonusCount, true);
						}
						else
						{
							mWing[i].SetAccessaryLabel(mInfo.buyMinStar, mInfo.buyMaxStar, mInfo.productCountOnly, false);
						}

						break;

					case WingType.AP:

						mWing[i].mgoAP.SetActive(true);
						UILabel apLabel = mWing[i].mgoAP.transform.FindChild("Label").GetComponent<UILabel>();
						if (element.isBonus == true)
						{
							// A bonus AP or gold wing shows the base plus the bonus: 100 + 20
							// displays as "120".
							apLabel.text = string.Format("{0:#,0}", mInfo.productCountOnly + mInfo.bonusCount);
						}
						else
						{
							apLabel.text = string.Format("{0:#,0}", mInfo.productCountOnly);
						}
						UISprite apIcon = mWing[i].mgoAP.transform.FindChild("Sprite").GetComponent<UISprite>();
						apIcon.spriteName = "boltIcon_00";

						break;

					case WingType.GAME_MONEY:

						mWing[i].mgoAP.SetActive(true);
						UILabel goldLabel = mWing[i].mgoAP.transform.FindChild("Label").GetComponent<UILabel>();
						if (element.isBonus == true)
						{
							goldLabel.text = string.Format("{0:#,0}", mInfo.productCountOnly + mInfo.bonusCount);
						}
						else
						{
							goldLabel.text = string.Format("{0:#,0}", mInfo.productCountOnly);
						}
						UISprite goldIcon = mWing[i].mgoAP.transform.FindChild("Sprite").GetComponent<UISprite>();
						goldIcon.spriteName = "gIcon_00";

						break;

					case WingType.SOUL_DECIDED:

						mWing[i].mgoMissionBonus.SetActive(true);
						mWing[i].SetMissionBonusIcon(element.wingType, element.iconItemSN);

						break;

					case WingType.ITEM_DECIDED:

						mWing[i].mgoMissionBonus.SetActive(true);
						mWing[i].SetMissionBonusIcon(element.wingType, element.iconItemSN);

						break;
					}

					// In a run of even size the middle falls on a seam, so the icon is turned half
					// a wing (7.5 degrees) to sit centred on the run.
					if (element.wingSize%2 == 0)
					{
						mWing[i].mTrans.FindChild("root_icon").localRotation = Quaternion.Euler (0f,0f, 7.5f);
					}
					else
					{
						mWing[i].mTrans.FindChild("root_icon").localRotation = Quaternion.Euler (0f,0f, 0f);
					}
				}

				mWing[i].mBG.color = element.wingColor;

				++i;
			}
		}
	}

	void StartSpin(float speed)
	{
		rotateSpeed = speed;
		mPhase = 0;
		// Skip stays off until a target exists, because skipping jumps straight to
		// finalSpinAngleTo.
		SetEnableSkip(false);
		SetActiveOKButton(false);
	}

	void SetStopPos(int targetWing_New)
	{
		if (DEBUG_MODE)
		{
			mWing[mTargetWing].mTransNail.GetComponent<UISprite>().color = Color.white;
			mWing[targetWing_New].mTransNail.GetComponent<UISprite>().color = Color.red;
		}

		mTargetWing = targetWing_New;
		// Example: target 21 plus a draw of 5 gives 26, which wraps to wing 2.
		posStartFinalSpin = mTargetWing + UnityEngine.Random.Range(4, 8);
		if (posStartFinalSpin >= 24)
		{
			posStartFinalSpin -= 24;
		}

		finalSpinAngleTo = mTargetWing * 15f;
		// Adds -4..+4 degrees of jitter, which stays inside the wing's ±7.5 degree half-width.
		finalSpinAngleTo += UnityEngine.Random.Range(0, 9) - 4;
	}

	public void RebuildRoulette_ForMissionResultRetry()
	{
		int[] imageArray = new int[4];
		for (int i = 0; i < 4; ++i)
		{
			imageArray [i] = -1;
		}

		for (int i = 0; i < 4; ++i)
		{
			imageArray[i] = UnityEngine.Random.Range (0, 6);

			for (int j = 0; j < 4; ++j)
			{
				if (i != j)
				{
					if (imageArray[i] == imageArray[j])
					{
						--i;
						break;
					}
				}
			}
		}

		// Rescales the four non-gold runs to fill all 24 wings. Stored sizes of soul 1 8, soul 2
		// 6, item 1 2 and item 2 4 sum to 20. They become round(9.6) = 10, round(2.4) = 2,
		// round(4.8) = 5, and soul 2 takes the remaining 7.
		int missionBonusWing1 = mMissionBonusWingSize[2];
		int missionBonusWing2 = mMissionBonusWingSize[3];
		int missionBonus3 = mMissionBonusWingSize[0];
		int missionBonus4 = mMissionBonusWingSize[1];

		int sum = missionBonusWing1 + missionBonusWing2 + missionBonus3 + missionBonus4;

		// wings
		List<WingsSetupInfo> listSetupInfo = new List<WingsSetupInfo>();
		int temp = 24;

		// bonus1
		WingsSetupInfo info3 = new WingsSetupInfo();
		info3.wingSize = Mathf.RoundToInt(missionBonus3 * 24f / sum);
		info3.wingColor = GetColor(imageArray[0]);
		info3.wingType = WingType.SOUL_DECIDED;
		info3.iconItemSN = mInfo.listBonusAccessary[2].AccessarySN;
		listSetupInfo.Add(info3);
		temp -= info3.wingSize;

		// bonus2
		WingsSetupInfo info4 = new WingsSetupInfo();
		info4.wingSize = Mathf.RoundToInt(missionBonusWing1 * 24f / sum);
		info4.wingColor = GetColor(imageArray[1]);
		info4.wingType = WingType.ITEM_DECIDED;
		info4.iconItemSN = mInfo.listBonusAccessary[0].AccessarySN;
		listSetupInfo.Add(info4);
		temp -= info4.wingSize;

		// bonus3
		WingsSetupInfo info5 = new WingsSetupInfo();
		info5.wingSize = Mathf.RoundToInt(missionBonusWing2 * 24f / sum);
		info5.wingColor = GetColor(imageArray[2]);
		info5.wingType = WingType.ITEM_DECIDED;
		info5.iconItemSN = mInfo.listBonusAccessary[1].AccessarySN;
		listSetupInfo.Add(info5);
		temp -= info5.wingSize;

		// bonus4
		WingsSetupInfo info6 = new WingsSetupInfo();
		info6.wingSize = temp;
		info6.wingColor = GetColor(imageArray[3]);
		info6.wingType = WingType.SOUL_DECIDED;
		info6.iconItemSN = mInfo.listBonusAccessary[3].AccessarySN;
		listSetupInfo.Add(info6);

		// store data for bonus
		mMissionBonusWingSize [0] = info3.wingSize;
		mMissionBonusWingSize [1] = info6.wingSize;
		mMissionBonusWingSize [2] = info4.wingSize;
		mMissionBonusWingSize [3] = info5.wingSize;
		// There is no gold run after the rebuild. The phase is left alone, so the wheel stays
		// where it stopped until a retry starts it again.
		mMissionBonusWingSize [4] = 0;

		SetupRoulette(listSetupInfo);
	}

	/// <summary>
	/// Indexes 0..5 are the colours that the distinct draws choose from; any other value gives
	/// white.
	/// </summary>
	Color GetColor(int index)
	{
		switch (index)
		{

		case 0:		// yellow
			return new Color(1f, 1f, 0.5f, 1f);
		case 1:		// pink
			return new Color(1f, 0.5f, 1f, 1f);
		case 2:		// sky
			return new Color(0.5f, 1f, 1f, 1f);
		case 3:		// blue
			return new Color(0.5f, 0.5f, 1f, 1f);
		case 4:		// red
			return new Color(1f, 0.5f, 0.5f, 1f);
		case 5:		// green
			return new Color(0.5f, 1f, 0.5f, 1f);
		default:
			return Color.white;
		}
	}

	void SetActiveOKButton(bool bActive)
	{
		// The reward sprite always shows the opposite state of the OK button.
		transform.FindChild("Panel_Over/Roulette_Down/Button_OK").gameObject.SetActive(bActive);
		transform.FindChild("Panel_Over/Roulette_Down/Sprite_Reward").gameObject.SetActive(!bActive);
	}

	void SetActiveRetryButton(bool bActive)
	{
		transform.FindChild("Panel_Over/Button_Retry").gameObject.SetActive(bActive);
	}

	void SetupRetryButton(int buyType, int buyPrice)
	{
		UISprite sprite = transform.FindChild("Panel_Over/Button_Retry/Sprite_Cash").GetComponent<UISprite>();
		GlobalUtils.SetCurrencySprite(sprite, buyType);
		transform.FindChild("Panel_Over/Button_Retry/Label_Count").GetComponent<UILabel>().text = string.Format("{0:#,0}", buyPrice);
	}

	void ShowResultPanel()
	{
		mResultPanel.SetEnable(true);
		mResultPanel.ShowResult();
	}

	void ONClickOKButton()
	{
		// onClose is cleared after it runs, so a second close does not fire it again.
		if (mInfo.onClose != null)
		{
			mInfo.onClose();
			mInfo.onClose = null;
		}

		isOpenRoulett = false;
		gameObject.SetActive(false);
	}

	void OnClickPanelToSkip()
	{
		SetEnableSkip(false);
		// Jumps straight to the final angle and ends the spin, whatever phase was running.
		mtrSpinPanel.localRotation = Quaternion.Euler(0f, 0f, finalSpinAngleTo);
		mPhase = (int)SpinPhase.DONE;
		ShowResultPanel();
	}

	void SetEnableSkip(bool bEnable)
	{
		// Texture_BG takes its skip input through a UIButton, while Sprite_BG(R) takes it through
		// a BoxCollider.
		if (transform.FindChild("Panel_BG/Texture_BG") != null)
		{
			transform.FindChild("Panel_BG/Texture_BG").GetComponent<UIButton>().enabled = bEnable;
		}
		else
		{
			transform.FindChild("Panel_BG/Sprite_BG(R)").GetComponent<BoxCollider>().enabled = bEnable; 
		}
	}

	void OnClickResultPanel()
	{
		mResultPanel.SetEnable(false);
		SetEnableSkip(false);
		SetActiveOKButton(true);
		SetActiveRetryButton(true);
		SetupRetryButton(mInfo.buyType, mInfo.buyPrice);

		// A mission result offers its retry only once. Before the first retry, the wheel is
		// repainted without gold so that the retry can only land on a soul or item.
		if (mInfo.bonusType == BonusType.MISSION_RESULT)
		{
			if (mbDoneRetryMissionBonus)
			{
				SetActiveRetryButton(false);
			}
			else
			{
				RebuildRoulette_ForMissionResultRetry();
			}
		}
	}

	void OnClickRetry()
	{
		// 미션 결과일 경우 자체 로직이다.
		if (mInfo.bonusType == BonusType.MISSION_RESULT)
		{
			ConfirmRetryMissionResult();
		}
		else
		{
			// Non-mission spins retry through the store's confirmation, which calls RePurchase if
			// accepted.
			mLobbyManager.lobbyStore.ConfirmBuying(mInfo.buyItemSN, "UI_0", 25, RePurchase);
		}
	}

	void RePurchase()
	{
		// Casting to int lets BonusType.SOUL_GACHA match WingType.SOUL_GACHA, since both are 0.
		// Both gacha types take the gacha purchase path.
		if ((int)mInfo.bonusType == (int)WingType.SOUL_GACHA || mInfo.bonusType == BonusType.ITEM_GACHA)
		{
			mLobbyManager.lobbyStore.Purchase_Gacha();
		}
		else
		{
			mLobbyManager.lobbyStore.Purchase_NoGacha();
		}
	}

	void OnOpen_MissionResult()
	{
	}

	void OnClose_MissionResult()
	{
		mLobbyManager.ModifyUICameraEventMask("UI02", false);
	}

	void ConfirmRetryMissionResult()
	{
		//재도전하시겠습니까?

		HUIConfirmBuy.DetailBuyInfo info = new HUIConfirmBuy.DetailBuyInfo();
		info.layerDepth = "UI_0";
		info.panelDepth = 6;
		info.itemSpriteName = "Source_Icon";
		info.itemName = string.Empty;
		info.strDesc = "t_shop_roulette_respin";
		info.buyType = 3;
		info.buyPrice = 2f;
		info.bonusCount = 0;
		info.userBonusRate = 0;
		info.iconOption = 0;
		info.onOK = Repurchase_MissionResult;
		info.onCancel = null;

		// GameObject.Find returns null when no object has this name, and the next line would then
		// throw.
		var root = GameObject.Find ("UI Root");
		info.transParent = root.transform;
		GlobalUtils.ConfirmBuy(info);
	}

	void Repurchase_MissionResult()
	{
		MissionRewardReExecReq();
		// The wheel spins at full speed while the request is pending, and the OK callback supplies
		// the target later.
		StartSpin(INIT_SPEED);
	}

	public void MissionRewardReExecReq()
	{
		GOGWebMsg st = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string userAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        st.SetUrl(GlobalUtils.SER_URL() + "GOG/ingame/gameresultrewardreexec/" + userSN + "/" + userAuthCode);
        st.AddKeyValue("szGameExecCode", Singleton<StaticObject>.Instance.gameExecCode);
        // The reply is delivered to this gameObject by method name, so these strings must match
        // the callback methods below.
        st.SetCallbackInfo(gameObject, "MissionRewardReExecOK", "MissionRewardReExecFail");

        var network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(st, GOGNetwork.WebMessageType.POST);
	}

	void MissionRewardReExecOK(WWW www)
	{
		// The flag is set before the result is checked, so a failed reply still ends the retry
		// offer.
		mbDoneRetryMissionBonus = true;

		JsonData gogmsg = JsonMapper.ToObject(www.text);

		// Result_Code
		int result = JsonUtil.GetSafeInt32(gogmsg, "result");

		SetActiveRetryButton(false);

		// Any result other than 1 closes the roulette through CancelSpin and shows the server's
		// message.
		if (result != 1)
		{
			CancelSpin();

			string message = JsonUtil.GetSafeString(gogmsg, "message");

            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message, null);

            return;
        }

		//받은 아이템 정보를 매핑후 보유량 갱신.
		int cashUse = JsonUtil.GetSafeInt32(gogmsg, "SpendCashMoney");
        // Cash is reduced by the amount the server reports, not by the price shown in the dialog.
        Singleton<UserManager>.Instance.mOwnerExInfo.CashMoney -= cashUse;

		JsonData jsonReward = JsonUtil.GetSafeJsonObj(gogmsg, "RewardInfo");

		//대표 보상.
		string reward_item_type = JsonUtil.GetSafeString(jsonReward, "reward_item_type");

		//골드 보상에 대한 처리.
		if (String.Compare(reward_item_type, "G") == 0)
		{
			int gold = JsonUtil.GetSafeInt32(jsonReward, "reward_gold_value");
            Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney += gold;
        }

		//악세서리 보상에 대한 처리.
		if (String.Compare(reward_item_type, "A") == 0)
		{
			JsonData jsonAccessary = JsonUtil.GetSafeJsonObj(jsonReward, "accessary_info");

			var accessary = new AccessaryInfo
			{
				ListSN = JsonUtil.GetSafeInt32(jsonAccessary, "AccessaryListSN"),
				AccessarySN = JsonUtil.GetSafeInt32(jsonAccessary, "AccessarySN"),
				IsEquip = (String.Compare(JsonUtil.GetSafeString(jsonAccessary, "IsEquip"), "Y") == 0),
			};

			Singleton<GogCharacterInven>.Instance.AddAccessary(accessary);

			// Maps the granted SN back to the run it belongs to. If neither entry matches,
			// missionResultBonus keeps its earlier value.
			if (accessary.AccessarySN == mInfo.listBonusAccessary[0].AccessarySN)
			{
				mInfo.missionResultBonus = MissionResultBonusType.ITEM_1;
			}
			else if (accessary.AccessarySN == mInfo.listBonusAccessary[1].AccessarySN)
			{
				mInfo.missionResultBonus = MissionResultBonusType.ITEM_2;
			}
		}

		//소울 보상에 대한 처리.
		if (String.Compare(reward_item_type, "S") == 0)
		{
			JsonData jsonSoul = JsonUtil.GetSafeJsonObj(jsonReward, "soul_info");

			var soul = new SoulInfo
			{
				ListSN = JsonUtil.GetSafeInt32(jsonSoul, "ListSN"),
				SoulSN = JsonUtil.GetSafeInt32(jsonSoul, "SoulSN"),
				Name = JsonUtil.GetSafeString(jsonSoul, "Name"),
				FileName = JsonUtil.GetSafeString(jsonSoul, "FileName"),
				Star = JsonUtil.GetSafeInt32(jsonSoul, "Star"),
				EvolutionType = JsonUtil.GetSafeInt32(jsonSoul, "EvolutionType"),
			};

			Singleton<GogCharacterInven>.Instance.AddSoul(soul);

			// Soul rewards are matched against the soul SNs kept in slots 2 and 3 of the accessory
			// list.
			if (soul.SoulSN == mInfo.listBonusAccessary[2].AccessarySN)
			{
				mInfo.missionResultBonus = MissionResultBonusType.SOUL_1;
			}
			else if (soul.SoulSN == mInfo.listBonusAccessary[3].AccessarySN)
			{
				mInfo.missionResultBonus = MissionResultBonusType.SOUL_2;
			}
		}

		// Follows the rebuilt ring order: soul 1, item 1, item 2, soul 2, with soul 2 running to
		// wing 23. With sizes 10, 2, 5, 7, ITEM_2 draws from 12..16 and SOUL_2 from 17..23.
		int targetWing_New = 0;
		switch (mInfo.missionResultBonus)
		{
		case MissionResultBonusType.SOUL_1:
			int tempWingIndex = 0;
			targetWing_New = UnityEngine.Random.Range(tempWingIndex, mMissionBonusWingSize[0]);
			break;
		case MissionResultBonusType.ITEM_1:
			tempWingIndex = mMissionBonusWingSize[0];
			targetWing_New = UnityEngine.Random.Range(tempWingIndex, tempWingIndex + mMissionBonusWingSize[2]);
			break;
		case MissionResultBonusType.ITEM_2:
			tempWingIndex = mMissionBonusWingSize[0] + mMissionBonusWingSize[2];
			targetWing_New = UnityEngine.Random.Range(tempWingIndex, tempWingIndex + mMissionBonusWingSize[3]);
			break;
		case MissionResultBonusType.SOUL_2:
			tempWingIndex = mMissionBonusWingSize[0] + mMissionBonusWingSize[2] + mMissionBonusWingSize[3];
			targetWing_New = UnityEngine.Random.Range(tempWingIndex, 24);
			break;
		case MissionResultBonusType.GOLD:
			break;
		}

		SetStopPos(targetWing_New);
		mPhase = 1;
		SetEnableSkip(true);
    }

	void MissionRewardReExecFail(WWW www)
	{
		// The roulette closes before the reply is parsed. Only a result of 0 shows a message box
		// with the raw response text.
		CancelSpin();
		JsonData gogmsg = JsonMapper.ToObject(www.text);

		// Result Code
		int result = JsonUtil.GetSafeInt32(gogmsg, "result");

		if (result == 0)
		{
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("MissionRewardReExecFail: " + www.text, null);
            return;
		}
	}
}
