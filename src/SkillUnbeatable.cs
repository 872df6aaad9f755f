/*
 * Plays the invincibility skill character, and Init must run before SkillStart: it finds the
 * player, ensures a NavMeshAgent and creates the effect hidden under the main camera. SkillStart
 * places the character at the player's attack point and starts a chain of Invoke timers. Halfway
 * through the "concen" clip the effect shows and MatchingTeam.isNoDamage is set for the skill
 * duration. Just after the clip ends the character runs back and is deactivated.
 */
using UnityEngine;
using System.Collections;

// 무적 스킬: 스킬 캐릭터가 플레이어 옆으로 나와 기를 모으면 정해진 시간 동안 플레이어가 데미지를 받지 않는다
public class SkillUnbeatable : MonoBehaviour
{
	NavMeshAgent nvAgent;
	PlayerEvent playerEvent;
	GameObject eff;
	float skillDurationTime;

	public void Init()
	{
		playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();
		nvAgent = gameObject.GetComponent<NavMeshAgent>();
		if (null == nvAgent)
			nvAgent = gameObject.AddComponent<NavMeshAgent>();
		nvAgent.angularSpeed = 999f;
		eff = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/SkillUnbeatable", "Unbeatable", Camera.main.transform);
		eff.SetActive(false);
	}

	public void SkillStart(float dt, int pow, float y)
	{
		nvAgent.enabled = false;
		skillDurationTime = dt;
		GetComponent<Animation>().CrossFade("concen");
		GetComponent<Animation>().CrossFadeQueued("Stand");

		float aniTime = GetComponent<Animation>()["concen"].length;
		// Example: with a 2 s "concen" clip, invincibility starts at 1 s and the return run at 2.2
		// s; the off timer counts dt from the 1 s mark.
		Invoke("UnbeatableOn", aniTime * 0.5f);
		Invoke("ReturnCharacter", aniTime + 0.2f);

		Vector3 pos = playerEvent.AttackPoint0.position;
		Vector3 forward = playerEvent.AttackPoint0.position + playerEvent.transform.forward;
		// In infinity mode both the stand point and the look point are pushed 2 units further
		// along the player's forward.
		if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.INFINITY)
		{
			pos += playerEvent.transform.forward * 2f;
			forward += playerEvent.transform.forward * 2f;
		}
		pos.y = y;
		forward.y = y;
		transform.position = pos;
		transform.LookAt(forward);
		nvAgent.enabled = true;
	}

	void UnbeatableOn()
	{
		eff.SetActive(true);
		EasyFind<MatchingTeam>.instance.isNoDamage = true;
		Invoke("UnbeatableOff", skillDurationTime);
	}

	void UnbeatableOff()
	{
		eff.SetActive(false);
		EasyFind<MatchingTeam>.instance.isNoDamage = false;
	}

	void ReturnCharacter()
	{
		// The run target is 2 units behind the attack point and 1 unit lower; HideMode deactivates
		// the object 0.5 s after the run starts, whether it has arrived or not.
		Vector3 pos = playerEvent.AttackPoint0.position - playerEvent.AttackPoint0.forward * 2f;
		pos.y -= 1;
		transform.LookAt(pos);
		nvAgent.destination = pos;
		GetComponent<Animation>().Play("Run");
		Invoke("HideMode", 0.5f);
	}

	void HideMode()
	{
		if (nvAgent.enabled)
			nvAgent.Stop();
		gameObject.SetActive(false);
	}
}
