/*
 * Shows or hides the shield effect object and replays its Animation when one is attached.
 */
using UnityEngine;

// 쉴드 스킬 화면 연출
public class Skill_Shield : MonoBehaviour
{
	public void ShieldPlay()
	{
		Animation anim = GetComponent<Animation>();
		if (anim)
			anim.Play();
	}

	public void ShieldOn(bool bOn)
	{
		gameObject.SetActive(bOn);
	}
}
