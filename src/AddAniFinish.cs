using UnityEngine;

// 연출용 캐릭터 모델: 한 번만 하는 동작(select)이 끝나면 AniFinish 이벤트로 idle 로 돌아간다.
public class AddAniFinish : MonoBehaviour
{
	static readonly string[] ONCE_CLIPS = { "select_01", "select_02" };

	void Start()
	{
		Animation ani = GetComponent<Animation>();
		foreach (string clipName in ONCE_CLIPS)
		{
			AnimationClip clip = ani.GetClip(clipName);
			if (clip == null)
				continue;

			AnimationEvent aniEvent = new AnimationEvent();
			aniEvent.functionName = "AniFinish";
			aniEvent.time = clip.length;
			clip.AddEvent(aniEvent);
		}
	}

	void AniFinish()
	{
		GetComponent<Animation>().CrossFade("idle");
	}
}
