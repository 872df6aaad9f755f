/*
 * Drives one playable character's shooting: it tracks bullets in the loaded magazine and spare
 * magazines, gates each shot with a fire-interval countdown, and turns a screen click either into
 * raycast hits dispatched by collider tag or into area explosions handed to MonsterManager. Stat
 * references must be copied in (SetGogCharacterInfo) and the HUD widgets wired (init) before
 * CharacterInit, which caches the final stats and fills the counters. CallFixedUpdate advances a
 * reload bar that ReloadStart begins, and on completion refills bullets and spends one spare
 * magazine. Attack only fires after PlayerBattle(true); running out of both bullets and spares
 * sets a cooldown that hands control to MatchingTeam.
 */
using UnityEngine;

public class GogCharacterAct : GogCharacterInfo {

	/// <summary>
	/// Combat gate read by Attack; CharacterInit clears it, and only PlayerBattle sets it.
	/// </summary>
	private bool bBattle = false;
	/// <summary>
	/// Snapshot of FinalStat() taken in CharacterInit; bullet limits, reload delay and power all
	/// read this cached copy, while only ShotSpeed and ShotSpeedInit query FinalStat() again.
	/// </summary>
	private GogLevelUpdateData finalStatData;

	/// <summary>
	/// Reload button states: OFF hides both icons, ABLE shows the ready icon, WAIT shows the timer
	/// icon (see ReloadIconCheck).
	/// </summary>
	public enum RELOADICON_STATE : int
	{
		OFF = 0, 
		ABLE,
		WAIT
	}

	/// <summary>
	/// Reading returns the current FinalStat() value, while writing stores into the private
	/// shotSpeed field used as the fire interval; a later read returns FinalStat() again, not the
	/// written value.
	/// </summary>
	public float ShotSpeed
	{
		get{
			return FinalStat().ShotSpeed;}
		set{
			shotSpeed = value;}
	}

	/// <summary>
	/// Reads and writes the same counter that PlayerDamage subtracts from, so after damage it holds
	/// the remaining HP.
	/// </summary>
	public int MaxHP
	{
		get{
			return nowHp_pvp;
		}
		set{
			nowHp_pvp = value;
		}
	}

	/// <summary>
	/// Bullets left in the loaded magazine; every successful shot decrements it by one, and
	/// ReloadCheck starts a reload when it reaches 0.
	/// </summary>
	private int nowBulletCnt;
	/// <summary>
	/// Spare magazines; set to MaxMagazine - 1 because the loaded magazine is the first one, so
	/// MaxMagazine 3 gives 2 spares. A completed reload spends one.
	/// </summary>
	private int nowMagazineCnt;		
	private float reloadTime;
	/// <summary>
	/// Countdown to the next allowed shot: set to shotSpeed after a shot and reduced by
	/// fixedDeltaTime on each ReloadCheck; firing is allowed once it is at or below 0.
	/// </summary>
	private float beforeShotTime;
	private float shotSpeed;

	/// <summary>
	/// True while the reload bar fills; ReloadCheck refuses shots and CallFixedUpdate advances the
	/// bar only while it is set.
	/// </summary>
	public bool bReloadPlay = false;
	/// <summary>
	/// Set when a reload is requested with no spares left; while true, ReloadCheck refuses every
	/// shot and CallFixedUpdate skips reload progress. InitSelectCharacter clears it again if any
	/// bullets or spares remain.
	/// </summary>
	private bool bMagazineCoolTime = false;
	
	/// <summary>
	/// Slot in the ten-entry shot-effect array used by ShotEffect; wraps through 0..9.
	/// </summary>
	private int shotNum = 0;
	/// <summary>
	/// Cleared before each raycast shot and checked after all pellets to decide on the wall-hit
	/// sound.
	/// </summary>
	private bool bWallHit = false;
	
	private GameObject sparkEffect;
	private GameObject sparkEffect2;
	private UISprite crossHair;
	private UILabel magazinCnt;
	private UILabel bulletCnt;
	private UISprite reload;
	private UISprite bulletType;
	private Transform reloadIconOn;
	private Transform reloadIconTime;
		
	private GameObject DamageUIAni;

	/// <summary>
	/// Boss component cached on the first hit against a worm or eclipse part and reused for later
	/// hits.
	/// </summary>
	private GogMonsterAct monsterAct;

	/// <summary>
	/// When set, CallFixedUpdate clears it and calls AlphaTest(false, 1f, 0f) once Time.fixedTime
	/// passes alphaTime.
	/// </summary>
	private bool alphaEffect;
	private float alphaTime;

	/// <summary>
	/// PvP hit points, exposed through MaxHP and reduced by PlayerDamage.
	/// </summary>
	private int nowHp_pvp = 0;


	/// <summary>
	/// Slot in the splash explosion pool; advanced before each use, so slots run 1..9 then 0.
	/// </summary>
	private int expEffectIndex = 0;
	/// <summary>
	/// Ten pooled explosion objects for the splash attack types, created once in CharacterInit.
	/// </summary>
	private GameObject[] expEffect;

	/// <summary>
	/// Slot index of this character, passed back to MatchingTeam to re-enable its icon when a
	/// reload completes.
	/// </summary>
	private int characterIndex;

	/// <summary>
	/// Prefab loaded for the magic attack types and passed to CallExplosion by AttackMagic.
	/// </summary>
	private GameObject magicEffect;


	public void SetModel(int idx){
		characterIndex = idx;
	}

	/// <summary>
	/// Wires the HUD widgets (crosshair, magazine and bullet labels, reload bar, reload icons) and
	/// the spark effects; every later UI update writes to these, so this must run first.
	/// </summary>
	public void init(UISprite ch, 
	                 UILabel mc, 
	                 UILabel bc,
	                 UISprite r,
	                 UISprite b,
	                 Transform rio,
	                 Transform rit,
	                 GameObject se, 
	                 GameObject se2)
	{
		crossHair = ch;
		magazinCnt = mc;
		bulletCnt = bc;
		reload = r;
		bulletType = b;
		reloadIconOn = rio;
		reloadIconTime = rit;

		Init2(se,se2);
	}
	
	public void Init2(GameObject se, GameObject se2)
	{
		sparkEffect = se;
		sparkEffect2 = se2;
		bReloadPlay = false;
		bMagazineCoolTime = false;
		// A new damage-number instance is created each time Init2 runs.
		DamageUIAni = (GameObject)GlobalUtils.CreateInst<GameObject>("Prefab/UI/NumAni");
	}

	
	/// <summary>
	/// Copies the base, update, level and skill stat references from another info object so
	/// FinalStat() here works on the same data.
	/// </summary>
	public void SetGogCharacterInfo(GogCharacterInfo gci)
	{
		isSetCharacter = gci.isSetCharacter;
		m_GogCharacterBase = gci.m_GogCharacterBase;
		m_CharacterUpdateData = gci.m_CharacterUpdateData;
		m_GogLevelUpdateData = gci.m_GogLevelUpdateData;
		m_GogSkillUpStatData = gci.m_GogSkillUpStatData;
	}

	public void CharacterInit()
	{
		isSetCharacter = true;

		finalStatData = FinalStat();

		nowBulletCnt = finalStatData.MaxBullet;
		nowMagazineCnt = m_GogCharacterBase.MaxMagazine - 1;
	
		shotSpeed = finalStatData.ShotSpeed;

		bMagazineCoolTime = false;
		reloadTime = 0f;
		beforeShotTime = 0f;
		shotNum = 0;

		bBattle = false;

		// Splash types build the ten-object pool only once; the null check keeps a repeated
		// CharacterInit from creating a second pool.
		if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH ||
			m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH2)
		{
			if (expEffect == null){ 
				expEffect = new GameObject[10];
				for (int i = 0; i < 10; i++){
					if(m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH){
						expEffect[i] = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/ExplosionBallMobile 1", "expEffect");
					}else if(m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH2){
						expEffect[i] = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/EnergyExplosionMobile 1", "expEffect");
					}
					// Pooled objects start hidden; AttackSplash hides a slot again before handing
					// it to CallExplosion.
					expEffect[i].SetActive(false);
				}
			}
		}

		// Magic types load a prefab instead of pooling instances; CallExplosion receives the
		// prefab itself.
		if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.LIGHTING_FISSURE)
			magicEffect = Resources.Load<GameObject>("Effects/Magical/Lighting_Fissure");
		// add auto bomb skill
		if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.AUTO_BOMB_Eff){
			magicEffect = Resources.Load<GameObject>("Effects/RealisticEffectsPack/AutoBombEff");
		}
	}

	public void ShotSpeedInit(){
		shotSpeed = FinalStat().ShotSpeed;
	}

	/// <summary>
	/// Refreshes the HUD when this character becomes the selected one; the reload icon shows ABLE
	/// only if a spare exists and the loaded magazine is not full.
	/// </summary>
	public void InitSelectCharacter(){
		magazinCnt.text = nowMagazineCnt.ToString();
		bulletCnt.text = nowBulletCnt.ToString();
		crossHair.spriteName = ShotCrossHair();

		// A character that still has bullets or spares leaves the magazine cooldown and can fire
		// again.
		if (HaveBullet()){
			bMagazineCoolTime = false;
		}
		
		if (nowMagazineCnt>0&&nowBulletCnt<finalStatData.MaxBullet){
			ReloadIconCheck(RELOADICON_STATE.ABLE);
		}else{
			ReloadIconCheck(RELOADICON_STATE.OFF);
		}
	}

	/// <summary>
	/// Called per fixed step. The alpha timer is handled first so it still expires during a
	/// magazine cooldown or when no reload is running.
	/// </summary>
	public void CallFixedUpdate(){
		// 알파 씬 종료시 기본상태로 돌아오는 로직
		if (alphaEffect){
			if (Time.fixedTime > alphaTime){
				alphaEffect = false;
				AlphaTest(false, 1f, 0f);
			}
		}

		if (bMagazineCoolTime){
			return;
		}
		
		if (bReloadPlay == false){
			return;
		}
		
		// Reload completes once the bar reaches 1: bullets refill to MaxBullet, one spare is spent
		// and shown, the bar resets, and the skills and character icons locked by ReloadStart are
		// unlocked.
		if (reload.fillAmount >= 1f){
			nowBulletCnt = finalStatData.MaxBullet;
			bulletCnt.text = nowBulletCnt.ToString();
			magazinCnt.text = (--nowMagazineCnt).ToString();
			bReloadPlay = false;
			reload.fillAmount = 0f;

			ReloadIconCheck(RELOADICON_STATE.OFF);

			//1. 강화 내용 재사용 가능하도록 추가
			EasyFind<MatchingTeam>.instance.EnableSkill();
			//2. 캐릭터 UI 클릭 가능
			EasyFind<MatchingTeam>.instance.CharacterIconAble(characterIndex);
		}else{
			float tmpReloadBulletDelay = finalStatData.ReloadBulletDelay;
			
			// Each step adds fixedDeltaTime / ReloadBulletDelay, so the bar fills in about
			// ReloadBulletDelay seconds. Example: delay 1.5 at a 0.02 step adds about 0.0133 per
			// step and fills after 75 steps.
			reload.fillAmount += Time.fixedDeltaTime/tmpReloadBulletDelay;
		}
	}

	/// <summary>
	/// Called per fire input with a screen position and an effect array indexed by shotNum. Splash
	/// and magic types go to area attacks; all other types raycast, and only a ray that ShotPiece
	/// reports as a hit spends a bullet and restarts the fire interval.
	/// </summary>
	public void Attack(Vector3 mousePos, GameObject[] eff){
		if (bBattle == false){
			return;
		}

		if (ReloadCheck() == true) {
			if(m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH){
				AttackSplash(mousePos,0.5f);
			}else if(m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH2){
				AttackSplash(mousePos,0.5f);
			}else if(m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.LIGHTING_FISSURE){
				AttackMagic(mousePos,0.5f);
			}else if(m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.AUTO_BOMB_Eff){
				AttackMagic(mousePos,0.0f);
			}else{
				Ray mRay = Camera.main.ScreenPointToRay(mousePos);
				
				bWallHit = false;
				
				// A miss, a Map hit or an unlisted tag returns false, so no bullet is spent and
				// the next call may fire at once.
				if (ShotPiece(mRay.origin, mRay.direction)){
					beforeShotTime = shotSpeed;
					
					EasyFind<SoundManager>.instance.PlaySfx_Shot(m_GogCharacterBase.AttType);
					
					// 연사무기 보정
					ShotEffect(mousePos, eff);
					// Multi-pellet weapons fire PieceCount - 1 extra rays, each offset by a random
					// amount within ±ShotRange screen pixels on x and y; PieceCount 5 gives the
					// centre ray plus 4 scattered ones. Extra pellets spend no bullets and their
					// hit result is ignored.
					if (m_GogCharacterBase.PieceCount > 1){
						float shotRange = m_GogCharacterBase.ShotRange;
						for(int i=0; i<(m_GogCharacterBase.PieceCount-1); i++){
							float xRand =  Random.Range(-1f*shotRange, shotRange);
							float yRand =  Random.Range(-1f*shotRange, shotRange);
							Vector3 newPos = mousePos;
							newPos.x += xRand;
							newPos.y += yRand;
							
							Ray mRay2 = Camera.main.ScreenPointToRay(newPos);
							ShotPiece(mRay2.origin, mRay2.direction);
							ShotEffect(newPos, eff);
						}
					}
					
					if (bWallHit){
						EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_WALLHIT);
					}
					
					// 총알 상태애 따른 재장전 버튼 불빛
	
					if (finalStatData.MaxBullet == nowBulletCnt){
						// 장전할 강화가 있는지도 체크.
						if (nowMagazineCnt>0){
							ReloadIconCheck(RELOADICON_STATE.ABLE);
						}else{
							ReloadIconCheck(RELOADICON_STATE.OFF);
						}
						
					}
			      	// The full-magazine icon check above runs before this decrement, so it reacts
			      	// to the first shot from a full magazine.
			      	bulletCnt.text = (--nowBulletCnt).ToString();
				}
			}
		}
	}
	
	/// <summary>
	/// Casts one unbounded ray and applies damage by the hit collider's tag, returning true only
	/// for tags that count as a hit. Power is the cached stat scaled by powerUpRate as a percent:
	/// Power 100 with rate 25 gives RoundToInt(100 + 25) = 125.
	/// </summary>
	private bool ShotPiece(Vector3 origin, Vector3 dir)
	{
		RaycastHit shotHit;
		
		// Mask of every layer except NoShot, so colliders on that layer are passed through.
		int layerIdx = 1<<LayerMask.NameToLayer("NoShot");
		int layerMask = ~layerIdx;
		
		if (Physics.Raycast(origin, dir, out shotHit, float.PositiveInfinity, layerMask)) {
			int Power = finalStatData.Power;

			if(EasyFind<MatchingTeam>.instance.powerUpRate != 0)
			{
				Power = Mathf.RoundToInt(finalStatData.Power + (finalStatData.Power * (EasyFind<MatchingTeam>.instance.powerUpRate*0.01f)));
			}
			switch(shotHit.collider.tag){
			case "Coin":
				// Coins count as a hit, so collecting one spends a bullet.
				shotHit.collider.gameObject.SendMessage("GetCoin", SendMessageOptions.DontRequireReceiver);
				return true;
			case "Monster":	
				shotHit.collider.gameObject.SendMessage("OnDamage", 
				                                        new object[]{shotHit.point, Power, false}, 
				                                        SendMessageOptions.DontRequireReceiver);
				if(EasyFind<PlayerEye>.instance != null)
				{
					EasyFind<PlayerEye>.instance.Attack(shotHit.collider.gameObject.transform);
				}
				
				return true;
			// Head hits send double power with the flag set to true and trigger the point-shot
			// animation.
			case "MonsterHead":
				shotHit.collider.gameObject.SendMessage("OnDamage", 
				                                        new object[]{shotHit.point, Power * 2, true}, 
				                                        SendMessageOptions.DontRequireReceiver);
				if(EasyFind<PlayerEye>.instance != null)
				{
					EasyFind<PlayerEye>.instance.Attack(shotHit.collider.gameObject.transform);
				}
				
				EasyFind<PointShot>.instance.PlayAni();
				
				return true;
			case "ExplosionObject":
				shotHit.collider.gameObject.SendMessage("OnDamage", 
				                                        new object[]{shotHit.point, Power, false}, 
				                                        SendMessageOptions.DontRequireReceiver);
				return true;

			// Map geometry counts as a miss, so Attack spends no bullet on it.
			case "Map":
				return false;
				
			case "WormSideBall":
				// Unity's object check: the boss is looked up by name only while the cached
				// reference is missing or destroyed.
				if(monsterAct == false){
					monsterAct= GameObject.Find("Wormdragon").GetComponent<GogMonsterAct>();
				}
				// Boss parts pass the collider's name instead of a flag so the receiver can tell
				// which part was hit.
				monsterAct.SendMessage("OnDamage", new object[]{shotHit.point, Power, shotHit.collider.gameObject.name}, 
				                       SendMessageOptions.DontRequireReceiver);
				return true;
			case "WormMouth":
				if(monsterAct == false){
					monsterAct= GameObject.Find("Wormdragon").GetComponent<GogMonsterAct>();
				}
				monsterAct.SendMessage("OnDamage2", new object[]{shotHit.point, Power,shotHit.collider.gameObject.name}, 
				                       SendMessageOptions.DontRequireReceiver);

				GlobalUtils.InstantiateCheck(sparkEffect, shotHit.point, Quaternion.identity);
				return true;
			case "EclipseMask":
				if(monsterAct == false){
					monsterAct= GameObject.Find("eclipse").GetComponent<GogMonsterAct>();
				}
				monsterAct.SendMessage("OnDamage", new object[]{shotHit.point, Power,shotHit.collider.gameObject.name}, 
				                       SendMessageOptions.DontRequireReceiver);
				GlobalUtils.InstantiateCheck(sparkEffect, shotHit.point, Quaternion.identity);
				return true;
			case "PvpCharacter":
				shotHit.collider.gameObject.SendMessage("OnDamage", 
				                                        new object[]{shotHit.point, Power, false}, 
				                                        SendMessageOptions.DontRequireReceiver);
				
				return true;
			case "WorldBoss":
				shotHit.collider.gameObject.SendMessage("OnDamage", 
				                                        new object[]{shotHit.point, Power, false}, 
				                                        SendMessageOptions.DontRequireReceiver);
				
				return true;
			case "EclipseBall":
				shotHit.collider.gameObject.SendMessage("OnDamage", 
				                                        new object[]{shotHit.point, Power, false}, 
				                                        SendMessageOptions.DontRequireReceiver);
				return true;
			case "SnakeDragonHead":
				// Snake dragon parts send damage to the object named SnakeDragon rather than to
				// the hit collider; head hits use a separate message.
				GameObject.Find("SnakeDragon").SendMessage("OnDamageHead", 
                                                        new object[]{shotHit.point, Power, false}, 
                                                        SendMessageOptions.DontRequireReceiver);
				return true;
			case "SnakeDragonArm":
				GameObject.Find("SnakeDragon").SendMessage("OnDamage", 
				                                        new object[]{shotHit.point, Power, shotHit.collider.gameObject.name}, 
				                                        SendMessageOptions.DontRequireReceiver);
				return true;

			// Any other tag counts as a miss.
			default:
				return false;
			}
		}
		
		return false;
	}
	
	// 캐릭터 별로 사용하는 총알 갯수 달라짐.
	public void UseBullect(int count){
		// 총알 수 지정된 갯수 보다 작을경우 처리 
		if (nowBulletCnt<count){
			// When fewer than count bullets remain, the count is raised to count first so the
			// result is 0, never negative; 2 left with count 3 gives 0.
			nowBulletCnt = count;
		}
		
		nowBulletCnt -= count;
		bulletCnt.text = nowBulletCnt.ToString();
		
		// 총알이 감소 처리가 끝난 이후.
		if (nowMagazineCnt>0&&nowBulletCnt<finalStatData.MaxBullet){
			// Switches the icon to ABLE when a spare exists and the magazine is no longer full; it
			// never turns the icon off here.
			ReloadIconCheck(RELOADICON_STATE.ABLE);
		}
	}
	
	
	/// <summary>
	/// Begins a reload only with a spare magazine and none already running, showing WAIT and
	/// locking skills and character switching until CallFixedUpdate completes it; reloadTime
	/// records the start. Without spares it sets the magazine cooldown and either switches to the
	/// next character or, in PvP, starts MatchingTeam's magazine cooldown.
	/// </summary>
	public void ReloadStart(){
		if (nowMagazineCnt > 0){
			if (bReloadPlay == false){
				bReloadPlay = true;

				ReloadIconCheck(RELOADICON_STATE.WAIT);

				reloadTime = Time.fixedTime;

				EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_GUNRELOAD);
			
				//1. 강화 내용 재사용 불가능하도록
				EasyFind<MatchingTeam>.instance.DisableSkill();
				//2. 캐릭터 UI 클릭 불가능
				EasyFind<MatchingTeam>.instance.CharacterIconDisable();
			}
		}else{
			// Only exactly zero spares triggers the cooldown; any other count falls through with
			// no effect.
			if (nowMagazineCnt == 0){
				bMagazineCoolTime = true;
				
				if(StaticObject.Instance.gamePage != StaticObject.GAME_PAGE.PVP)
				{
					EasyFind<MatchingTeam>.instance.ChangeNextCharacter();
				}
				else
				{
					EasyFind<MatchingTeam>.instance.PvpMazinCoolTime ();
				}
				
			}
		}
	}


	/// <summary>
	/// Decides whether a shot may fire on this call. A cooldown, an active reload or an empty
	/// magazine each refuse, and an empty magazine also starts a reload. Otherwise the interval
	/// shrinks by fixedDeltaTime per call, so with shotSpeed 0.1 and step 0.02 a shot is allowed
	/// about every fifth call.
	/// </summary>
	private bool ReloadCheck(){
		if (bMagazineCoolTime){
			// 총 탄창 초과 확인 후 다음 무기로 넘어가줄것!
			// 기존 무기를 다 쓰고 다음 무기를 사용할려는 순간 다음 무기가 없을때까지 제한.
			if(StaticObject.Instance.gamePage != StaticObject.GAME_PAGE.PVP)
			{
				EasyFind<MatchingTeam>.instance.CheckNextWeapon();			
			}

			return false;
		}
		
		if (bReloadPlay == true){
			return false;
		}
		
		if (nowBulletCnt == 0){
			ReloadStart();
			return false;
		}
		
		beforeShotTime -= Time.fixedDeltaTime;
		if (beforeShotTime <= 0f){
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Muzzle effect scale by attack type; magic and unlisted types use 1.
	/// </summary>
	public float ShotEffectSize(){
		if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.PISTOL){
			return 0.4f;
		}else if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.MACHINE ||
		          m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.GATLING){
			return 0.3f;
		}else if(m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SHOTGUN){
			return 0.6f;
		}else if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH ||
		          m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH2){
			return 0.6f;
		}else{
			return 1f;
		}
	}

	/// <summary>
	/// Crosshair sprite name by attack type; unlisted types get an empty name.
	/// </summary>
	public string ShotCrossHair(){
		if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.PISTOL){
			return "CrossHair_pistol";
		}else if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.MACHINE){
			return "CrossHair_machinegun";
		}else if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.GATLING){
			return "CrossHair_gatlingGun";
		}else if(m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SHOTGUN){
			return "CrossHair_shotgun";
		}else if (m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH ||
		          m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.SPLASH2){
			return "CrossHair_powerpistol";
		}else if(m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.LIGHTING_FISSURE ||
		         m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.AUTO_BOMB_Eff){
			return "CrossHair_Magician";
		}else{
			return string.Empty;
		}		
	}
	
	private void ShotEffect(Vector3 mPos, GameObject[] eff){
		// Plays the first child's animation on the current slot, moves the slot to the screen
		// position through GameCursor, then advances modulo 10, so eff needs at least ten entries.
		eff[shotNum].transform.GetChild(0).GetComponent<Animation>().Play();
		Transform tf = eff[shotNum].transform;
		EasyFind<GameCursor>.instance.WorldToUIPos(mPos, ref tf);
		shotNum = (++shotNum) % 10;
	}
	
	public void ReloadIconCheck(RELOADICON_STATE state){
		switch(state){
		case RELOADICON_STATE.OFF:
			reloadIconOn.gameObject.SetActive(false);
			reloadIconTime.gameObject.SetActive(false);
			break;
		case RELOADICON_STATE.ABLE:
			reloadIconOn.gameObject.SetActive(true);
			reloadIconTime.gameObject.SetActive(false);
			break;
		case RELOADICON_STATE.WAIT:
			reloadIconOn.gameObject.SetActive(false);
			reloadIconTime.gameObject.SetActive(true);
			break;
		}
	}
	
	public bool HaveBullet()
	{
		// False only when both the loaded magazine and the spares are at zero.
		return !(nowBulletCnt == 0 && 0 == nowMagazineCnt);
	}
	
	public void PlayerDamage(int damage)
	{
		// No clamping, so HP can go below zero; at or below zero the team switches to the next
		// character.
		nowHp_pvp -= damage;
		
		if(nowHp_pvp <= 0)
		{
			EasyFind<MatchingTeam>.instance.ChangeNextCharacter();
		}
	}
	
	// 플레이어 사망 처리
	public void PlayerDie()
	{
		EasyFind<GameCursor>.instance.setPlayState = false;
	}
	
	public void PlayerBattle(bool value)
	{
		bBattle = value;
	}

	public bool isLockOn(Vector3 mousePos){
		// Ray limited to 1000 units that skips NoShot; the target counts as locked on if
		// MatchingTeam accepts the hit with the flag false, where AttackMagic passes true.
		Ray ray = Camera.main.ScreenPointToRay(mousePos);
		RaycastHit Hit;
		
		int layerIdx = 1<<LayerMask.NameToLayer("NoShot");
		int layerMask = ~layerIdx;
		
		if (Physics.Raycast(ray.origin, ray.direction, out Hit, 1000f, layerMask)) {
			if(EasyFind<MatchingTeam>.instance.CheckAttackAble(Hit, false))
			{
				return true;
			}
		}

		return false;
	}

	public void AlphaTest(bool bWait, float _alpha, float t){
	}

	// 스플래시 스킬
	private void AttackSplash(Vector3 mPos, float waitT)
	{
		// Area attack: a hit of any tag spends a bullet, restarts the interval and hands a pooled
		// explosion, the hit point, ShotRange, the boosted power and waitT to MonsterManager.
		Ray mRay = Camera.main.ScreenPointToRay(mPos);
		int layerIdx = 1<<LayerMask.NameToLayer("NoShot");
		int layerMask = ~layerIdx;
		
		RaycastHit Hit;

		if (Physics.Raycast(mRay.origin, mRay.direction, out Hit, float.PositiveInfinity, layerMask)){
			beforeShotTime = shotSpeed;

			// 총알 상태애 따른 재장전 버튼 불빛
			
			if (finalStatData.MaxBullet == nowBulletCnt){
				// 장전할 강화가 있는지도 체크.
				if (nowMagazineCnt>0){
					ReloadIconCheck(RELOADICON_STATE.ABLE);
				}else{
					ReloadIconCheck(RELOADICON_STATE.OFF);
				}
				
			}
			int Power = finalStatData.Power;
			
			// 파워를 올려주는 스킬일경우
			if(EasyFind<MatchingTeam>.instance.powerUpRate != 0)
			{
				Power = Mathf.RoundToInt(finalStatData.Power + (finalStatData.Power * (EasyFind<MatchingTeam>.instance.powerUpRate*0.01f)));
			}
						
			bulletCnt.text = (--nowBulletCnt).ToString();
			
			// The slot is advanced and hidden before reuse, so the object is inactive when
			// CallExplosion receives it.
			expEffectIndex = (++expEffectIndex) % 10;
			expEffect[expEffectIndex].SetActive(false);
			
			// PlayManager is looked up by name on every shot.
			GameObject.Find("PlayManager").GetComponent<MonsterManager>().CallExplosion(expEffect[expEffectIndex], Hit.point, m_GogCharacterBase.ShotRange, Power, 1, true, waitT, false);
		}
	}


	// 마법형 스킬 추가
	private void AttackMagic(Vector3 mPos, float waitT){
		// Like AttackSplash, but the hit must pass CheckAttackAble(hit, true); a refused target
		// spends no bullet and leaves the interval open. The loaded prefab is passed instead of a
		// pooled object.
		Ray mRay = Camera.main.ScreenPointToRay(mPos);
		int layerIdx = 1<<LayerMask.NameToLayer("NoShot");
		int layerMask = ~layerIdx;
		
		RaycastHit Hit;
		
		if (Physics.Raycast(mRay.origin, mRay.direction, out Hit, float.PositiveInfinity, layerMask)){

			// 심층부는 타격 불가능하므로 리턴
			if(!EasyFind<MatchingTeam>.instance.CheckAttackAble(Hit, true))
			{
				return;
			}

			beforeShotTime = shotSpeed;
			
			// 총알 상태애 따른 재장전 버튼 불빛
			if (finalStatData.MaxBullet == nowBulletCnt){
				// 장전할 강화가 있는지도 체크.
				if (nowMagazineCnt>0){
					ReloadIconCheck(RELOADICON_STATE.ABLE);
				}else{
					ReloadIconCheck(RELOADICON_STATE.OFF);
				}
				
			}

			int Power = finalStatData.Power;

			if(EasyFind<MatchingTeam>.instance.powerUpRate != 0)
			{
				Power = Mathf.RoundToInt(finalStatData.Power + (finalStatData.Power * (EasyFind<MatchingTeam>.instance.powerUpRate*0.01f)));
			}
			
			bulletCnt.text = (--nowBulletCnt).ToString();
			
			GameObject.Find("PlayManager").GetComponent<MonsterManager>().CallExplosion(magicEffect, Hit.point, m_GogCharacterBase.ShotRange, Power, 1, false, waitT, false);
		}
	}
}
