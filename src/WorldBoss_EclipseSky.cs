/*
 * Runs a flying boss that circles one of three waypoint paths. It stops at random intervals to
 * fire ball attacks or to dive at the camera, and moves to a harder path as its HP drops.
 * FixedUpdate moves it along pathList[patternIndex] while pathMoveStop is false. The PatternAttack
 * coroutine picks an attack with a 0–99 roll, then either queues the next one through
 * CallNextAttack or changes path through CheangePath. Damage flows OnDamage → CheckDanger → Damage
 * → DamagePattern, and during a dive it drains a warning gauge instead of HP. When a partner
 * ground boss is set, path changes and death hand the fight to it through ReStartBattle.
 */
using UnityEngine;
using System;
using System.Collections;

public class WorldBoss_EclipseSky : GogMonsterAct
{
	/// <summary>
	/// Passed to SetLevel with the current mission level in Start to load this boss's stats.
	/// </summary>
	private int worldboss_SN = 28;
	/// <summary>
	/// One WayPointMove per phase, looked up in Awake from the children Pattern_0 to Pattern_2 and
	/// indexed by patternIndex.
	/// </summary>
	private WayPointMove[] pathList = new WayPointMove[3];
	/// <summary>
	/// Starts true, so the boss stays off its path until CallNextAttack or ReStartBattle clears it.
	/// </summary>
	private bool pathMoveStop = true;

	/// <summary>
	/// Speed multiplier used as a divisor for most waits and tweens. OnAnimationSpeed keeps it
	/// nonzero.
	/// </summary>
	private float timeScale = 1f;
	public int maxHP = 100;
	public float pattern2Dist = 8f;
	/// <summary>
	/// Set to 2.0f and 4.0f in Awake. CallNextAttack unboxes both as float, so they must stay boxed
	/// floats; a boxed int would throw on the cast.
	/// </summary>
	private object[] randTime_params = new object[2]; //random time for idle

	/// <summary>
	/// Indexes into audioClips, so the inspector array must follow this order.
	/// </summary>
	private enum AC_IDX { TURN, WINDLOOP, BALL, DEATH, BLEATHING, HIT }
	public AudioClip[] audioClips;

	/// <summary>
	/// Name given to the spin-up and dive tweens of the body attack.
	/// </summary>
	private string attackName = "attackName";

	/// <summary>
	/// Interval of the CheckState camera-follow loop while the boss lives; lookCheckTimeDead
	/// replaces it once Damage sees HP reach zero.
	/// </summary>
	public float lookCheckTme = 0.4f;
	public float lookCheckTimeDead = 0.1f;
	/// <summary>
	/// Picks whether speedValue_Time is passed to iTween as "speed" or as "time".
	/// </summary>
	public bool isSpeed_Time = true;
	public float speedValue_Time = 4f;
	public iTween.EaseType easeType = iTween.EaseType.easeOutExpo;

	/// <summary>
	/// While true, CheckState keeps moving playerLook to a point 2 units above the boss.
	/// </summary>
	private bool bLookatEclipse = false;
	private GameObject playerLook;
	private MotionBlur motionBlur;
	public bool bgmMute = false;

	private FriendPlay friendPlay;

	private Transform pathRoot;
	/// <summary>
	/// Set at the start of PatternAttack and cleared when an attack finishes. A second
	/// PatternAttack exits at once while it is set, and DamagePattern only records a phase change
	/// rather than switching path.
	/// </summary>
	private bool nowAttackAct = false; //prevent pattern damage because of times
	/// <summary>
	/// Target phase 0, 1 or 2, raised only by DamagePattern.
	/// </summary>
	private int patternIndex = 0; //init state
	/// <summary>
	/// Phase the running attack began in; a mismatch with patternIndex when the attack ends
	/// triggers CheangePath.
	/// </summary>
	private int nowPatternIndex = 0;
	public int PatternIdx { get { return patternIndex;} }

	//For Danger Warning
	private bool isDangerWarningSuc = false;
	/// <summary>
	/// Damage still needed to break a dive, starting at a tenth of MaxHP; DangerWarningHpMax keeps
	/// the start value for the gauge fill.
	/// </summary>
	private int DangerWarningHp;
	private int DangerWarningHpMax;
	private UISprite sprDangerCount;
	private UISprite sprDangerCountBG;
	/// <summary>
	/// Progress along the current path in [0, 1). FixedUpdate, BodyAttackComplete and NewPathStart
	/// share it, so the boss rejoins a path at the same fraction it left.
	/// </summary>
	private float percentage;

	private GameObject sparkEffect;
	private GameObject sparkEffect2;

	//For VR Mode
	public Transform headTr;

	//For Boss Recharge
	private WorldBoss_EclipseGround anotherBoss = null;
	/// <summary>
	/// When set, path changes and this boss's death pass the fight to the other boss instead of
	/// continuing alone.
	/// </summary>
	public WorldBoss_EclipseGround AnotherBoss { set { anotherBoss = value; } }
	/// <summary>
	/// Which of the three refuge routes is nearest, chosen in CheangePath.
	/// </summary>
	private int refugeindex = 0;

	/// <summary>
	/// Ball layouts handed to the Point4, Point8 and Point16 children in Start.
	/// </summary>
	public BALLSHAPE pattern1;
	public BALLSHAPE pattern2;
	public BALLSHAPE pattern3;

	/// <summary>
	/// Places the boss at StartPoint, collects the three paths, turns off motion blur and hides the
	/// attack warning sprite before Start runs.
	/// </summary>
	void Awake()
	{
		pathRoot = GameObject.Find("EclipseSky_Path").transform;

		transform.position = pathRoot.Find("StartPoint").transform.position;
		for (int i = 0; i < 3; i++)
			pathList[i] = pathRoot.Find("Pattern_" + i).GetComponent<WayPointMove>();

		motionBlur = Camera.main.GetComponent<MotionBlur>();
		motionBlur.enabled = false;

		GameObject obj = GameObject.Find("FriendInfo");
		if (obj)
		{
			friendPlay = obj.GetComponent<FriendPlay>();
			friendPlay.WorldBoss();
		}

		GameObject goDangerCount = GameObject.Find("AttackWarning");
		goDangerCount.GetComponent<UISprite>().enabled = false;

		randTime_params[0] = 2.0f;
		randTime_params[1] = 4.0f;
	}

	/// <summary>
	/// Looks up the player and managers and loads stats for the current game page. If SetLevel
	/// fails, it shows an error and returns, skipping the gauge, HP, CheckState and ball setup
	/// below.
	/// </summary>
	void Start()
	{
		isPlayerAlive = true;
		playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();
		monsterMgr = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<MonsterManager>();
		playerLook = GameObject.Find("Look");

		sparkEffect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK) as GameObject;
		sparkEffect2 = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK2) as GameObject;

		// The hit effect is parented to the player 1 unit up and kept inactive; playerEvent plays
		// it when a dive lands.
		GameObject tmp = (GameObject)GlobalUtils.CreateInst<GameObject>("Effects/effect_1/Eclipes_Attack");
		GameObject hitEffect = GlobalUtils.CreateInstObject(tmp, "attackEffect", playerEvent.transform);
		hitEffect.SetActive(false);
		hitEffect.transform.localPosition = new Vector3(0f,1f,0f);
		playerEvent.SetHitEffect(hitEffect);

		// Only the world boss and boss raid pages call SetLevel; other pages keep whatever stats
		// the base class holds.
		if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.WORLDBOSS)
		{
			MissionTableManager.Mission mission = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetCurrentMission();
			if(!SetLevel(worldboss_SN, mission.Level))
			{
				Singleton<MessageBoxUI>.Instance.ErrorMessage(-1, "Not Found Monster Data", null, string.Empty);
				Singleton<MessageBoxUI>.Instance.SetInGameMessageBox();
				return;
			}
		}
		else if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.BOSSRAID)
		{
			BossRaidMissionTableManager.BossRaidMission mission = Singleton<Tablesmanager>.Instance.m_BossRaidTableManager.selectMission;
			if(!SetLevel(worldboss_SN, mission.Level))
			{
				Singleton<MessageBoxUI>.Instance.ErrorMessage(-1, "Not Found Monster Data", null, string.Empty);
				Singleton<MessageBoxUI>.Instance.SetInGameMessageBox();
				return;
			}
		}

		sprDangerCount = GameObject.Find("DangerGauge").transform.Find("TimeBar").GetComponent<UISprite>();
		sprDangerCountBG = GameObject.Find("DangerGauge").transform.Find("0_Sprite_BG").GetComponent<UISprite>();
		sprDangerCountBG.enabled = false;
		sprDangerCount.enabled = false;

		//set MaxHP from GogMonsterAct.cs
		nowHP = m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP;

		// The boss ignores damage until CallNextAttack or ReStartBattle clears this.
		isUntoucherble = true;
		StartCoroutine(CheckState(lookCheckTme));

		// Maps "Stand" to the flying idle clip, which OnPlayerDie requests through
		// GetRandomAnim("Stand").
		animCollection.Add("Stand", "Fly_Idle");

		// The child names match ballcnt in PatternAttack, which finds them as "Point" + ballcnt.
		transform.Find("Point4").GetComponent<EclipseBallPattern>().Init(pattern1);
		transform.Find("Point8").GetComponent<EclipseBallPattern>().Init(pattern2);
		transform.Find("Point16").GetComponent<EclipseBallPattern>().Init(pattern3);
	}

	/// <summary>
	/// Advances by fixedDeltaTime × turnSpeed × 0.1 × timeScale per step, wrapped to [0, 1). With
	/// fixedDeltaTime 0.02 and turnSpeed 1, that is 0.002 per step, so one lap takes 10 s at full
	/// speed. The boss faces a point 0.05 further along the path.
	/// </summary>
	void FixedUpdate()
	{
		if (pathMoveStop)
			return;

		if (gogmon_state == GOGMON_STATE.STATE_DIE)
			return;

		percentage += Time.fixedDeltaTime * pathList[patternIndex].turnSpeed * 0.1f * timeScale;
		percentage %= 1;
		iTween.PutOnPath(gameObject, pathList[patternIndex].wayPoints, percentage);
		transform.LookAt(iTween.PointOnPath(pathList[patternIndex].wayPoints, percentage + 0.05f));
	}

	/// <summary>
	/// Repeats until the state becomes STATE_DIE, which DieAnimation sets. Steps are skipped while
	/// the camera hit effect runs, because SetPlayerCameraHitTime stops playerLook's tween then.
	/// </summary>
	IEnumerator CheckState(float t)
	{
		while (gogmon_state != GOGMON_STATE.STATE_DIE)
		{
			yield return new WaitForSeconds(t);
			if (playerCameraHitTime) continue;
			if (bLookatEclipse)
			{
				Vector3 pos = transform.position;
				pos.y += 2f;
				string timeStr = isSpeed_Time == true ? "speed": "time";
				iTween.MoveTo(playerLook, iTween.Hash("position", pos, timeStr, speedValue_Time, "easetype", easeType));
			}
		}
	}

	/// <summary>
	/// Swaps the background music, registers this object as the world boss and starts the intro.
	/// </summary>
	public override void BattleStart()
	{
		EasyFind<SoundManager>.instance.OffBGM();
		if (!bgmMute)
			EasyFind<SoundManager>.instance.PlaySfxForLoop(true, SOUNDIDX.AC_BGM_PVP);

		monsterMgr.SetWorldBoss(gameObject);

		StartCoroutine(BossIntro());
	}

	/// <summary>
	/// Pans the player's view up to the boss, zooms the FOV from 60 to 20 through CameraFovUpdate,
	/// then spins the boss to the first waypoint of its path. With a partner, it passes the start
	/// to the partner; otherwise it begins attacking. pathMoveStop and isUntoucherble stay as Start
	/// left them until an attack ends in CallNextAttack.
	/// </summary>
	IEnumerator BossIntro()
	{
		if (friendPlay) friendPlay.SetAIPlay = false;

		GetComponent<Animation>().Play("Fly_Idle");

		AudioClipBleathing();

		Vector3 head = transform.position;
		head.y++;

		playerLook.GetComponent<Look>().SetEventPlay(true);
		Vector3 lpos = head;
		// Snaps playerLook under the head at its own height first, so the following tween pans the
		// view straight up.
		lpos.y = playerLook.transform.position.y;
		playerLook.transform.position = lpos;
		iTween.MoveTo(playerLook, head, 1f);

		yield return new WaitForSeconds(1f);
		iTween.ValueTo(gameObject, iTween.Hash("from", 60f, "to", 20f, "time", 0.5f, "onupdate", "CameraFovUpdate"));

		yield return new WaitForSeconds(1f);
		transform.Find("Eclips_Thunder").gameObject.SetActive(true);
		EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.TURN], true, audioClips[(int)AC_IDX.TURN].name);
		GetComponent<Animation>().CrossFade("Fly_Turn");
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "TurnSpeed"));
		Vector3 to = pathList[patternIndex].wayPoints[0].position;
		Vector3 target = to;
		target.y++;
		iTween.MoveTo(gameObject, iTween.Hash("position", to, "time", 1f));
		iTween.MoveTo(playerLook, iTween.Hash("position", target, "time", 1f));

		yield return new WaitForSeconds(1.2f);
		transform.Find("Eclips_Thunder").gameObject.SetActive(false);
		EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);

		yield return new WaitForSeconds(0.5f);
		GetComponent<Animation>().CrossFade("Fly_Idle");
		AudioClipBleathing();

		if(anotherBoss != null)
		{
			yield return new WaitForSeconds(2.5f);
			bLookatEclipse = false;
			anotherBoss.BattleStart();
		}
		else
		{
			// Started by name so StopCoroutine("PatternAttack") in CheckDanger can stop it.
			StartCoroutine("PatternAttack", UnityEngine.Random.Range(2f, 4f));
			EasyFind<MatchingTeam>.instance.SetBattleState(true);
			bLookatEclipse = true;
		}
	}

	/// <summary>
	/// Called by the partner boss to hand the fight back. It resumes path flight with a faster look
	/// follow (8), which PatternAttack resets to 4, and unpauses AutoPlay and friend AI.
	/// </summary>
	public void ReStartBattle()
	{
		speedValue_Time = 8f;
		bLookatEclipse = true;
		GetComponent<Animation>().CrossFade("Fly_Run");
		pathMoveStop = false;
		isUntoucherble = false;

		GameObject autoP = GameObject.Find("AutoPlay");
		if (autoP)
			autoP.GetComponent<AutoPlay>().SetActivePause(false);

		if (friendPlay) friendPlay.SetAIPlay = true;

		StartCoroutine("PatternAttack", UnityEngine.Random.Range(2f, 4f));
		EasyFind<MatchingTeam>.instance.SetBattleState(true);
	}

	private void AudioClipBleathing() {
		EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.BLEATHING], false, audioClips[(int)AC_IDX.BLEATHING].name);
	}

	/// <summary>
	/// iTween onupdate callback; in VR mode the MCamera child is zoomed too.
	/// </summary>
	void CameraFovUpdate(float value)
	{
		Camera.main.fieldOfView = value;
		if (Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR)
		{
			Transform vrCamTr = Camera.main.transform.Find("MCamera");
			vrCamTr.GetComponent<Camera>().fieldOfView = value;
		}
	}

	//Wait pattern attack and check new pattern by hp
	IEnumerator PatternAttack(float t)
	{
		if (nowAttackAct) yield break;
		nowAttackAct = true;
		nowPatternIndex = patternIndex;

		yield return StartCoroutine("WaitForStiffness");
		// Scaled by timeScale, so slow motion lengthens the wait: t = 3 at 0.5 waits 6 s.
		yield return new WaitForSeconds(t / timeScale);

		speedValue_Time = 4f;

		int attBall1 = 0;
		int attBall2 = 0;
		int attBody = 0;
		int attTail = 0;
		string ballStr = string.Empty;
		int ballcnt = 0;
		switch (nowPatternIndex)
		{
		case 0:
			attBall1 = 49;
			attBall2 = 99;
			ballcnt = 4;
			break;
		case 1:
			attBall1 = 24;
			attBall2 = 49;
			attBody = 99;
			ballcnt = 8;
			break;
		case 2:
			attBall1 = 24;
			attBall2 = 49;
			attBody = 99;
			ballcnt = 16;
			break;
		}
		int rVal = UnityEngine.Random.Range(0,100);

		if (attBall1 >= rVal)
		{
			yield return StartCoroutine("WaitForStiffness");
			pathMoveStop = true;
			iTween.LookTo(gameObject, playerEvent.transform.position, 1f / timeScale);
			
			GetComponent<Animation>().CrossFade("Fly_Idle");
			AudioClipBleathing();

			yield return new WaitForSeconds(2f / timeScale);
			
			GetComponent<Animation>().CrossFade("Fly_Attack");
			GetComponent<Animation>().CrossFadeQueued("Fly_Idle");
			
			yield return StartCoroutine("WaitForStiffness");
			yield return new WaitForSeconds(1f / timeScale);
			
			// Picks Point4, Point8 or Point16 to match the phase and fires it with Damage1.
			transform.Find("Point" + ballcnt).GetComponent<EclipseBallPattern>().Attack(m_GogMonsterInfo.m_GogLevelUpdateData.Damage1, string.Empty);

			yield return StartCoroutine("WaitForStiffness");
			// Waits the Fly_Attack clip length plus 1 s before freeing the attack slot.
			yield return new WaitForSeconds(GetComponent<Animation>()["Fly_Attack"].length / timeScale + 1f);
			
			yield return StartCoroutine("WaitForStiffness");
			nowAttackAct = false;

			// If the phase rose during the attack, the boss changes path instead of queuing
			// another attack.
			if (nowPatternIndex == patternIndex)
				CallNextAttack(randTime_params);
			else
				CheangePath(nowPatternIndex, patternIndex);
		}
		else if (attBall2 >= rVal)
		{
			yield return StartCoroutine("WaitForStiffness");
			pathMoveStop = true;
			iTween.LookTo(gameObject, playerEvent.transform.position, 1f / timeScale);
			
			GetComponent<Animation>().CrossFade("Fly_Idle");
			AudioClipBleathing();

			yield return new WaitForSeconds(2f / timeScale);

			GetComponent<Animation>().CrossFade("Fly_Turn");
			transform.Find("Eclips_Thunder").gameObject.SetActive(true);
			EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.TURN], true, audioClips[(int)AC_IDX.TURN].name);

			yield return StartCoroutine("WaitForStiffness");
			yield return new WaitForSeconds(0.5f / timeScale);

			// Range with int arguments excludes the maximum, so ballcnt 4 gives 4–5 shots, 8 gives
			// 8–11 and 16 gives 16–23. Every shot goes through Point16 at an index from
			// GetRandIdx.
			int rVal2 = UnityEngine.Random.Range(ballcnt, (int)(ballcnt*1.5f));
			int[] rIdx = GlobalUtils.GetRandIdx(rVal2, 16);
			for (int i = 0; i < rVal2; ++i)
			{
				yield return StartCoroutine("WaitForStiffness");
				transform.Find("Point16").GetComponent<EclipseBallPattern>().RandAttack(rIdx[i], m_GogMonsterInfo.m_GogLevelUpdateData.Damage1);
				yield return new WaitForSeconds(0.5f / timeScale);
			}

			transform.Find("Eclips_Thunder").gameObject.SetActive(false);
			EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);

			yield return StartCoroutine("WaitForStiffness");
			nowAttackAct = false;

			if (nowPatternIndex == patternIndex)
				CallNextAttack(randTime_params);
			else
				CheangePath(nowPatternIndex, patternIndex);
		}
		else if (attBody >= rVal)
		{
			yield return StartCoroutine("WaitForStiffness");

			//Set Danger Warning
			sprDangerCountBG.enabled = true;
			// Shows the gauge; while it is visible, CheckDanger sends hits to DangerWarningHp
			// instead of HP. MaxHP / 10 is integer division, so 5000 gives 500.
			sprDangerCount.enabled = true;
			sprDangerCount.fillAmount = 1f;
			DangerWarningHp = m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP / 10;
			DangerWarningHpMax = DangerWarningHp;
			isDangerWarningSuc = false;

			GetComponent<Animation>().CrossFade("Fly_Turn");
			transform.Find("Eclips_Turn").gameObject.SetActive(true);
			transform.Find("Eclips_Thunder").gameObject.SetActive(true);
			EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.WINDLOOP], true, audioClips[(int)AC_IDX.WINDLOOP].name);
			EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.TURN], true, audioClips[(int)AC_IDX.TURN].name);

			// Ramps the Fly_Turn speed from 0.5 to 3 over the 4 s spin-up, which is the time
			// players have to empty the gauge.
			iTween.ValueTo(gameObject, iTween.Hash("name", attackName, "from", 0.5f, "to", 3f, "time", 4f / timeScale, "onupdate", "TurnSpeed"));
			yield return new WaitForSeconds(4f / timeScale);
			
			pathMoveStop = true;
			// Takes the direction from camera to boss before resetting rotation. The dive target
			// is 1 unit from the camera toward the boss and 1 unit lower, reached over 2 s after a
			// 1 s delay.
			Vector3 dir = (transform.position - Camera.main.transform.position).normalized;
			transform.localRotation = Quaternion.identity;
			yield return StartCoroutine("WaitForStiffness");
			Vector3 to = Camera.main.transform.position + dir;
			to.y--;
			iTween.MoveTo(gameObject, iTween.Hash("name", attackName, "position", to, "delay", 1f, "time", 2f / timeScale, "easetype", iTween.EaseType.linear));
			// BodyAttackComplete also serves the early end from CheckDanger. nowAttackAct is
			// cleared later by PathMoveResume.
			StartCoroutine("BodyAttackComplete");
		}
		else if (attTail >= rVal)
		{
			nowAttackAct = false;
			StartCoroutine("PatternAttack", UnityEngine.Random.Range(2f, 4f));
		}
		else
		{
			Debug.LogError("Wrong Value");
		}
	}

	/// <summary>
	/// Makes the boss hittable, resumes path flight and schedules the next attack after a random
	/// wait. NewPathStart also calls this as an iTween oncomplete with {0f, 0.1f}, which makes the
	/// next attack almost immediate.
	/// </summary>
	void CallNextAttack(object[] _params)
	{
		isUntoucherble = false;
		GetComponent<Animation>().CrossFade("Fly_Run");
		pathMoveStop = false;
		StartCoroutine("PatternAttack", UnityEngine.Random.Range((float)_params[0], (float)_params[1]));
	}

	/// <summary>
	/// If the gauge was not emptied, the player takes Damage2 once and the flag is set so the hit
	/// cannot repeat. The boss then flies back to the saved fraction of the path the attack began
	/// on, in dist × 0.1 s (30 units takes 3 s), before resuming.
	/// </summary>
	IEnumerator BodyAttackComplete()
	{
		sprDangerCountBG.enabled = false;
		sprDangerCount.enabled = false;

		transform.Find("Eclips_Turn").gameObject.SetActive(false);
		transform.Find("Eclips_Thunder").gameObject.SetActive(false);
		EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.WINDLOOP]);
		EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);

		if (isDangerWarningSuc == false)
		{
			//HIT
			playerEvent.AttackHit("ShotCrash", m_GogMonsterInfo.m_GogLevelUpdateData.Damage2, transform);
			isDangerWarningSuc = true;
			playerEvent.PlayHitEffect();
		}

		GetComponent<Animation>().CrossFade("Fly_Run");

		yield return StartCoroutine("WaitForStiffness");

		// Uses nowPatternIndex, so the return point is on the old path; PathMoveResume then moves
		// to a new one if the phase rose.
		Vector3 pos = iTween.PointOnPath(pathList[nowPatternIndex].wayPoints, percentage);
		float dist = Vector3.Distance(pos, transform.position);
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", dist*0.1f / timeScale, "easetype", iTween.EaseType.easeOutSine));
		iTween.LookTo(gameObject, playerEvent.transform.position, 0.2f / timeScale);
		yield return new WaitForSeconds(dist*0.1f/timeScale + 0.1f); //time to finish move
		PathMoveResume();
	}

	/// <summary>
	/// Frees the attack slot, then either changes path or queues the next attack.
	/// </summary>
	void PathMoveResume()
	{
		nowAttackAct = false;

		if(nowPatternIndex != patternIndex)
			CheangePath(nowPatternIndex, patternIndex);
		else
			CallNextAttack(randTime_params);
	}

	/// <summary>
	/// iTween onupdate callback; multiplying by timeScale keeps slow motion applied to the spin.
	/// </summary>
	void TurnSpeed(float spd)
	{
		GetComponent<Animation>()["Fly_Turn"].speed = spd * timeScale;
	}

	public override void Defence(bool bSuc)
	{

	}

	/// <summary>
	/// _params[0] is the hit point as a Vector3 and _params[1] the damage as an int. Hits are
	/// ignored while untouchable or ice-frozen, and during a dive they only drain the gauge.
	/// </summary>
	public override void OnDamage(object[] _params)
	{
		if (isUntoucherble || iceUnbeatable) return;
		int type = (int)_params[1];
		if (CheckDanger(type) == false) return;
		
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_WALLHIT, false);
		GlobalUtils.InstantiateCheck(sparkEffect, (Vector3)_params[0], Quaternion.identity);
		GlobalUtils.InstantiateCheck(sparkEffect2, (Vector3)_params[0], Quaternion.identity);


		monsterMgr.BossDamage(type);
		Damage(type, true);
	}

	/// <summary>
	/// The gauge background's visibility also serves as the "dive warning active" flag.
	/// </summary>
	public bool NowDangerWarning()
	{
		return sprDangerCountBG.enabled;
	}

	/// <summary>
	/// Returns true when no warning is shown, so the hit reaches HP. Otherwise it drains the gauge
	/// and returns false: 120 damage on 500 leaves 380 and a fill of 0.76. Emptying it stops
	/// PatternAttack and the dive effects, pauses this object's tweens and starts
	/// BodyAttackComplete with isDangerWarningSuc already true, so the player is not hit.
	/// </summary>
	bool CheckDanger(int damage)
	{
		if (sprDangerCountBG.enabled)
		{
			if (isDangerWarningSuc == true)
				return false;
			
			if (sprDangerCountBG.enabled == false) return false;
			DangerWarningHp -= damage;
			sprDangerCount.fillAmount = (float)DangerWarningHp/DangerWarningHpMax;
			
			if (DangerWarningHp <= 0)
			{
				sprDangerCountBG.enabled = false;
				sprDangerCount.enabled = false;
				isDangerWarningSuc = true;

				StopCoroutine("PatternAttack");
				
				transform.Find("Eclips_Thunder").gameObject.SetActive(false);
				transform.Find("Eclips_Turn").gameObject.SetActive(false);
				EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.WINDLOOP]);
				EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);
				iTween.Pause(gameObject);
				GetComponent<Animation>().CrossFade("Hit");
				GetComponent<Animation>().CrossFadeQueued("Idle");
				StartCoroutine("BodyAttackComplete");

				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.BALL], false, audioClips[(int)AC_IDX.BALL].name);
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Clamps HP at zero on death. StopAllCoroutines ends every running attack, and CheckState is
	/// restarted afterward at the faster dead interval so the view follows the falling body.
	/// pattern false skips the hit sound and the phase check.
	/// </summary>
	public void Damage(int damage, bool pattern = true)
	{
		nowHP -= damage;
		if (nowHP <= 0)
		{
			nowHP = 0;
			StopAllCoroutines();
			StartCoroutine(CheckState(lookCheckTimeDead));
			iTween.Stop(gameObject);

			OnAnimationSpeed(1f);

			sprDangerCountBG.enabled = false;
			sprDangerCount.enabled = false;
			isDangerWarningSuc = true;

			pathMoveStop = true;
			transform.Find("Eclips_Thunder").gameObject.SetActive(false);
			transform.Find("Eclips_Turn").gameObject.SetActive(false);
			EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.WINDLOOP]);
			EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);
			StartCoroutine(DieAnimation(1f));
		}
		else if(pattern)
		{
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_ECLIPSE_HIT, false);
			DamagePattern();
		}
	}

	/// <summary>
	/// Moves from phase 0 to 1 at 75% of MaxHP and from 1 to 2 at 33%, one step per hit. With MaxHP
	/// 1000, a hit from 800 to 300 only reaches phase 1; the next hit reaches phase 2. During an
	/// attack only the indices change, and the attack's end performs the switch.
	/// </summary>
	void DamagePattern()
	{
		if (patternIndex == 1 && nowHP <= m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP * 0.33f)
		{
			if (nowAttackAct)
			{
				nowPatternIndex = patternIndex;
				patternIndex = 2;
			}
			else
				CheangePath(patternIndex, 2);
		}
		else if (patternIndex == 0 && nowHP <= m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP * 0.75f)
		{
			if (nowAttackAct)
			{
				nowPatternIndex = patternIndex;
				patternIndex = 1;
			}
			else
				CheangePath(patternIndex, 1);
		}
	}

	/// <summary>
	/// Puts a pooled spark at the collider's center offset added to the world position, facing the
	/// origin and released after 1 s, then handles the hit like any other.
	/// </summary>
	public void OnSkillDamage(object[] _params)
	{
		GameObject effectObj = monsterMgr.GetComponent<GameObjectListPool>().GetInstantiate("Lightning Spark");
		if (effectObj)
		{
			effectObj.transform.position = GetComponent<SphereCollider>().center + transform.position;
			effectObj.transform.LookAt(Vector3.zero);
			StartCoroutine(monsterMgr.GetComponent<GameObjectListPool>().WaitActive(effectObj, 1f, false));
		}
		OnDamage(_params);
	}

	/// <summary>
	/// Animation states get the raw speed, but timeScale swaps 0 for Epsilon so later divisions
	/// give huge waits instead of dividing by zero, and WaitForStiffness holds.
	/// </summary>
	public override void OnAnimationSpeed(float speed)
	{
		timeScale = speed;
		if (timeScale == 0) timeScale = Mathf.Epsilon; //prevent 0 divide
		foreach (AnimationState state in GetComponent<Animation>())
			state.speed = speed;
	}

	/// <summary>
	/// Prefers the VR head transform and otherwise targets the "Mask" child.
	/// </summary>
	public override Transform GetAttackTargetTr()
	{
		if (headTr)
			return headTr;
		return transform.Find("Mask");
	}

	/// <summary>
	/// Sets the new phase first. Alone, the boss moves straight to the new path. With a partner, it
	/// picks the nearest of RefugePoint11, RefugePoint21 and RefugePoint31 and retreats along that
	/// route.
	/// </summary>
	void CheangePath(int nowPath, int nextPath)
	{
		patternIndex = nextPath;

		//다른 보스가 없다면 다른 페이즈로 넘어가기
		if (anotherBoss == null)
		{
			NewPathStart();
			return;
		}

		//다른 보스가 있다면 해당 보스 페이즈로 넘어가기
		float dist = 10000f;
		refugeindex = 0;
		for (int i = 0;  i < 3; ++i)
		{
			string str = string.Format("RefugePoint{0}{1}", i + 1, 1);
			float getDist = Vector3.Distance(transform.position, pathRoot.Find(str).transform.position);
			if (getDist < dist)
			{
				dist = getDist;
				refugeindex = i;
			}
		}
		StartCoroutine(MoveToRefuge(refugeindex));
	}

	/// <summary>
	/// Flies for 2 s to the same fraction on the new path while untouchable, then calls
	/// CallNextAttack.
	/// </summary>
	void NewPathStart()
	{
		isUntoucherble = true;
		
		Vector3 to = iTween.PointOnPath(pathList[patternIndex].wayPoints, percentage);
		object[] temp2 = {0f, 0.1f};

		GetComponent<Animation>().CrossFade("Fly_Turn");
		iTween.MoveTo(gameObject, iTween.Hash("position", to, "time", 2f / timeScale, "oncomplete", "CallNextAttack", "oncompleteparams", temp2));
		iTween.MoveTo(playerLook, to, 0.5f / timeScale);
	}

	/// <summary>
	/// Pauses AutoPlay and friend AI. If this boss's phase does not exceed the partner's, or the
	/// partner has 0 HP, it stays and changes path. Otherwise it flies to RefugePoint{idx+1}1, then
	/// {idx+1}2, 2 s each, and hands the fight to the partner.
	/// </summary>
	IEnumerator MoveToRefuge(int idx)
	{
		isUntoucherble = true;
		yield return StartCoroutine("WaitForStiffness");

		GameObject autoP = GameObject.Find("AutoPlay");
		if (autoP)
			autoP.GetComponent<AutoPlay>().SetActivePause(true);

		if (friendPlay) friendPlay.SetAIPlay = false;

		if(patternIndex <= anotherBoss.PatternIdx || anotherBoss.nowHP == 0)
		{
			yield return StartCoroutine("WaitForStiffness");

			NewPathStart();

			yield break;
		}
		yield return StartCoroutine("WaitForStiffness");
			
		string startStr = string.Format("RefugePoint{0}{1}", idx+1, 1);
		Transform target1 = pathRoot.Find(startStr).transform;
		transform.LookAt(target1);
		GetComponent<Animation>().CrossFade("Fly_Run");
		iTween.MoveTo(gameObject, iTween.Hash("position", target1.position, "time", 2f / timeScale, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(2f / timeScale);

		yield return StartCoroutine("WaitForStiffness");

		string endStr = string.Format("RefugePoint{0}{1}", idx+1, 2);
		Transform target2 = pathRoot.Find(endStr).transform;
		iTween.MoveTo(gameObject, iTween.Hash("position", target2.position, "time", 2f / timeScale, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(2f / timeScale);
		bLookatEclipse = false;
		anotherBoss.ReStartBattle();
	}

	/// <summary>
	/// Levels the boss's facing, then drops it to ground height below the player. The height comes
	/// from a 100-unit downward ray ignoring the NoShot layer, and is 0 unless the ray hits a
	/// collider tagged "Map". After 1 s the state becomes STATE_DIE, which ends CheckState, and 2 s
	/// later the body sinks 3 units.
	/// </summary>
	IEnumerator DieAnimation(float t)
	{
		OnAnimationSpeed(1f);
		isUntoucherble = true;
		
		Vector3 frontPos = transform.forward;
		frontPos.y = 0f;
		transform.LookAt(transform.position + frontPos);
		yield return new WaitForSeconds(t);
		
		GetComponent<Animation>().CrossFade("Fly_death02");
		
		//Make drop
		float dropY = 0f;
		// Masks out only the NoShot layer.
		int IgnoreMask = ~(1 << LayerMask.NameToLayer("NoShot"));
		RaycastHit hit;
		if (Physics.Raycast(playerEvent.transform.position, playerEvent.transform.up * -1, out hit, 100, IgnoreMask))
		{
			if (hit.collider.tag == "Map")
			{
				dropY = hit.point.y;
			}
		}
		Vector3 diePos = transform.position; diePos.y = dropY;
		iTween.MoveTo(gameObject, iTween.Hash("position", diePos, "time", 1f, "easetype", iTween.EaseType.easeOutSine));
		
		EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.DEATH], false, audioClips[(int)AC_IDX.DEATH].name);
		yield return new WaitForSeconds(1f);
		
		GetComponent<Animation>().CrossFade("Fly_death01");
		gogmon_state = GOGMON_STATE.STATE_DIE;

		yield return new WaitForSeconds(2f);
		
		diePos.y = dropY - 3f;
		iTween.MoveTo(gameObject, iTween.Hash("position", diePos, "time", 1f / timeScale, "easetype", iTween.EaseType.easeOutSine));
		
		// The game ends only when no partner remains alive; otherwise the partner resumes.
		if (anotherBoss == null || anotherBoss.nowHP == 0)
		{
			EasyFind<MatchingTeam>.instance.SetBattleState(false);
			playerEvent.GameEnd();
		}
		else
		{
			anotherBoss.ReStartBattle();
		}
	}

	/// <summary>
	/// Stops the attack effects and path flight. A living boss also drops all coroutines and idles
	/// in a "Stand" clip.
	/// </summary>
	public override void OnPlayerDie()
	{
		transform.Find("Eclips_Thunder").gameObject.SetActive(false);
		transform.Find("Eclips_Turn").gameObject.SetActive(false);
		EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.WINDLOOP]);
		EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);

		pathMoveStop = true;
		isPlayerAlive = false;
		if (nowHP > 0)
		{
			StopAllCoroutines();
			gogmon_state = GOGMON_STATE.STATE_NONE;
			
			string attStr = GetRandomAnim("Stand");
			GetComponent<Animation>().CrossFade(attStr);
		}
	}

	/// <summary>
	/// While true, CheckState skips its look updates, and the current look tween is stopped.
	/// </summary>
	public override void SetPlayerCameraHitTime(bool bPlay)
	{
		playerCameraHitTime = bPlay;
		if (playerCameraHitTime)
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

	/// <summary>
	/// Holds a coroutine while timeScale is at or below about 0.01, so OnAnimationSpeed(0) or 0.005
	/// freezes every attack step that yields on it.
	/// </summary>
	IEnumerator WaitForStiffness()
	{
		yield return new WaitWhile (() => timeScale <= 0.01 + Mathf.Epsilon);
	}
}
