using UnityEngine;

// 머리(약점) 명중: 횟수를 세고 연출을 보여준다
public class PointShot : EasyFind<PointShot>
{
	int count = 0;

	public int PointShotScore
	{
		get { return count * 10; }
	}

	public void PlayAni()
	{
		count++;
		Animation anim = GetComponent<Animation>();
		if (anim)
			anim.Play();
	}
}
