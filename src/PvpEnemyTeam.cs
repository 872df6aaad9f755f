using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//! PVP 의 상대 팀. StaticObject.pvpStartInfo 의 캐릭터들로 (무기 캐릭터는 차례로 모델이 되어 플레이어를 쏘고,
//! 스킬 캐릭터는 PvpSkillPlay 슬롯에 들어간다) 싸운다. 체력은 팀 캐릭터 체력의 합, 0 이 되면 플레이어의 승리.
//! 이 오브젝트 (태그 "PvpCharacter", 콜라이더) 가 총에 맞는 상대의 자리이고 pvpModel 이다.
public class PvpEnemyTeam : EasyFind<PvpEnemyTeam>
{
	List<GogCharacterBase> listWeapon = new List<GogCharacterBase>();
	List<GogCharacterBase> listSkill = new List<GogCharacterBase>();
	int currentIndex = 0;
	GameObject model;

	PlayerEvent playerEvent;
	AutoPlay autoPlay;

	public int maxHP;
	public int nowHP;

	bool battlePlayNow = false;
	bool bStarted = false;
	bool bEnd = false;
	int bullet;
	float shotSpeedRate = 1f;		//!< 불릿타임 동안 발사 간격 배율

	int shieldPower = 0;			//!< 쉴드 : 이만큼의 데미지를 먼저 막는다

	public float powerUpRate { get; set; }		//!< 공격력 상승 % (스킬)
	public float CoolTimeRate { get; set; }		//!< 재장전 속도 상승 % (스킬)
	public int DefenceUpRate { get; set; }		//!< 받는 데미지 감소 % (스킬)
	public bool SkillBeatable { get; set; }		//!< 무적 (스킬)

	public bool BattlePlayNow { get { return battlePlayNow; } set { battlePlayNow = value; } }

	public Transform pvpModel { get { return transform; } }

	void Start()
	{
		playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();
		GameObject autoPlayGo = GameObject.Find("AutoPlay");
		if (autoPlayGo)
			autoPlay = autoPlayGo.GetComponent<AutoPlay>();

		PVPStartInfo info = Singleton<StaticObject>.Instance.pvpStartInfo;
		if (info != null)
		{
			foreach (PVPCharacterWithEquip c in info.character_list)
			{
				maxHP += c.character.MaxHP_notUse;
				if (c.character.CharacterType == GogCharacterBase.CHAR_TYPE.WEAPON)
					listWeapon.Add(c.character);
				else if (c.character.CharacterType == GogCharacterBase.CHAR_TYPE.SKILL)
					listSkill.Add(c.character);
			}
		}
		nowHP = maxHP;

		Vector3 look = playerEvent.transform.position;
		look.y = transform.position.y;
		transform.LookAt(look);

		// 상대의 스킬 슬롯
		PvpSkillPlay[] slots = FindObjectsOfType<PvpSkillPlay>();
		for (int i = 0; i < slots.Length && i < listSkill.Count; i++)
			slots[i].SetSkillData(listSkill[i]);

		if (listWeapon.Count > 0)
			SetWeapon(0);
	}

	void Update()
	{
		if (bStarted || listWeapon.Count == 0) return;

		// 플레이어 팀의 전투가 시작되면 (MatchingTeam.SetBattleState -> AutoPlay.bBattelStart) 상대도 싸운다
		if (autoPlay && autoPlay.bBattelStart)
		{
			bStarted = true;
			battlePlayNow = true;
			autoPlay.SetTargetTr(pvpModel);		// 플레이어 팀의 자동 사격은 상대를 겨눈다
			StartCoroutine("ShotPlay");
		}
	}

	void SetWeapon(int idx)
	{
		currentIndex = idx;
		if (model) Destroy(model);

		GogCharacterBase weapon = listWeapon[currentIndex];
		model = GlobalUtils.CreateInstCharacter(weapon, "Prefab/Character/" + weapon.FileName, transform);
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.identity;
		model.GetComponent<Animation>().Play("idle");

		bullet = weapon.MaxBullet_base;
	}

	//! 현재 무기 캐릭터로 플레이어를 쏜다. 탄창이 비면 재장전하며 다음 캐릭터로 바꾼다.
	IEnumerator ShotPlay()
	{
		while (battlePlayNow && nowHP > 0)
		{
			GogCharacterBase weapon = listWeapon[currentIndex];
			yield return new WaitForSeconds(Mathf.Max(0.1f, weapon.ShotSpeed_base) * shotSpeedRate);
			MatchingTeam team = EasyFind<MatchingTeam>.instance;
			if (!battlePlayNow || (team && team.isNoDamage)) continue;

			model.GetComponent<Animation>().CrossFade("shot");
			int damage = Mathf.RoundToInt(weapon.Power_base + weapon.Power_base * powerUpRate * 0.01f);
			playerEvent.AttackHit("ShotCrash", damage, transform);

			if (--bullet <= 0)
			{
				model.GetComponent<Animation>().CrossFade("reload");
				float reload = weapon.ReloadBulletDelay_base;
				reload -= reload * CoolTimeRate * 0.01f;
				yield return new WaitForSeconds(Mathf.Max(0.1f, reload));
				SetWeapon((currentIndex + 1) % listWeapon.Count);
			}
		}
	}

	//! 플레이어의 총에 맞음 : { 위치, 데미지, false }
	void OnDamage(object[] _params)
	{
		Damage((int)_params[1]);
	}

	//! 플레이어 스킬 데미지 (AttackDamage)
	public void SkillDamage(Vector3 pos, int damage, bool bEffect, GameObject eff)
	{
		if (eff)
			GlobalUtils.InstantiateCheck(eff, pvpModel.position, Quaternion.identity);
		Damage(damage);
	}

	//! 플레이어 스킬 데미지 (ElectricShock) : { 위치, 데미지, bool, 이펙트 }
	public void SkillDamage(object[] _params)
	{
		GameObject eff = _params.Length > 3 ? _params[3] as GameObject : null;
		SkillDamage((Vector3)_params[0], (int)_params[1], (bool)_params[2], eff);
	}

	void Damage(int damage)
	{
		if (bEnd || nowHP <= 0 || SkillBeatable) return;

		damage -= Mathf.RoundToInt(damage * DefenceUpRate * 0.01f);
		if (shieldPower > 0)
		{
			int block = Mathf.Min(shieldPower, damage);
			shieldPower -= block;
			damage -= block;
		}
		if (damage <= 0) return;

		nowHP = Mathf.Max(0, nowHP - damage);
		if (nowHP == 0)
			Die();
	}

	void Die()
	{
		bEnd = true;
		battlePlayNow = false;
		StopAllCoroutines();
		if (model) model.GetComponent<Animation>().CrossFade("die");

		if (EasyFind<MatchingTeam>.instance)
			EasyFind<MatchingTeam>.instance.SetBattleState(false);
		playerEvent.GameEnd();
	}

	//! 불릿타임 : 상대의 발사 간격이 늘어난다
	public void SetShotSpeed()
	{
		shotSpeedRate = EasyFind<MatchingTeam>.instance.bulletTimeSpeed;
	}

	public void InitShotSpeed()
	{
		shotSpeedRate = 1f;
	}

	public void SetSheldPower(int power)
	{
		shieldPower = power;
	}

	//! 상대의 스킬 슬롯이 스킬을 썼을때 : 모델이 스킬 동작을 한다
	public void SkillPlay()
	{
		if (model) model.GetComponent<Animation>().CrossFade("select_01");
		if (model) model.GetComponent<Animation>().CrossFadeQueued("idle");
	}

	//! 플레이어가 캐릭터를 바꿨을때
	public void ChangePlayerCharacterState(string fileName, int star)
	{
		GlobalUtils.DebugLog("PvpEnemyTeam : player character " + fileName + " star " + star);
	}
}
