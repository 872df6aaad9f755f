using UnityEngine;

// 로비 캐릭터 모델: 재생 중인 동작이 없으면 idle 을 재생한다.
public class AniModel : MonoBehaviour
{
	Animation mAni;

	void Start()
	{
		mAni = GetComponent<Animation>();
	}

	void Update()
	{
		if (mAni != null && !mAni.isPlaying)
			mAni.Play("idle");
	}
}
