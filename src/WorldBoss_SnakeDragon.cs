/*
 * Drives a world boss with four tentacle arms and a head. The boss rises from below, cycles
 * through random attacks, and takes damage first on its arms and then on its head. BattleStart
 * raises the boss, plays the rebirth clip and schedules NextAttack. NextAttack picks an attack and
 * starts a coroutine that chains the start, loop and end clips and then calls NextAttack again.
 * Animation events added in Start call CallEventAttack and SetMotionBlur at fixed points in clips.
 * Destroying an arm stops all pending invokes and coroutines, hides the tentacles and spawns a
 * monster group, and no further attack is scheduled until CheckMonsterClear calls BattleStart.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class WorldBoss_SnakeDragon : GogMonsterAct
{
	const string ATT_BALL	 = "attack_2t0";
	const string ATT_SMASH	 = "attack_t0";
	const string ATT_BITE	 = "attack_bite";
	const string ATT_SCREAM = "Scream";

	const string STATE_BODYHIT = "body_hit";
	const string STATE_DEATH = "Death_01";
	const string STATE_REBIRTH = "Rebirth_01";
	const string STATE_STAND = "Stand_01";

	/// <summary>
	/// Hit points of each tentacle, indexed 0..3 to match arms. GetMaxHP overwrites these
	/// placeholder ones, and an arm counts as alive while its value is above zero.
	/// </summary>
	private int[] armHp = new int[]{1, 1, 1, 1};
	/// <summary>
	/// Head share of the total HP, set together with nowHP in GetMaxHP. OnDamageHead uses it to
	/// size the damage threshold that living arms hold up.
	/// </summary>
	private int headHp = 1;

	private GameObject playerLook;
	private Transform tongueTr;
	private Transform[] arms = new Transform[4];

	private MotionBlur motionBlur;
	private MotionBlur motionBlur2;

	/// <summary>
	/// Base clip name of the attack in progress. BallAttackPlay appends _ing to it and switches on
	/// it to pick the firing arm.
	/// </summary>
	private string nowPlayAnimation = string.Empty;
	/// <summary>
	/// Set once the danger gauge is drained. While the gauge is still shown it makes CheckDanger
	/// reject hits, and NextAttack clears it for the next bite or scream.
	/// </summary>
	private bool isDangerWarningSuc = false;
	/// <summary>
	/// Remaining danger gauge points and the value it started at; their ratio drives the gauge
	/// fill.
	/// </summary>
	private int DangerWarningHp = 0;
	private int DangerWarningHpMax = 0;

	private UISprite sprDangerCount;
	private GameObject sprDangerCountBG;
	
	private int worldboss_SN = 13;
	/// <summary>
	/// Next slot in the balls pool. It is reset to 0 when a ball attack is chosen and advanced once
	/// per ball fired.
	/// </summary>
	private int ballIdx = 0;
	private EclipseBall[] balls;
	private GameObject DamageUIAni;

	Transform lookTarget;

	private float changeMoveLookTarget = 1.0f;

	/// <summary>
	/// Animation speed multiplier. Every coroutine wait divides by it, so OnAnimationSpeed never
	/// stores zero here.
	/// </summary>
	private float timeScale = 1.0f;
	/// <summary>
	/// Arm (0..3) performing the current arm attack, or -1 for bite, scream or no attack. It
	/// decides which arm takes skill damage and what GetAttackTargetTr returns.
	/// </summary>
	private int divideAniIndex = -1;

	/// <summary>
	/// Blocks arm and head damage until the first NextAttack runs. It blocks again from an arm's
	/// destruction until the next NextAttack.
	/// </summary>
	private bool isDamageSkip = true;
	/// <summary>
	/// Chooses where CheckState steers the player look object: lookTarget when true, the tongue
	/// bone when false.
	/// </summary>
	private bool isEventLook = true;

	private AutoPlay autoPlay;
	private FriendPlay fPlay;

	private Vector3 startPosition;

	void Awake()
	{
		// Motion blur on the main camera starts off and is only toggled through SetMotionBlur.
		motionBlur = Camera.main.GetComponent<MotionBlur>();
		motionBlur.enabled = false;

		GameObject gFriendPlay = GameObject.Find("FriendInfo");
		if(gFriendPlay)
		{
			fPlay = gFriendPlay.GetComponent<FriendPlay>();
			fPlay.WorldBoss();
			fPlay.SetAIPlay = false;
		}
	}


	// Use this for initialization
	void Start () 
	{	
		// The spawn position is kept so BattleStart can restore it. Until then the boss stays
		// hidden 150 units below.
		startPosition = transform.position;
		transform.position += new Vector3(0, -150, 0);
		playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();
		monsterMgr = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<MonsterManager>();
		playerLook = GameObject.Find("Look");
		tongueTr = GameObject.Find("Bone_tongue_01").transform;
		GameObject.Find ("AttackWarning").GetComponent<UISprite>().enabled = false;

		sprDangerCount = GameObject.Find ("DangerGauge").transform.Find("TimeBar").GetComponent<UISprite>();
		sprDangerCountBG = GameObject.Find ("DangerGauge").transform.Find("0_Sprite_BG").gameObject;
		sprDangerCountBG.SetActive(false);
		sprDangerCount.enabled = false;

		for(int i=0; i < 4; i++)
		{
			// Arm transforms are found by path; for example, i = 2 gives
			// Bone_Tentacle_03_tooth/Cube3. The trailing digit matches the one OnDamage parses
			// from the hit part name.
			arms[i] = GameObject.Find("Bone_Tentacle_0"+(i+1).ToString()+"_tooth/Cube"+(i+1).ToString()).transform;
		}

		// A fixed pool of 40 balls is created once and reused for every ball attack.
		balls = new EclipseBall[40];
		for(int i=0; i < balls.Length; i++)
		{
			balls[i] = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/ElectronicBall", "EclipseBall", null).GetComponent<EclipseBall>();
			balls[i].gameObject.SetActive(false);
		}

		// tPer is a percentage of clip length. These calls fire CallEventAttack with type 1 at 5%
		// into each smash end clip, and with type 2 almost at the start of the bite end clip.
		SetAnimationEvent("attack_t01_end", 5, "CallEventAttack", 1);
		SetAnimationEvent("attack_t02_end", 5, "CallEventAttack", 1);
		SetAnimationEvent("attack_t03_end", 5, "CallEventAttack", 1);
		SetAnimationEvent("attack_t04_end", 5, "CallEventAttack", 1);
		SetAnimationEvent("attack_bite_end", 0.01f, "CallEventAttack", 2);

		// Motion blur is switched on and off inside the scream clip at 49% and 90% of its length,
		// and inside the rebirth clip at 80% and 90%.
		SetAnimationEvent("Scream_start", 49, "SetMotionBlur", 1);
		SetAnimationEvent("Scream_start", 90, "SetMotionBlur", 0);

		SetAnimationEvent("Rebirth_01", 80, "SetMotionBlur", 1);
		SetAnimationEvent("Rebirth_01", 90, "SetMotionBlur", 0);
		DamageUIAni = (GameObject)GlobalUtils.CreateInst<GameObject>("Prefab/UI/NumAni");

		isEventLook = true;
		lookTarget = GameObject.Find("Front").transform;

		autoPlay = GameObject.Find("AutoPlay").GetComponent<AutoPlay>();

	}



	public override int GetMaxHP ()
	{
		// Once HP has been assigned, the table max HP is returned unchanged. On the first call in
		// the world boss page, the level is loaded for the current mission, and the method returns
		// 0 with an error box if either table lookup fails.
		if(nowHP > 0)
			return m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP;

		// 월드 보스 불러오기
		if(Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.WORLDBOSS)
		{
			MissionTableManager.Mission mInfo = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetCurrentMission();
			if(mInfo == null)
			{
				Singleton<MessageBoxUI>.Instance.ErrorMessage(-1, "Not Found Mission Data");
				Singleton<MessageBoxUI>.Instance.SetInGameMessageBox();
				return 0;
			}
			if(SetLevel(worldboss_SN, mInfo.Level) == false)
			{
				Singleton<MessageBoxUI>.Instance.ErrorMessage(-1, "Not Found Monster Data");
				Singleton<MessageBoxUI>.Instance.SetInGameMessageBox();
				return 0;
			}
		}

		int MaxHP = m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP;

		// Each arm gets 1% of max HP and the head gets the rest. For example, MaxHP 10000 gives
		// arms of 100 each and a head and nowHP of 9600. Integer division drops any remainder, so
		// a MaxHP below 100 leaves every arm at 0.
		int TipHP = MaxHP/100;

		for(int i=0; i < 4; i++)
		{
			armHp[i] = TipHP;
		}
		headHp = nowHP = MaxHP - (TipHP*4);

		return nowHP;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}


	/// <summary>
	/// Every 0.3 s while the boss lives, this eases the player look object toward the current focus
	/// point, skipping ticks while a camera hit effect runs. Any StopAllCoroutines call ends it,
	/// which is why it is restarted after each interruption.
	/// </summary>
	IEnumerator CheckState()
	{
		while(nowHP>0)
		{
			yield return new WaitForSeconds(0.3f);

			if(playerCameraHitTime)
				continue;

			if(isEventLook == true)
				iTween.MoveTo(playerLook, lookTarget.position, changeMoveLookTarget);
			else
				iTween.MoveTo(playerLook, tongueTr.position, changeMoveLookTarget);
		}
	}

	public override void OnPlayerDie()
	{
	}

	/// <summary>
	/// Returns the boss to its start position, registers it with the monster manager, plays rebirth
	/// then stand, and schedules the first attack half a second after rebirth ends. It is also the
	/// restart path after an arm is lost.
	/// </summary>
	public override void BattleStart()
	{
		if(Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR)
			SetVRCamera();

		if(fPlay)
			fPlay.SetAIPlay = false;

		transform.position = startPosition;
		monsterMgr.SetWorldBoss(gameObject);
		GetComponent<Animation>().Play(STATE_REBIRTH);
		GetComponent<Animation>().PlayQueued(STATE_STAND);
		nowPlayAnimation = STATE_STAND;
		Invoke("RebirthSoundPlay", 3.5f);
		playerLook.GetComponent<Look>().SetEventPlay(true);
		StartCoroutine(CheckState());
		isEventLook = false;

		Invoke("NextAttack", GetComponent<Animation>()[STATE_REBIRTH].length + 0.5f);

		gogmon_state = GOGMON_STATE.STATE_ATTACK;
	}

	void RebirthSoundPlay()
	{
		PlaySound( SOUNDIDX.AC_BOSS_CRY );
	}
	
	public override void Defence(bool bSuc)
	{
	}

	/// <summary>
	/// Called when a spawned wave is cleared. It restarts the boss cycle and then hands control
	/// back to the friend AI.
	/// </summary>
	public override void CheckMonsterClear()
	{
		BattleStart();		
		
		if(fPlay)
			fPlay.SetAIPlay = true;
	}


	/// <summary>
	/// Spawns the monster group tied to the lost arm; for example, idx 0 finds
	/// SpawnGroup_1/1_MonsterGroup. It then pans lookTarget to that group. Setting STATE_SPAWN
	/// makes GetAttackTargetTr return null while the wave is active.
	/// </summary>
	private void MonsterSpawn(int idx)
	{
		if(nowHP <= 0)
			return;

		gogmon_state = GOGMON_STATE.STATE_SPAWN;

		string objName = string.Format("SpawnGroup_1/{0}_MonsterGroup", idx+1);

		SpawnGroup spGroup = GameObject.Find(objName).GetComponent<SpawnGroup>();

		StartCoroutine(spGroup.SpawnMon());

		iTween.MoveTo(lookTarget.gameObject, spGroup.transform.position, changeMoveLookTarget);

		autoPlay.SetWaitPauseToggle();

		if(fPlay)
			fPlay.SetAIPlay = true;
	}

	public override Transform GetAttackTargetTr()
	{
		if(gogmon_state == GOGMON_STATE.STATE_SPAWN)
		{
			return null;
		}
		else
		{
			// CheckHeadDef always returns true, so the tongue is the target only when no arm
			// attack is running. During an arm attack, the attacking arm is the target.
			if(CheckHeadDef() == false || divideAniIndex == -1)
				return tongueTr;
			else
				return arms[divideAniIndex];
		}
	}

	private void NextAttack()
	{
		// The first call opens the boss to damage.
		if(isDamageSkip == true)
			isDamageSkip = false;

		SetMotionBlur(0);

		// Stops a DivideAniPlay that is still running when NextAttack is invoked from elsewhere,
		// so an earlier chain doesn't keep playing alongside the new one.
		StopCoroutine("DivideAniPlay");

		divideAniIndex = -1;

		int defCnt = DefArmCount();
		// Random.Range with ints excludes the maximum. With any arm alive the pick is 1..4 (ball,
		// smash, bite, scream); with none it is 3 or 4, leaving only bite and scream.
		int attackIdx = (0 < defCnt) ? UnityEngine.Random.Range(1, 5) : UnityEngine.Random.Range(3,5);


		switch(attackIdx)
		{
		case 1:
		{
			int idx=0;
			int[] avaIdx = new int[4];
			for(int i = 0; i < 4; i++)
			{
				if(armHp[i] > 0)
					avaIdx[idx++] = i;
			}

			// Cannot happen in practice, since cases 1 and 2 are only picked when DefArmCount is
			// above zero.
			if(idx == 0)
				return;

			int ranIdx = UnityEngine.Random.Range(0, idx);

			divideAniIndex = avaIdx[ranIdx];
			// Arm index 2 yields the clip base attack_2t03, which matches the names BallAttackPlay
			// switches on.
			string anistr = ATT_BALL+(avaIdx[ranIdx]+1).ToString();
			
			StartCoroutine("DivideAniPlay", anistr);

			string startAni = string.Format("{0}_start", anistr);
			float playTime = GetComponent<Animation>()[startAni].length;

			// Ball firing begins just after the start clip, once the _ing loop should be playing.
			Invoke("BallAttackPlay", playTime+0.1f);

			ballIdx=0;
		}
			break;
		case 2:
		{
			int idx=0;
			int[] avaIdx = new int[4];
			for(int i = 0; i < 4; i++)
			{
				if(armHp[i] > 0)
					avaIdx[idx++] = i;
			}
			
			if(idx == 0)
				return;
			
			int ranIdx = UnityEngine.Random.Range(0, idx);

			divideAniIndex = avaIdx[ranIdx];
			string anistr = ATT_SMASH+(avaIdx[ranIdx]+1).ToString();

			StartCoroutine("DivideAniPlay", anistr);
		}
			break;
		case 3:
			sprDangerCountBG.SetActive(true);
			sprDangerCount.enabled = true;
			sprDangerCount.fillAmount = 1.0f;
			// The danger gauge holds 5% of max HP, for example 500 for MaxHP 10000. Head hits
			// drain it through CheckDanger, and emptying it interrupts the bite.
			DangerWarningHp = m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP / 20;
			DangerWarningHpMax = DangerWarningHp;
			isDangerWarningSuc = false;

			StartCoroutine("DivideAniPlay", ATT_BITE);
			break;
		case 4:
			sprDangerCountBG.SetActive(true);
			sprDangerCount.enabled = true;
			sprDangerCount.fillAmount = 1.0f;
			// Same gauge as the bite. Draining it within the first 3 s cancels the scream before
			// its damage ticks.
			DangerWarningHp = m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP / 20;
			DangerWarningHpMax = DangerWarningHp;
			isDangerWarningSuc = false;

			StartCoroutine("ScreamPlay");
			break;
		}

		autoPlay.SetTargetTr(null);

		if(fPlay)
			fPlay.SetAIPlay = true;
	}

	private void ChangeState(string aniStr, bool isDiv)
	{
	}
	
	/// <summary>
	/// Plays aniStr_start, _ing and _end back to back, waiting each clip's length divided by
	/// timeScale. It then stands for a random 1 to 3 s and calls NextAttack, which keeps the attack
	/// loop going on its own. The damage itself comes from animation events on the end clips, not
	/// from this coroutine.
	/// </summary>
	IEnumerator DivideAniPlay(string aniStr)
	{
		nowPlayAnimation = aniStr;

		string dAniStr = aniStr+"_start";
		GetComponent<Animation>().CrossFade(dAniStr);
		float playTime = GetComponent<Animation>()[dAniStr].length;

		yield return new WaitForSeconds(playTime/timeScale);

		dAniStr = aniStr+"_ing";
		GetComponent<Animation>().Play(dAniStr);
		playTime = GetComponent<Animation>()[dAniStr].length;

		yield return new WaitForSeconds(playTime/timeScale);

		dAniStr = aniStr+"_end";
		GetComponent<Animation>().Play(dAniStr);
		playTime = GetComponent<Animation>()[dAniStr].length;

		yield return new WaitForSeconds(playTime/timeScale);

		dAniStr = STATE_STAND;
		GetComponent<Animation>().Play(dAniStr);

		yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f)/timeScale);

		NextAttack();
	}

	/// <summary>
	/// Cries, waits 3 s, then hits the player with Damage1 three times, 0.3 s apart. The following
	/// wait of playTime minus 3.6 s uses up the rest of Scream_start before Scream_end plays.
	/// </summary>
	IEnumerator ScreamPlay()
	{
		nowPlayAnimation = ATT_SCREAM;

		string dAniStr = "Scream_start";
		GetComponent<Animation>().CrossFade(dAniStr);
		float playTime = GetComponent<Animation>()[dAniStr].length;

		PlaySound( SOUNDIDX.AC_BOSS_CRY );

		yield return new WaitForSeconds(3f/timeScale);

		sprDangerCountBG.SetActive(false);
		sprDangerCount.enabled = false;

		playerEvent.AttackHit(string.Empty, m_GogMonsterInfo.m_GogLevelUpdateData.Damage1, transform);

		yield return new WaitForSeconds(0.3f/timeScale);

		playerEvent.AttackHit(string.Empty, m_GogMonsterInfo.m_GogLevelUpdateData.Damage1, transform);

		yield return new WaitForSeconds(0.3f/timeScale);

		playerEvent.AttackHit(string.Empty, m_GogMonsterInfo.m_GogLevelUpdateData.Damage1, transform);
		
		yield return new WaitForSeconds((playTime - 3.6f)/timeScale);
		
		dAniStr = "Scream_end";
		GetComponent<Animation>().Play(dAniStr);
		playTime = GetComponent<Animation>()[dAniStr].length;

		yield return new WaitForSeconds(playTime/timeScale);

		dAniStr = STATE_STAND;
		GetComponent<Animation>().Play(dAniStr);

		yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f)/timeScale);
		
		NextAttack();
	}
	

	private void BallAttackPlay()
	{	
		// A time of 0 or exactly the clip length is taken to mean the _ing loop is not running. In
		// that case no ball is fired and the firing chain ends.
		float nTime = GetComponent<Animation>()[nowPlayAnimation + "_ing"].time;
		float eTime = GetComponent<Animation>()[nowPlayAnimation + "_ing"].length;
		if(nTime == 0 || nTime == eTime)
			return;

		// Only the four ball-attack clip names match; the pooled ball is placed at the firing arm.
		switch (nowPlayAnimation)
		{
		case "attack_2t01":
			balls[ballIdx].transform.position = arms[0].position;
			break;
		case "attack_2t02":
			balls[ballIdx].transform.position = arms[1].position;
			break;
		case "attack_2t03":
			balls[ballIdx].transform.position = arms[2].position;
			break;
		case "attack_2t04":
			balls[ballIdx].transform.position = arms[3].position;
			break;
		}

		balls[ballIdx].gameObject.SetActive(true);
		balls[ballIdx].Clear();
		balls[ballIdx].AttackPlay(1, iTween.EaseType.easeInQuad, m_GogMonsterInfo.m_GogLevelUpdateData.MoveSpeed,
			m_GogMonsterInfo.m_GogLevelUpdateData.Damage2, string.Empty);

		ballIdx++;

		// Firing repeats every AttackDelay seconds until less than one second of the _ing clip
		// remains. For example, a 4 s clip at time 3.2 fires its last ball here.
		if (eTime - nTime < 1)
			return;

		Invoke("BallAttackPlay", m_GogMonsterInfo.m_GogLevelUpdateData.AttackDelay);
	}

	private void SetAnimationEvent(string anim, float tPer, string callFunc, int attType)
	{
		// Adds an event at tPer percent of the named clip; for example, a 2 s clip with tPer 5
		// gets its event at 0.1 s. A clip that is not found is skipped without error.
		AnimationClip clip = GetComponent<Animation>().GetClip(anim); 
		if( null == clip) 
			return; 

		AnimationEvent boomEvent = new AnimationEvent();
		boomEvent.time = clip.length * tPer * 0.01f;
		boomEvent.functionName = callFunc; 
		boomEvent.intParameter = attType;
		clip.AddEvent(boomEvent); 
	}

	public void CallEventAttack(int attType)
	{
		// Receives the animation events: type 1 from the smash end clips and type 2 from the bite
		// end clip. Hiding the gauge here closes the danger window once the bite lands.
		sprDangerCountBG.SetActive(false);
		sprDangerCount.enabled = false;

		if(attType == 1)
		{
			PlaySound( SOUNDIDX.AC_MONSTERATT );
			playerEvent.AttackHit("Bite", m_GogMonsterInfo.m_GogLevelUpdateData.Damage1, transform);
		}
		else if(attType == 2)
		{
			PlaySound( SOUNDIDX.AC_BOSS_BITE );
			playerEvent.AttackHit("ShotCrash", m_GogMonsterInfo.m_GogLevelUpdateData.Damage1, transform);
		}
		else if(attType == 3)
		{
			playerEvent.AttackHit(string.Empty, m_GogMonsterInfo.m_GogLevelUpdateData.Damage2, transform);
		}
	}

	public override void OnDamage(object[] _params)
	{
		if(isUntoucherble == true || iceUnbeatable == true)
			return;

		// 초반 공격이 들어오지 않도록 방어
		if(isDamageSkip == true)
			return;

		// _params holds the hit point, the damage, and then a part name whose last character is
		// the 1-based arm number.
		Vector3 hitPoint = (Vector3) _params[0];
		
		int changedDamage = (int)_params[1];

		string addCol = (string)_params[2];

		// For example, cube3 gives partsIdx 2. A last character that is not a digit makes
		// int.Parse throw.
		int partsIdx = int.Parse(addCol.Substring(addCol.Length-1,1))-1;

		if(armHp[partsIdx] <= 0)
			return;

		// Clamps the blow to what the arm has left, so the subtraction ends at exactly 0.
		if(armHp[partsIdx] < changedDamage)
			armHp[partsIdx] = changedDamage;
			
		armHp[partsIdx] -= changedDamage;
		
		PlaySound(SOUNDIDX.AC_LASTSHOT);

		// 맞은 데미지 출력
		GameObject hitEffect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
		GlobalUtils.InstantiateCheck(hitEffect, hitPoint, Quaternion.identity);

		Vector3 createPos = arms[partsIdx].position;
		GameObject gObj = GlobalUtils.InstantiateCheck(DamageUIAni, createPos, Quaternion.identity);
		Vector3 tmpLookPos = Camera.main.transform.forward;
		tmpLookPos.y = 0;
		gObj.transform.rotation = Quaternion.LookRotation(tmpLookPos);
		gObj.GetComponent<NumAni>().ShowNumAni(changedDamage, 0.5f, Color.white);

		// A destroyed arm cancels every pending invoke and coroutine, including the attack loop
		// and CheckState. It then hands off to DiabaleArm with the length of the hit clip.
		if(armHp[partsIdx] <= 0)
		{
			if(ATT_SCREAM == nowPlayAnimation)
				SetMotionBlur(0);

			CancelInvoke();
			StopAllCoroutines();

			GameObject gExBlood = monsterMgr.GetComponent<GameObjectListPool>().GetInstantiate("exblood_Boss");
			if(gExBlood)
			{
				gExBlood.transform.position = hitPoint;
				StartCoroutine(monsterMgr.GetComponent<GameObjectListPool>().WaitActive(gExBlood, 0.3f));
			}

			// While any arm attack is running, the hit clip for the struck arm (Body_hit_t0N)
			// plays; otherwise the general body hit plays.
			if(divideAniIndex != -1)
			{
				divideAniIndex = -1;

				GetComponent<Animation>().CrossFade("Body_hit_t0"+(partsIdx+1).ToString());
				StartCoroutine(DiabaleArm(partsIdx, GetComponent<Animation>()["Body_hit_t0"+(partsIdx+1).ToString()].length));
			}
			else
			{
				GetComponent<Animation>().CrossFade(STATE_BODYHIT);
				StartCoroutine(DiabaleArm(partsIdx, GetComponent<Animation>()[STATE_BODYHIT].length));
			}

			// CheckState is restarted because StopAllCoroutines above ended it.
			StartCoroutine(CheckState());
		}
	}

	// 스킬에 맞었을 경우 처리
	public void OnSkillDamage(object[] _params)
	{
		// A skill hit is passed on through OnDamage. When no arm attack runs it reaches every live
		// arm, otherwise only the attacking arm, with a spark at each struck point. Each arm takes
		// the full damage value.
		object[] _newParams = new object[3];
		_newParams[1] = _params[1];

		if(divideAniIndex == -1)
		{
			for(int i=0; i < 4; i++)
			{
				if(armHp[i] > 0)
				{
					_newParams[0] = arms[i].position;
					// The lower-case cube prefix works because OnDamage reads only the last
					// character.
					_newParams[2] = "cube" + (i+1).ToString();
					OnDamage(_newParams);

					GameObject hitEffect = monsterMgr.GetComponent<GameObjectListPool>().GetInstantiate("Lightning Spark");
					if(hitEffect)
					{
						hitEffect.transform.position = arms[i].position;
						hitEffect.transform.LookAt(Vector3.zero);
						StartCoroutine(monsterMgr.GetComponent<GameObjectListPool>().WaitActive(hitEffect, 1));
					}
				}
			}
		}
		else
		{
			if(armHp[divideAniIndex] > 0)
			{
				_newParams[0] = arms[divideAniIndex].position;
				_newParams[2] = "cube" + (divideAniIndex+1).ToString();
				OnDamage(_newParams);

				GameObject hitEffect = monsterMgr.GetComponent<GameObjectListPool>().GetInstantiate("Lightning Spark");
				if(hitEffect)
				{
					hitEffect.transform.position = arms[divideAniIndex].position;
					hitEffect.transform.LookAt(Vector3.zero);
					StartCoroutine(monsterMgr.GetComponent<GameObjectListPool>().WaitActive(hitEffect, 1));
				}
			}
		}

		if(CheckHeadDef() == false)
		{
			_newParams[0] = tongueTr.position;
			OnDamageHead(_newParams);

			GameObject hitEffect = monsterMgr.GetComponent<GameObjectListPool>().GetInstantiate("Lightning Spark");
			if(hitEffect)
			{
				hitEffect.transform.position = tongueTr.position;
				hitEffect.transform.LookAt(Vector3.zero);
				StartCoroutine(monsterMgr.GetComponent<GameObjectListPool>().WaitActive(hitEffect, 1));
			}
		}
	}

	/// <summary>
	/// Reacts to a destroyed arm. It blocks damage, clears the auto-play target and the gauge, and
	/// hides every ball. It then hides all four tentacles and their colliders while the boss sinks
	/// 15 units during the body hit clip. Afterwards it spawns the wave for arm idx and shows only
	/// the arms with HP left.
	/// </summary>
	IEnumerator DiabaleArm(int idx, float waitT)
	{
		SetMotionBlur(0);

		autoPlay.SetTargetTr(null);
		autoPlay.SetWaitPauseToggle();

		isDamageSkip = true;

		sprDangerCountBG.SetActive(false);
		sprDangerCount.enabled = false;

		for(int i=0; i < balls.Length; i++)
		{
			balls[i].gameObject.SetActive(false);
		}

		if(fPlay)
			fPlay.SetAIPlay = false;

		yield return new WaitForSeconds(0.3f/timeScale);

		for(int i=1; i < 5; i++)
		{
			string partsName = string.Format("NewBoss_Tentacle_0{0}_h", i);
			string partsName2 = string.Format("NewBoss_Tentacle_0{0}", i);

			GameObject.Find(partsName).GetComponent<SkinnedMeshRenderer>().enabled = false;
			GameObject.Find(partsName2).GetComponent<SkinnedMeshRenderer>().enabled = false;

			arms[i-1].GetComponent<BoxCollider>().enabled = false;
		}

		GetComponent<Animation>().CrossFade(STATE_BODYHIT);

		iTween.MoveAdd(gameObject, iTween.Hash("amount", new Vector3(0, -15, 0), 
			"time", GetComponent<Animation>()[STATE_BODYHIT].length, "easeType", iTween.EaseType.easeInCubic));

		
		yield return new WaitForSeconds((GetComponent<Animation>()[STATE_BODYHIT].length - 0.5f)/timeScale);

		isEventLook = true;
		// This pause ignores timeScale, unlike the other waits.
		yield return new WaitForSeconds(0.3f);

		MonsterSpawn(idx);

		for(int i=1; i < 5; i++)
		{
			if(armHp[i-1] > 0)
			{
				string partsName = string.Format("NewBoss_Tentacle_0{0}_h", i);
				string partsName2 = string.Format("NewBoss_Tentacle_0{0}", i);
				
				GameObject.Find(partsName).GetComponent<SkinnedMeshRenderer>().enabled = true;
				GameObject.Find(partsName2).GetComponent<SkinnedMeshRenderer>().enabled = true;
				
				arms[i-1].GetComponent<BoxCollider>().enabled = true;
			}
		}
	}

	public override void OnDamageHead(object[] _params)
	{
		// 초반 공격이 들어오지 않도록 방어
		if(isDamageSkip == true)
			return;

		if(0 >= nowHP)
			return;

		// During a bite or scream, the hit drains the danger gauge instead of HP and is dropped
		// here.
		if(CheckDanger((int)_params[1]) == false)
			return;

		// Each living arm shields a quarter of headHp. With headHp 9600 and 4 arms, defLimit is
		// 9600, so the head takes nothing. With 2 arms it is 4800, so hits land until nowHP is at
		// or below 4800. With no arms, every hit lands.
		int defLimit = (int)(headHp * (0.25f * DefArmCount()));

		int changedDamage = (int)_params[1];

		// Damage is capped at the remaining HP, so nowHP ends at 0 rather than below it.
		if(changedDamage > nowHP)
			changedDamage = nowHP;

		// 허용치 이상인 경우
		if(nowHP <= defLimit)
			changedDamage = 0;

		if(nowHP <= defLimit)
			PlaySound(SOUNDIDX.AC_WALLHIT);
		else
			PlaySound(SOUNDIDX.AC_BOSS_HIT);


		Vector3 hitPoint = (Vector3) _params[0];
		
		nowHP -= changedDamage;

		// 맞은 데미지 출력
		GameObject hitEffect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
		GlobalUtils.InstantiateCheck(hitEffect, hitPoint, Quaternion.identity);

		monsterMgr.BossDamage(changedDamage);

		Vector3 createPos = hitPoint;
		GameObject gObj = GlobalUtils.InstantiateCheck(DamageUIAni, createPos, Quaternion.identity);
		Vector3 tmpLookPos = Camera.main.transform.forward;
		tmpLookPos.y = 0;
		gObj.transform.rotation = Quaternion.LookRotation(tmpLookPos);
		gObj.GetComponent<NumAni>().ShowNumAni(changedDamage, 0.5f, Color.white);

		// On death, every pending invoke and coroutine is stopped and the battle state is cleared.
		// CheckDieEvent then ends the game just after the death clip.
		if(nowHP <= 0)
		{
			gogmon_state = GOGMON_STATE.STATE_DIE;
			CancelInvoke();
			StopAllCoroutines();

			GetComponent<Animation>().CrossFade(STATE_DEATH);

			EasyFind<MatchingTeam>.instance.SetBattleState(false);
	
			Invoke("CheckDieEvent", GetComponent<Animation>()[STATE_DEATH].length+0.1f);
		}
	}

	void SetVRCamera()
	{
		motionBlur2 = GameObject.Find("Main Camera/MCamera").GetComponent<MotionBlur>();
		motionBlur2.enabled = false;
	}

	public void SetMotionBlur(int act)
	{
		// An act of 1 turns blur on and any other value turns it off. The VR branch uses
		// motionBlur2, which is assigned only in SetVRCamera from BattleStart.
		bool bOn = (1 == act) ? true : false;

		motionBlur.enabled = bOn;
		
		if(Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR)
			motionBlur2.enabled = bOn;
	}

	void CheckDieEvent()
	{
		playerEvent.GameEnd();
	}

	public override void OnAnimationSpeed(float speed)
	{
		// Zero speed is stored as Mathf.Epsilon so the coroutine waits that divide by timeScale
		// stay finite. The clips themselves get the raw speed.
		timeScale = speed;
		if(timeScale == 0.0f)
			timeScale = Mathf.Epsilon;

		foreach (AnimationState state in GetComponent<Animation>())
		{
			state.speed = speed;
		}
	}

	bool CheckDanger(int damage)
	{
		// Returns true only when no danger gauge is shown. While it is shown, each hit takes up to
		// the remaining points, updates the fill and returns false; for example, 500 points and a
		// 200 hit leave 300 and a 0.6 fill.
		if(sprDangerCountBG.activeSelf == true)
		{
			if(isDangerWarningSuc == true)
			{
				return false;
			}

			if(sprDangerCountBG.activeSelf == false)
				return false;

			if(DangerWarningHp < damage)
				damage = DangerWarningHp;

			DangerWarningHp -= damage;
			sprDangerCount.fillAmount = (float)DangerWarningHp/(float)DangerWarningHpMax;

			// Emptying the gauge interrupts the bite or scream. The body hit clip plays,
			// CheckState is restarted after StopAllCoroutines, and NextAttack is scheduled 0.3 s
			// before the clip ends.
			if(DangerWarningHp <= 0)
			{
				sprDangerCountBG.SetActive(false);
				sprDangerCount.enabled = false;
				isDangerWarningSuc = true;

				SetMotionBlur(0);

				CancelInvoke();
				StopAllCoroutines();
				GetComponent<Animation>().CrossFade(STATE_BODYHIT);
				StartCoroutine(CheckState());
				Invoke("NextAttack", GetComponent<Animation>()[STATE_BODYHIT].length-0.3f);
			}

			// 잘 못했으므로, 다시 시도
			return false;
		}
		else
			return true;
	}


	/// <summary>
	/// Counts arms with HP above zero. The count drives both the attack choice and the head's
	/// damage threshold.
	/// </summary>
	int DefArmCount()
	{
		int defCnt = 0;
		for(int i=0; i < 4; i++)
		{
			if(armHp[i] > 0)
			{
				defCnt ++;
			}
		}

		return defCnt;
	}
	
	bool CheckHeadDef()
	{
		return true;
	}

	public override void SetPlayerCameraHitTime(bool bPlay)
	{
		// Stops any look movement in progress while a camera hit plays. CheckState also skips its
		// ticks while this flag is set.
		playerCameraHitTime = bPlay;
		if(playerCameraHitTime == true)
		{
			iTween.Stop(playerLook);
		}
	}

	public override void StopBattle()
	{
		
	}

	public override void ResumeBattle()
	{
		
	}
}
