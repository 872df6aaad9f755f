/*
 * Shoots automatically on each physics step while the toggle is on, the battle has started, no
 * wait pause is set and a main camera exists. A target given by SetTargetTr takes precedence.
 * Otherwise a random monster from MonsterManager is kept until CallMonsterDie or its deactivation
 * drops it, and its screen point goes to MatchingTeam.Attack.
 */
using UnityEngine;

// 자동 사격 토글: 켜져 있고 전투 중이면 가장 가까운(또는 지정된) 목표를 화면에서 조준해 계속 쏜다
public class AutoPlay : MonoBehaviour
{
	public bool bBattelStart = false;

	bool bAuto = false;
	bool bPause = false;		// 보스 교대 중 : 싸우는 보스가 맞을 수 없는 동안만 쏘지 않는다
	bool bWaitPause = false;
	Transform fixedTargetTr;
	Transform targetTr;
	Transform targetMonTr;
	MonsterManager monsterMgr;

	void Start()
	{
		monsterMgr = GameObject.Find("PlayManager").GetComponent<MonsterManager>();
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle)
			EventDelegate.Set(toggle.onChange, new EventDelegate.Callback(OnToggleChange));
	}

	void OnToggleChange()
	{
		bAuto = GetComponent<UIToggle>().value;
		EasyFind<GameCursor>.instance.AI_Play = bAuto;
	}

	public void SetTargetTr(Transform tr)
	{
		fixedTargetTr = tr;
	}

	public void SetWaitPauseToggle()
	{
		bWaitPause = !bWaitPause;
	}

	public void SetActivePause(bool bValue)
	{
		bPause = bValue;
	}

	public void CallMonsterDie(MonsterActor monAct)
	{
		if (targetMonTr == monAct.transform)
		{
			targetMonTr = null;
			targetTr = null;
		}
	}

	void FixedUpdate()
	{
		if (!bAuto || !bBattelStart || bWaitPause || null == Camera.main)
			return;
		if (bPause && monsterMgr.GetWorldBoss().IsUntoucherble)
			return;

		Transform aim = fixedTargetTr;
		if (null == aim)
		{
			// A new target is picked when either transform is missing or the tracked monster is no
			// longer active in the hierarchy.
			if (null == targetTr || null == targetMonTr || !targetMonTr.gameObject.activeInHierarchy)
			{
				targetMonTr = null;
				targetTr = monsterMgr.GetRandomMonsterTr(ref targetMonTr);
			}
			aim = targetTr;
		}
		if (null == aim)
			return;

		EasyFind<MatchingTeam>.instance.Attack(Camera.main.WorldToScreenPoint(aim.position));
	}
}
