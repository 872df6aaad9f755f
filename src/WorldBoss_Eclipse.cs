/*
 * Drives a flying world boss through a scripted intro, a three-phase attack loop and a death
 * sequence, using iTween for movement and camera effects and Unity coroutines for timing.
 * FixedUpdate moves the boss around one of three waypoint loops while PatternAttack picks an
 * attack by weighted roll, stops the loop, runs the attack and then hands control back through
 * CallNextAttack, BodyAttackComplete or CheangePath. Damage lowers HP and DamagePattern moves the
 * boss to a harder loop at 75% and 33% of max HP; while the danger gauge is shown, hits drain the
 * gauge instead of HP. Every wait is divided by timeScale and guarded by WaitForStiffness, so
 * slowing or freezing animation speed stretches or pauses the whole script.
 */
using UnityEngine;
using System.Collections;

public class WorldBoss_Eclipse : GogMonsterAct
{
	/// <summary>
	/// Indexes into audioClips, so the inspector array must list its clips in this order.
	/// </summary>
	private enum AC_IDX
	{
		TURN,
		WINDLOOP,
		BALL,
		DEATH,
		BLEATHING,
		HIT,
	}

	/// <summary>
	/// Set once the intro finishes; from then on CheckState keeps pulling the player's Look target
	/// toward the boss.
	/// </summary>
	private bool bLookatEclipse = false;

	/// <summary>
	/// Monster serial number passed to SetLevel together with the mission level to load this boss's
	/// stats.
	/// </summary>
	private int worldboss_SN = 23;
	
	private GameObject playerLook;
	private MotionBlur motionBlur;
	private FriendPlay friendPlay;
	private Transform pathRoot;
	/// <summary>
	/// One WayPointMove per phase, filled from children Pattern_0..Pattern_2 in Awake; patternIndex
	/// selects the entry.
	/// </summary>
	private WayPointMove[] pathList = new WayPointMove[3];

	public int maxHP = 1000000;
	
	/// <summary>
	/// True while a PatternAttack run is in progress; it blocks a second run and makes CheangePath
	/// only record the new phase instead of moving.
	/// </summary>
	private bool nowAttackAct = false;
	/// <summary>
	/// When true, FixedUpdate leaves the boss where it is so iTween or an attack can position it.
	/// </summary>
	private bool pathMoveStop = true;
	/// <summary>
	/// patternIndex is the phase the boss should be in (changed by DamagePattern); nowPatternIndex
	/// is the phase captured when the current attack began, so a phase change mid-attack is applied
	/// only after the attack ends.
	/// </summary>
	private int patternIndex = 0;
	private int nowPatternIndex = 0;
	public float pattern2Dist = 8.0f;
	/// <summary>
	/// True means the current danger gauge is settled (broken by the player or not needed), so
	/// BodyAttackComplete deals no hit.
	/// </summary>
	private bool isDangerWarningSuc = false;
	/// <summary>
	/// Remaining and starting gauge HP for the danger gauge; their ratio drives the bar fill in
	/// CheckState.
	/// </summary>
	private int DangerWarningHp = 0;
	private int DangerWarningHpMax = 0;
	private UISprite sprDangerCount;
	private GameObject sprDangerCountBG;
	/// <summary>
	/// Normalized position (0..1) along the current waypoint loop; it is kept across phase changes
	/// so the boss rejoins the next loop at the same fraction.
	/// </summary>
	private float percentage = 0.0f;
	
	public AudioClip[] audioClips;

	public bool bgmMute = false;
	private GameObject sparkEffect = null;
	private GameObject sparkEffect2 = null;

	public Transform headTr;

	/// <summary>
	/// Copy of the current animation speed used to scale every wait and tween; OnAnimationSpeed
	/// never lets it reach zero.
	/// </summary>
	private float timeScale = 1.0f;

	/// <summary>
	/// Boxed min and max delay in seconds for the next attack; CallNextAttack casts both back to
	/// float, so they must stay boxed floats.
	/// </summary>
	private object[] randTime_params = new object[2];
	/// <summary>
	/// Name given to the attack tweens in the body and tail attacks.
	/// </summary>
	private string attackName = "attackName";

	/// <summary>
	/// Seconds between CheckState updates while alive and after death.
	/// </summary>
	public float lookCheckTme = 0.4f;
	public float lookCheckTimeDead = 0.1f;

	/// <summary>
	/// Chooses whether speedValue_Time is passed to iTween as a speed or as a duration when moving
	/// the Look target.
	/// </summary>
	public bool isSpeed_Time = true;
	public float speedValue_Time = 6.0f;
	public iTween.EaseType easeType = iTween.EaseType.easeOutExpo;

	private void Awake()
	{
		// Scene object names are required here; if Eclipse_Path or any Pattern_N child is missing,
		// Find returns null and the GetComponent chain throws.
		pathRoot = GameObject.Find("Eclipse_Path").transform;
		transform.position = pathRoot.Find("StartPoint").transform.position;
		for (int i = 0; i < 3; ++i)
		{
			pathList[i] = pathRoot.Find("Pattern_" + i).GetComponent<WayPointMove>();
		}

		motionBlur = Camera.main.GetComponent<MotionBlur>();
		motionBlur.enabled = false;

		GameObject friendObj = GameObject.Find("FriendInfo");
		if (friendObj)
		{
			friendPlay = friendObj.GetComponent<FriendPlay>();
			friendPlay.WorldBoss();
		}
		UISprite attackWarning = GameObject.Find("AttackWarning").GetComponent<UISprite>();
		attackWarning.enabled = false;

		// Default gap of 2 to 4 seconds between attacks, read by CallNextAttack.
		randTime_params[0] = 2.0f;
		randTime_params[1] = 4.0f;
	}
	
	void Start()
	{
		// Caches the player, the manager and the Look target that every later camera move drives.
		isPlayerAlive = true;
		playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();
		monsterMgr = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<MonsterManager>();
		playerLook = GameObject.Find ("Look");

		sparkEffect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK);
		sparkEffect2 = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK2);

		// Builds the boss's hit effect as a hidden child one unit above the player and gives it to
		// PlayerEvent, which plays it when the boss lands a body or tail hit.
		GameObject load = (GameObject)GlobalUtils.CreateInst<GameObject>("Effects/effect_1/Eclipes_Attack");
		GameObject attackEffect = GlobalUtils.CreateInstObject(load, "attackEffect", playerEvent.transform);
		attackEffect.SetActive(false);
		attackEffect.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		playerEvent.SetHitEffect(attackEffect);

		// Stats come from a different table depending on whether this is a world boss or a boss
		// raid; on lookup failure an error box is shown and the rest of Start is skipped, so the
		// gauge references, nowHP and the look coroutine are left unset.
		if(StaticObject.Instance.gamePage == StaticObject.GAME_PAGE.WORLDBOSS)
		{
			MissionTableManager.Mission mission = Tablesmanager.Instance.m_MissionTableManager.GetCurrentMission();

			if(!SetLevel(worldboss_SN, mission.Level))
			{  
				MessageBoxUI.Instance.ErrorMessage(-1, "Not Found Monster Data", null, string.Empty);
				MessageBoxUI.Instance.SetInGameMessageBox();
				return;
			}
		}
		else if(StaticObject.Instance.gamePage == StaticObject.GAME_PAGE.BOSSRAID)
		{
			BossRaidMissionTableManager.BossRaidMission mission = Tablesmanager.Instance.m_BossRaidTableManager.selectMission;
			if(!SetLevel(worldboss_SN, mission.Level))
			{
				MessageBoxUI.Instance.ErrorMessage(-1, "Not Found Monster Data", null, string.Empty);
				MessageBoxUI.Instance.SetInGameMessageBox();
				return;
			}
		}

		sprDangerCount = GameObject.Find("DangerGauge").transform.Find("TimeBar").GetComponent<UISprite>();
		sprDangerCountBG = GameObject.Find("DangerGauge").transform.Find("0_Sprite_BG").gameObject;
		sprDangerCountBG.SetActive(false);
		sprDangerCount.enabled = false;

		// Starts at full HP and ignores damage until BossIntro finishes.
		nowHP = m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP;
		isUntoucherble = true;
		
		StartCoroutine(CheckState(lookCheckTme));

		// Lets GetRandomAnim("Stand") resolve to Fly_Idle when the player dies.
		animCollection.Add("Stand", "Fly_Idle");

		// Each ball emitter is named after the ball count of a phase (4, 8, 16), which
		// PatternAttack rebuilds as "Point" + ballcnt.
		Transform attTr1 = transform.Find("Point4");
		attTr1.GetComponent<EclipseBallPattern>().Init(BALLSHAPE.PURPLEBALL);

		Transform attTr2 = transform.Find("Point8");
		attTr2.GetComponent<EclipseBallPattern>().Init(BALLSHAPE.PURPLEBALL);

		Transform attTr3 = transform.Find("Point16");
		attTr3.GetComponent<EclipseBallPattern>().Init(BALLSHAPE.PURPLEBALL);
	}
	
	void FixedUpdate()
	{
		if (pathMoveStop) return;
		if (gogmon_state == GOGMON_STATE.STATE_DIE) return;

		// Advances along the loop at a rate set by the path's turnSpeed; for example turnSpeed 2,
		// fixedDeltaTime 0.02 and timeScale 1 add 0.004 per step, so one lap takes 250 steps or 5
		// seconds. The modulo wraps the value back to the loop start.
		percentage += Time.fixedDeltaTime * pathList[patternIndex].turnSpeed * 0.1f * timeScale;
		percentage %= 1.0f;

		iTween.PutOnPath(gameObject, pathList[patternIndex].wayPoints, percentage);
		// Faces a point slightly ahead on the path so the boss looks along its direction of
		// travel.
		transform.LookAt(iTween.PointOnPath(pathList[patternIndex].wayPoints, percentage + 0.05f));
	}

	/// <summary>
	/// Repeatedly eases the player's Look target to two units above the boss so the camera tracks
	/// it; it stops once the boss reaches STATE_DIE and does nothing while a camera hit effect is
	/// playing.
	/// </summary>
	IEnumerator CheckState(float t)
	{
		while (gogmon_state != GOGMON_STATE.STATE_DIE)
		{
			yield return new WaitForSeconds(t);
			if (playerCameraHitTime)
			{
			}
			else if (bLookatEclipse)
			{
				Vector3 pos = transform.position;
				pos.y += 2.0f;

				string timeStr = isSpeed_Time ? "speed" : "time";
				iTween.MoveTo(playerLook, iTween.Hash("position", pos, timeStr, speedValue_Time, "easetype", easeType));
			}
		}
	}

	/// <summary>
	/// Entry point for the fight: swaps the normal BGM for a looping battle track unless muted,
	/// registers the boss with the manager and starts the intro.
	/// </summary>
	public override void BattleStart()
	{
		EasyFind<SoundManager>.instance.OffBGM();
		if(!bgmMute) EasyFind<SoundManager>.instance.PlaySfxForLoop(true,SOUNDIDX.AC_BGM_PVP);
		monsterMgr.SetWorldBoss(gameObject);
		StartCoroutine(BossIntro());
	}

	/// <summary>
	/// Scripted intro: the camera is pointed at the boss and zoomed from 60 to 20 FOV, the boss
	/// flies to the first waypoint of the current loop, then faces the player before path movement,
	/// damage and the first attack are enabled and the zoom returns to 60.
	/// </summary>
	IEnumerator BossIntro()
	{
		GetComponent<Animation>().Play("Fly_Idle");

		this.AudioClipBleathing();

		Vector3 look = transform.position;
		look.y += 1.0f;
		playerLook.GetComponent<Look>().SetEventPlay(true);

		Vector3 lookPos = look;

		// Snaps the Look target level with the boss at the camera's current height so the
		// following MoveTo only tilts vertically.
		lookPos.y = playerLook.transform.position.y;
		playerLook.transform.position = lookPos;		
		iTween.MoveTo(playerLook, look, 1.0f);

		yield return new WaitForSeconds(1.0f);
		iTween.ValueTo(gameObject, iTween.Hash("from", 60.0f, "to", 20.0f, "time", 0.5f, "onupdate", "CameraFovUpdate"));

		yield return new WaitForSeconds(1.0f);

		transform.Find("Eclips_Thunder").gameObject.SetActive(true);
		EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.TURN], true, audioClips[(int)AC_IDX.TURN].name);
		GetComponent<Animation>().CrossFade("Fly_Turn");

		// Ramps Fly_Turn playback speed from 0 to 1 through the TurnSpeed callback.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.5f, "onupdate", "TurnSpeed"));

		Vector3 startPos = pathList[patternIndex].wayPoints[0].position;

		Vector3 pos = startPos;
		pos.y++;

		iTween.MoveTo(gameObject, iTween.Hash("position", startPos, "time", 2.0f, "oncomplete", "bossIntroComplete"));
		iTween.MoveTo(playerLook, iTween.Hash("position", pos, "time", 2.0f));

		yield return new WaitForSeconds(2.5f);
		transform.Find("Eclips_Thunder").gameObject.SetActive(false);

		EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);

		bLookatEclipse = true;

		yield return new WaitForSeconds(1.0f);

		GetComponent<Animation>().CrossFade("Fly_Idle");
		this.AudioClipBleathing();

		iTween.LookTo(gameObject, playerEvent.transform.position, GetComponent<Animation>()["Fly_Idle"].time * 0.5f);
		// Waits the Fly_Idle clip's current time plus one second before starting the run.
		yield return new WaitForSeconds(GetComponent<Animation>()["Fly_Idle"].time + 1.0f);

		GetComponent<Animation>().CrossFade("Fly_Run");
		pathMoveStop = false;
		isUntoucherble = false;
		// Started by name so CheckDanger can stop it with StopCoroutine("PatternAttack") when the
		// gauge breaks.
		StartCoroutine("PatternAttack", Random.Range(2.0f, 4.0f));

		iTween.ValueTo(gameObject, iTween.Hash("from", 20.0f, "to", 60.0f, "time", 0.5f, "onupdate", "CameraFovUpdate"));
		
		yield return new WaitForSeconds(1.0f);
		EasyFind<MatchingTeam>.instance.SetBattleState(true);
	}

	private void AudioClipBleathing()
	{
		EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.BLEATHING], false, audioClips[(int)AC_IDX.BLEATHING].name);
	}

	/// <summary>
	/// iTween onupdate target for FOV tweens; in VR mode the child MCamera is updated too so both
	/// views match.
	/// </summary>
	private void CameraFovUpdate(float value)
	{
		Camera.main.fieldOfView = value;
		if (StaticObject.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR)
		{
			Camera mainCam = Camera.main.transform.Find("MCamera").GetComponent<Camera>();
			mainCam.fieldOfView = value;
		}
	}

	/// <summary>
	/// Runs one attack after waiting t seconds. The roll rVal is 0..99 and the thresholds are
	/// cumulative upper bounds, so phase 0 splits 50/50 between aimed and random balls, phase 1 is
	/// 25/25/50 with a body charge, and phase 2 is 20/20/30/30 with a tail attack. Example: in
	/// phase 1, rVal 37 is above 24 and at most 49, so the random ball barrage runs.
	/// </summary>
	IEnumerator PatternAttack(float t)
	{
		// Only one attack may run at a time; a second call exits at once.
		if (nowAttackAct) yield break;

		nowAttackAct = true;
		// Fixes the branch and return path to the phase at the start, even if DamagePattern
		// changes patternIndex during the attack.
		nowPatternIndex = patternIndex;

		// Every step is preceded by WaitForStiffness so a frozen boss does not continue its
		// attack.
		yield return StartCoroutine("WaitForStiffness");

		yield return new WaitForSeconds(t / timeScale);

		int attBall1 = 0;
		int attBall2 = 0;
		int attBody = 0;
		int attTail = 0;
		int ballcnt = 0;

		switch(nowPatternIndex)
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
				attBall1 = 19;
				attBall2 = 39;
				attBody = 69;
				attTail = 99;
				ballcnt = 16;
				break;
		}

		int rVal = Random.Range(0, 100);

		// Phase 2 has its own versions of each attack that first fly to fixed scene points instead
		// of attacking from the loop.
		if(nowPatternIndex == 2)
		{
			if(rVal <= attBall1)
			{
				yield return StartCoroutine("WaitForStiffness");

				pathMoveStop = true;
				Vector3 targetPos = pathRoot.Find("Pattern2Point").transform.position;
				iTween.MoveTo(gameObject, targetPos, 5.0f / timeScale);
				GetComponent<Animation>().CrossFade("Fly_Idle");
				this.AudioClipBleathing();
				yield return new WaitForSeconds(5.0f / timeScale);
				yield return StartCoroutine("WaitForStiffness");
				iTween.LookTo(gameObject, playerEvent.transform.position, 0.5f / timeScale);
				yield return new WaitForSeconds(0.5f / timeScale);
				GetComponent<Animation>().CrossFade("Fly_Attack");
				GetComponent<Animation>().CrossFadeQueued("Fly_Idle");
				yield return StartCoroutine("WaitForStiffness");
				yield return new WaitForSeconds(1.0f / timeScale);
				// Fires the 16-ball emitter at the player's distance with Damage1, then waits 8
				// seconds for the balls before returning.
				transform.Find("Point" + ballcnt).GetComponent<EclipseBallPattern>().Attack2(pattern2Dist, m_GogMonsterInfo.m_GogLevelUpdateData.Damage1);
				yield return StartCoroutine("WaitForStiffness");
				yield return new WaitForSeconds(8.0f / timeScale);
				// Ball attacks do not use the gauge, so marking it settled makes
				// BodyAttackComplete return to the loop without dealing damage.
				isDangerWarningSuc = true;
				StartCoroutine("BodyAttackComplete");
			}
			else if(rVal <= attBall2)
			{
				yield return StartCoroutine("WaitForStiffness");

				pathMoveStop = true;
				Vector3 targetPos = pathRoot.Find("Pattern2Point").transform.position;
				iTween.MoveTo(gameObject, targetPos, 5.0f / timeScale);
				GetComponent<Animation>().CrossFade("Fly_Idle");
				this.AudioClipBleathing();
				yield return new WaitForSeconds(5.0f / timeScale);
				yield return StartCoroutine("WaitForStiffness");
				iTween.LookTo(gameObject, playerEvent.transform.position, 0.5f / timeScale);
				yield return new WaitForSeconds(0.5f / timeScale);
				yield return StartCoroutine("WaitForStiffness");
				GetComponent<Animation>().CrossFade("Fly_Turn");
				transform.Find("Eclips_Thunder").gameObject.SetActive(true);
				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.TURN], true, audioClips[(int)AC_IDX.TURN].name);
				yield return new WaitForSeconds(0.5f / timeScale);

				// Integer Random.Range excludes the maximum, so the shot count is ballcnt up to
				// 1.5 × ballcnt minus one; with ballcnt 16 that is 16 to 23 shots, each from a
				// random index chosen out of 16 and spaced 0.5 seconds apart.
				int rVal2 = Random.Range(ballcnt, (int)(ballcnt * 1.5f));
				int[] rIdx = GlobalUtils.GetRandIdx(rVal2, 16);
				for (int i = 0;i < rVal2; ++i)
				{
					yield return StartCoroutine("WaitForStiffness");
					transform.Find("Point16").GetComponent<EclipseBallPattern>().RandAttack2(rIdx[i], pattern2Dist, m_GogMonsterInfo.m_GogLevelUpdateData.Damage1);
					yield return new WaitForSeconds(0.5f / timeScale);
				}

				yield return StartCoroutine("WaitForStiffness");
				yield return new WaitForSeconds(3.0f / timeScale);
				transform.Find("Eclips_Thunder").gameObject.SetActive(false);
				EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);
				isDangerWarningSuc = true;
				StartCoroutine("BodyAttackComplete");
			}
			else if(rVal <= attBody)
			{
				// Body charge: the player must deal one tenth of max HP (for example 100,000 of
				// 1,000,000) to the gauge before the charge ends, or BodyAttackComplete applies
				// Damage2.
				yield return StartCoroutine("WaitForStiffness");

				sprDangerCountBG.SetActive(true);
				sprDangerCount.enabled = true;
				sprDangerCount.fillAmount = 1.0f;
				DangerWarningHp = (m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP / 10);
				DangerWarningHpMax = DangerWarningHp;
				isDangerWarningSuc = false;
				GetComponent<Animation>().CrossFade("Fly_Turn");
				transform.Find("Eclips_Turn").gameObject.SetActive(true);
				transform.Find("Eclips_Thunder").gameObject.SetActive(true);
				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.WINDLOOP], true, audioClips[(int)AC_IDX.WINDLOOP].name);
				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.TURN], true, audioClips[(int)AC_IDX.TURN].name);
				// Spins up the turn animation from 0.5 to 3 times speed over four seconds while
				// the boss is still circling the loop.
				iTween.ValueTo(gameObject, iTween.Hash("name", attackName, "from", 0.5f, "to", 3.0f, "time", 4.0f / timeScale, "onupdate", "TurnSpeed"));
				yield return new WaitForSeconds(4.0f / timeScale);

				pathMoveStop = true;
				// Takes the direction from the camera to the boss, then flies the boss to one unit
				// in front of the camera along that line and one unit lower, after a one second
				// delay.
				Vector3 dir = (transform.position - Camera.main.transform.position).normalized;
				transform.localRotation = Quaternion.identity;

				yield return StartCoroutine("WaitForStiffness");
				Vector3 pos = Camera.main.transform.position + dir;
				pos.y--;
				iTween.MoveTo(gameObject, iTween.Hash("name", attackName, "position", pos, "delay", 1.0f, "time", 2.0f / timeScale, "easetype", iTween.EaseType.linear));
				yield return new WaitForSeconds(1.0f + 2.0f / timeScale);
				StartCoroutine("BodyAttackComplete");
			}
			else if(rVal <= attTail)
			{
				// Tail attack: moves to fixed scene points, plays Up backwards to descend,
				// advances to Pattern2Point4 with the gauge active and, unless the gauge was
				// broken, strikes for Damage2 × 1.2 (for example 500 becomes 600), then climbs and
				// returns.
				yield return StartCoroutine("WaitForStiffness");

				pathMoveStop = true;
				sprDangerCountBG.SetActive(true);
				sprDangerCount.enabled = true;
				sprDangerCount.fillAmount = 1.0f;
				DangerWarningHp = (m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP / 10);
				DangerWarningHpMax = DangerWarningHp;
				isDangerWarningSuc = false;
				Vector3 startPos = pathRoot.Find("Pattern2Point3").transform.position;
				iTween.MoveTo(gameObject, startPos, 3.0f / timeScale);
				yield return new WaitForSeconds(3.0f / timeScale);
				transform.forward = Vector3.forward;
				yield return StartCoroutine("WaitForStiffness");

				GetComponent<Animation>().CrossFade("Fly_Idle");
				this.AudioClipBleathing();

				Vector3 attTargetPos = pathRoot.Find("Pattern2Point2").transform.position;
				iTween.MoveTo(gameObject, iTween.Hash("name", attackName,"position", attTargetPos, "time", 1.0f / timeScale, "easetype", iTween.EaseType.easeOutSine));
				yield return new WaitForSeconds(1.0f / timeScale);
				yield return StartCoroutine("WaitForStiffness");
				iTween.LookTo(gameObject, playerEvent.transform.position, 0.5f / timeScale);
				yield return new WaitForSeconds(0.5f / timeScale);
				// Setting normalizedTime to 1 with speed -1 plays the Up clip in reverse from its
				// end.
				GetComponent<Animation>()["Up"].normalizedTime = 1.0f;
				GetComponent<Animation>()["Up"].speed = -1.0f;
				GetComponent<Animation>().CrossFade("Up");
				transform.Find("Wind").gameObject.SetActive(true);
				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.WINDLOOP], false, audioClips[(int)AC_IDX.WINDLOOP].name);
				yield return new WaitForSeconds(GetComponent<Animation>()["Up"].time / timeScale);
				transform.Find("Wind").gameObject.SetActive(false);
				yield return StartCoroutine("WaitForStiffness");
				transform.Find("Eclips_Turn").gameObject.SetActive(true);
				transform.Find("Eclips_Thunder").gameObject.SetActive(true);
				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.WINDLOOP], true, audioClips[(int)AC_IDX.WINDLOOP].name);
				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.TURN], true, audioClips[(int)AC_IDX.TURN].name);
				GetComponent<Animation>().CrossFade("Idle");
				this.AudioClipBleathing();
				yield return new WaitForSeconds(GetComponent<Animation>()["Idle"].time / timeScale + 0.5f);
				yield return StartCoroutine("WaitForStiffness");
				GetComponent<Animation>().CrossFade("Walk");
				Vector3 attPos = pathRoot.Find("Pattern2Point4").transform.position;
				iTween.MoveTo(gameObject, iTween.Hash("name", attackName, "position", attPos, "time", 3.0f / timeScale, "easetype", iTween.EaseType.linear));
				yield return new WaitForSeconds(3.0f / timeScale);
				transform.Find("Eclips_Turn").gameObject.SetActive(false);
				transform.Find("Eclips_Thunder").gameObject.SetActive(false);
				EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.WINDLOOP]);
				EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);
				float attTime = 0.0f;
				// If the player broke the gauge during the approach, no strike happens and
				// CheckDanger has already started the return.
				if(isDangerWarningSuc) yield break;

				GetComponent<Animation>().CrossFade("Attack");
				GetComponent<Animation>().CrossFadeQueued("Idle");

				attTime = GetComponent<Animation>()["Attack"].time;
				playerEvent.AttackHit("ShotCrash", Mathf.RoundToInt(m_GogMonsterInfo.m_GogLevelUpdateData.Damage2 * 1.2f), transform);
				playerEvent.PlayHitEffect();
				sprDangerCountBG.SetActive(false);
				sprDangerCount.enabled = false;

				yield return StartCoroutine("WaitForStiffness");
				yield return new WaitForSeconds(attTime / timeScale + 1.0f);

				yield return StartCoroutine("WaitForStiffness");
				GetComponent<Animation>()["Up"].normalizedTime = 0.0f;
				GetComponent<Animation>()["Up"].speed = 1.0f;
				GetComponent<Animation>().CrossFade("Up");
				transform.Find("Wind").gameObject.SetActive(true);
				yield return new WaitForSeconds(GetComponent<Animation>()["Up"].length / timeScale);
				transform.Find("Wind").gameObject.SetActive(false);
				yield return StartCoroutine("WaitForStiffness");
				GetComponent<Animation>().CrossFade("Fly_Idle");
				this.AudioClipBleathing();
				iTween.MoveTo(gameObject, startPos, 3.0f / timeScale);
				yield return new WaitForSeconds(3.0f / timeScale);
				// The hit has been delivered here, so marking it settled keeps BodyAttackComplete
				// from hitting a second time.
				isDangerWarningSuc = true;
				StartCoroutine("BodyAttackComplete");
			}
			else
			{
				Debug.LogError("Wrong Value");
			}
		}

		else
		{
			// Aimed ball volley for phases 0 and 1: stops on the loop, faces the player and fires
			// the emitter matching the phase's ball count.
			if(rVal <= attBall1)
			{ 
				yield return StartCoroutine("WaitForStiffness");

				pathMoveStop = true;
				iTween.LookTo(gameObject, playerEvent.transform.position, 1.0f / timeScale);
				GetComponent<Animation>().CrossFade("Fly_Idle");
				this.AudioClipBleathing();
				yield return new WaitForSeconds(2.0f / timeScale);
				yield return StartCoroutine("WaitForStiffness");
				GetComponent<Animation>().CrossFade("Fly_Attack");
				GetComponent<Animation>().CrossFadeQueued("Fly_Idle");
				yield return new WaitForSeconds(1.0f / timeScale);
				transform.Find("Point" + ballcnt).GetComponent<EclipseBallPattern>().Attack(m_GogMonsterInfo.m_GogLevelUpdateData.Damage1, string.Empty);
				yield return StartCoroutine("WaitForStiffness");
				yield return new WaitForSeconds(GetComponent<Animation>()["Fly_Attack"].length / timeScale + 1.0f);
				nowAttackAct = false;
			
				// If the phase changed during the attack, moves to the new loop; otherwise resumes
				// the current loop and schedules the next attack.
				if(nowPatternIndex == patternIndex) CallNextAttack(randTime_params);
				else CheangePath(nowPatternIndex, patternIndex);
			}
			else if(rVal <= attBall2)
			{
				// Random barrage for phases 0 and 1, fired from the 16-point emitter at random
				// indices.
				yield return StartCoroutine("WaitForStiffness");

				pathMoveStop = true;
				iTween.LookTo(gameObject, playerEvent.transform.position, 1.0f / timeScale);
				GetComponent<Animation>().CrossFade("Fly_Idle");
				this.AudioClipBleathing();
				yield return new WaitForSeconds(2.0f / timeScale);
				yield return StartCoroutine("WaitForStiffness");
				GetComponent<Animation>().CrossFade("Fly_Turn");
				transform.Find("Eclips_Thunder").gameObject.SetActive(true);
				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.TURN], true, audioClips[(int)AC_IDX.TURN].name);
				yield return new WaitForSeconds(0.5f / timeScale);
			
				int rVal2 = Random.Range(ballcnt, (int)(ballcnt * 1.5f));
				int[] rIdx = GlobalUtils.GetRandIdx(rVal2, 16);
				
				for (int i = 0;i < rVal2; ++i)
				{
					yield return StartCoroutine("WaitForStiffness");
					transform.Find("Point16").GetComponent<EclipseBallPattern>().RandAttack(rIdx[i], m_GogMonsterInfo.m_GogLevelUpdateData.Damage1);
					yield return new WaitForSeconds(0.5f / timeScale);
				}
				
				transform.Find("Eclips_Thunder").gameObject.SetActive(false);
				EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);
				nowAttackAct = false;

				if(nowPatternIndex == patternIndex) CallNextAttack(randTime_params);
				else CheangePath(nowPatternIndex, patternIndex);
			}
			else if(rVal <= attBody)
			{
				// Same body charge and gauge as phase 2, except the path stops only after the
				// four-second wind-up and the direction is taken after WaitForStiffness.
				yield return StartCoroutine("WaitForStiffness");

				sprDangerCountBG.SetActive(true);
				sprDangerCount.enabled = true;
				sprDangerCount.fillAmount = 1.0f;
				DangerWarningHp = (m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP / 10);
				DangerWarningHpMax = DangerWarningHp;
				isDangerWarningSuc = false;
				GetComponent<Animation>().CrossFade("Fly_Turn");
				transform.Find("Eclips_Turn").gameObject.SetActive(true);
				transform.Find("Eclips_Thunder").gameObject.SetActive(true);
				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.WINDLOOP], true, audioClips[(int)AC_IDX.WINDLOOP].name);
				EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.TURN], true, audioClips[(int)AC_IDX.TURN].name);
				iTween.ValueTo(gameObject, iTween.Hash("name", attackName, "from", 0.5f, "to", 3.0f, "time", 4.0f / timeScale, "onupdate", "TurnSpeed"));
				yield return new WaitForSeconds(4.0f / timeScale);
				pathMoveStop = true;
				yield return StartCoroutine("WaitForStiffness");

				Vector3 dir = (transform.position - Camera.main.transform.position).normalized;
				transform.localRotation = Quaternion.identity;
				Vector3 pos = Camera.main.transform.position + dir;
				pos.y--;
				iTween.MoveTo(gameObject, iTween.Hash("name", attackName, "position", pos, "delay", 1.0f, "time", 2.0f / timeScale, "easetype", iTween.EaseType.linear));
				yield return new WaitForSeconds(1.0f + 2.0f / timeScale);
				StartCoroutine("BodyAttackComplete");
			}
			else if(rVal <= attTail)
			{
				nowAttackAct = false;
				StartCoroutine("PatternAttack", Random.Range(2.0f, 4.0f));
			}
			else
			{
				Debug.LogError("Wrong Value");
			}
		}
	}

	/// <summary>
	/// Resumes running along the loop and schedules the next PatternAttack after a random delay
	/// between the two boxed float params; it is also the iTween oncomplete target used by
	/// CheangePath.
	/// </summary>
	private void CallNextAttack(object[] _params)
	{
		GetComponent<Animation>().CrossFade("Fly_Run");
		pathMoveStop = false;
		StartCoroutine("PatternAttack", Random.Range((float)_params[0], (float)_params[1]));
	}

	/// <summary>
	/// Common end of the gauge and phase 2 attacks: hides the gauge and effects, hits the player
	/// with Damage2 if the gauge was not settled, then flies back to the point on the attack's loop
	/// at the saved percentage and resumes it.
	/// </summary>
	IEnumerator BodyAttackComplete()
	{
		sprDangerCountBG.SetActive(false);
		sprDangerCount.enabled = false;
		transform.Find("Eclips_Turn").gameObject.SetActive(false);
		transform.Find("Eclips_Thunder").gameObject.SetActive(false);
		EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.WINDLOOP]);
		EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);
		if(!isDangerWarningSuc) 
		{
			playerEvent.AttackHit("ShotCrash", m_GogMonsterInfo.m_GogLevelUpdateData.Damage2, transform);
			isDangerWarningSuc = true;
			playerEvent.PlayHitEffect();
		}
		GetComponent<Animation>().CrossFade("Fly_Run");
		
		Vector3 targetPos = iTween.PointOnPath(pathList[nowPatternIndex].wayPoints, percentage);
		float dist = Vector3.Distance(targetPos, transform.position);

		yield return StartCoroutine("WaitForStiffness");
		// Flight time is one tenth of the distance; for example 30 units away takes 3 seconds at
		// timeScale 1.
		iTween.MoveTo(gameObject, iTween.Hash("position", targetPos, "time", dist * 0.1f / timeScale, "easetype", iTween.EaseType.easeOutSine));
		iTween.LookTo(gameObject, playerEvent.transform.position, 0.2f / timeScale);
		
		yield return new WaitForSeconds(dist * 0.1f / timeScale + 0.1f);
		PathMoveResume();
	}

	/// <summary>
	/// Clears the attack flag first so CheangePath performs the move instead of only recording the
	/// phase.
	/// </summary>
	void PathMoveResume()
	{
		nowAttackAct = false;

		if(nowPatternIndex != patternIndex) CheangePath(nowPatternIndex, patternIndex);
		else CallNextAttack(randTime_params);
	}

	/// <summary>
	/// iTween onupdate target that keeps Fly_Turn speed proportional to the current timeScale.
	/// </summary>
	void TurnSpeed(float spd)
	{
		GetComponent<Animation>()["Fly_Turn"].speed = spd * timeScale;
	}
	
	public override void Defence(bool bSuc)
	{
	}

	/// <summary>
	/// Expects _params[0] as the hit position (Vector3) and _params[1] as damage (int). While the
	/// danger gauge is up, CheckDanger takes the hit and no HP is lost and no spark is shown.
	/// </summary>
	public override void OnDamage(object[] _params)
	{
		if (isUntoucherble || iceUnbeatable) return;

		int damage = (int)_params[1];

		if (!CheckDanger(damage)) return;
		
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_WALLHIT, false);
		GlobalUtils.InstantiateCheck(sparkEffect, (Vector3)_params[0], Quaternion.identity);
		GlobalUtils.InstantiateCheck(sparkEffect2, (Vector3)_params[0], Quaternion.identity);

		monsterMgr.BossDamage(damage);
		Damage(damage);
	}

	/// <summary>
	/// True while the danger gauge background is visible.
	/// </summary>
	public bool NowDangerWarning()
	{
		return sprDangerCountBG.activeSelf;
	}

	/// <summary>
	/// Returns true when the hit should reduce HP. While the gauge is shown it returns false every
	/// time, drains the gauge instead and updates the bar; for example 25,000 damage on a 100,000
	/// gauge leaves 75,000 and a fill of 0.75.
	/// </summary>
	bool CheckDanger(int damage)
	{
		if (sprDangerCountBG.activeSelf)
		{
			if (isDangerWarningSuc) return false;

			if(!sprDangerCountBG.activeSelf) return false;

			DangerWarningHp -= damage;
			sprDangerCount.fillAmount = (float)DangerWarningHp / (float)DangerWarningHpMax;
			// Breaking the gauge cancels the attack: the coroutine and tweens are stopped, a hit
			// reaction plays, and BodyAttackComplete returns the boss to its loop without damaging
			// the player because isDangerWarningSuc is already true.
			if (DangerWarningHp <= 0)
			{
				sprDangerCountBG.SetActive(false);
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

	//몬스터가 공격당했을때 처리하는 로직
	public void Damage(int damage, bool pattern = true)
	{
		nowHP -= damage;
		if (nowHP <= 0)
		{
			// StopAllCoroutines also ends CheckState, so it is restarted at the shorter post-death
			// interval to keep the camera on the falling boss.
			StopAllCoroutines();
			StartCoroutine(CheckState(lookCheckTimeDead));

			iTween.Stop(gameObject);
			OnAnimationSpeed(1.0f);

			sprDangerCountBG.SetActive(false);
			sprDangerCount.enabled = false;
			isDangerWarningSuc = true;
			pathMoveStop = true;
			transform.Find("Eclips_Thunder").gameObject.SetActive(false);
			transform.Find("Eclips_Turn").gameObject.SetActive(false);
			EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.WINDLOOP]);
			EasyFind<SoundManager>.instance.StopSound(audioClips[(int)AC_IDX.TURN]);
			GetComponent<Animation>().CrossFade("Fly_Run");
			// Disabling the collider stops further hits from reaching the boss.
			gameObject.GetComponent<SphereCollider>().enabled = false;

			Vector3 milestone = pathRoot.Find("DiePoint").transform.position;
			iTween.MoveTo(gameObject, iTween.Hash("position", milestone, "time", 1.0f / timeScale, "easetype", iTween.EaseType.easeOutSine));

			StartCoroutine(DieAnimation(1.0f));
			EasyFind<SoundManager>.instance.PlaySfx(transform, audioClips[(int)AC_IDX.DEATH], false, audioClips[(int)AC_IDX.DEATH].name);
			EasyFind<MatchingTeam>.instance.SetBattleState(false);
		}
		else if (pattern)
		{
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_ECLIPSE_HIT, false);
			// Only called when the hit does not kill the boss and pattern is true.
			DamagePattern();
		}
	}

	/// <summary>
	/// Raises the phase once per call: 0 to 1 at or below 75% of max HP and 1 to 2 at or below 33%
	/// (750,000 and 330,000 for 1,000,000 HP). A single large hit moves only one phase; the next
	/// hit moves the next. During an attack only patternIndex changes and the switch happens when
	/// the attack ends.
	/// </summary>
	void DamagePattern()
	{
		if (patternIndex == 1)
		{
			if (nowHP <= m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP * 0.33f)
			{
				if (nowAttackAct)
				{
					nowPatternIndex = patternIndex;
					patternIndex = 2;
				}
				else CheangePath(patternIndex, 2);
			}
		}
		else if (patternIndex == 0)  // 최대 체력의 75%
		{
			if (nowHP <= m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP * 0.75f)
			{
				if (nowAttackAct)
				{
					nowPatternIndex = patternIndex;
					patternIndex = 1;
				}
				else CheangePath(patternIndex, 1);
			}
		}
	}
	
	//몬스터가 스킬에 맞았을 때 처리하는 로직
	public void OnSkillDamage(object[] _params)
	{
		// Places a pooled spark at the collider center offset from the boss position, aims it at
		// the world origin and returns it to the pool after one second before applying normal
		// damage.
		GameObject lightningSpark = monsterMgr.GetComponent<GameObjectListPool>().GetInstantiate("Lightning Spark");
		if (lightningSpark)
		{
			lightningSpark.transform.position = GetComponent<SphereCollider>().center + transform.position;
			lightningSpark.transform.LookAt(Vector3.zero);
			StartCoroutine(monsterMgr.GetComponent<GameObjectListPool>().WaitActive(lightningSpark, 1.0f, false));
		}
		OnDamage(_params);
	}

	public override void OnAnimationSpeed(float speed)
	{
		timeScale = speed;
		// Replaces zero with Epsilon because timeScale divides every wait; WaitForStiffness treats
		// values this small as frozen.
		if (timeScale == 0.0f) timeScale = Mathf.Epsilon;

		foreach (AnimationState state in GetComponent<Animation>())
		{
			state.speed = speed;
		}
	}

	public override Transform GetAttackTargetTr()
	{
		if(headTr) return headTr;
		return transform.Find("Mask");
	}

	/// <summary>
	/// When an attack is running only patternIndex is updated and the move is left to the attack's
	/// end. Otherwise the boss flies over two seconds to the same fraction on the next loop and
	/// CallNextAttack starts the next attack after 0 to 0.1 seconds.
	/// </summary>
	private void CheangePath(int nowPath, int nextPath)
	{
		if (nowAttackAct) patternIndex = nextPath;
		else
		{		
			Vector3 pos = iTween.PointOnPath(pathList[nextPath].wayPoints, percentage);
			patternIndex = nextPath;
			object[] _params = new object[2];
			_params[0] = 0.0f;
			_params[1] = 0.1f;
			GetComponent<Animation>().CrossFade("Fly_Turn");
			iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 2.0f / timeScale, "oncomplete", "CallNextAttack", "oncompleteparams", _params));
			iTween.MoveTo(playerLook, pos, 0.5f / timeScale);
		}
	}

	/// <summary>
	/// Death sequence: reset speed and rotation, fly to Pattern2Point2 with the death animation,
	/// then set STATE_DIE, which ends FixedUpdate movement and the CheckState loop, and after two
	/// more seconds report the result for a raid or end the game.
	/// </summary>
	IEnumerator DieAnimation(float t)
	{
		OnAnimationSpeed(1.0f);
		transform.rotation = Quaternion.identity;

		yield return new WaitForSeconds(t);
		GetComponent<Animation>().CrossFade("Fly_death02");
		Vector3 pos = pathRoot.Find("Pattern2Point2").transform.position;
		iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 1.0f / timeScale, "oncomplete", "DiePointDown", "easetype", iTween.EaseType.linear));
	
		yield return new WaitForSeconds(1.0f);
		GetComponent<Animation>().CrossFade("Fly_death01");
		gogmon_state = GOGMON_STATE.STATE_DIE;

        yield return new WaitForSeconds(2.0f);
		if (StaticObject.Instance.gamePage == StaticObject.GAME_PAGE.BOSSRAID)
		{
			BossRaidManager bossRaidMgr = GameObject.Find("GameStart").GetComponent<BossRaidManager>();
			bossRaidMgr.SendRaidResult();
			playerEvent.RaidGameEnd();
		}
		else
		{
			playerEvent.GameEnd();
		}
	}

	/// <summary>
	/// Stops loop movement and effects; if the boss is still alive, all coroutines end and it
	/// returns to an idle animation.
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

			string tempStr = GetRandomAnim("Stand");
			GetComponent<Animation>().CrossFade(tempStr);
		}
	}

	/// <summary>
	/// While a camera hit effect plays, the Look tween is stopped and CheckState stops moving it.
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
	/// Blocks while timeScale is effectively zero, so coroutines that yield on it pause while the
	/// boss is frozen and continue once speed is restored.
	/// </summary>
	private IEnumerator WaitForStiffness()
	{
		yield return new WaitWhile(() => timeScale <= 0.01f + Mathf.Epsilon);
	}
}
