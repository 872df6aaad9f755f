using UnityEngine;
using System.Collections;

//! 미션의 보스 이벤트 ("BossEvent_N" 아래 "BossSpawn", "BossBattle").
//! BossSpawn : 미리 만들어 둘 보스 몬스터 번호와 위치. BossBattle : 보스 등장 카메라 연출과 경고 연출.
public class BossEvent : MonoBehaviour
{
	public int[] spawnMonArr = new int[0];		//!< 미리 만들어 둘 몬스터 번호 (MonsterSN)
	public GameObject cameraPlay;				//!< 보스 등장 카메라
	public float cameraTime = 3f;				//!< 카메라 연출 시간
	public GameObject warning;					//!< 보스 경고 UI
	public float warningTime = 2f;				//!< 경고 연출 시간

	bool bPlay = false;

	public int[] GetSpawnMonArr()
	{
		return spawnMonArr;
	}

	public Vector3 GetVecPos()
	{
		return transform.position;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
			BossPlay();
	}

	//! 플레이어가 보스 앞에 도착 : 카메라 연출과 경고 연출이 모두 끝나면 MonsterManager 가 보스전을 시작한다.
	public void BossPlay()
	{
		if (bPlay) return;
		bPlay = true;

		MonsterManager monsterMgr = GameObject.Find("PlayManager").GetComponent<MonsterManager>();
		StartCoroutine(CameraPlay(monsterMgr));
		StartCoroutine(WarningPlay(monsterMgr));
	}

	IEnumerator CameraPlay(MonsterManager monsterMgr)
	{
		if (cameraPlay) cameraPlay.SetActive(true);
		yield return new WaitForSeconds(cameraTime);
		if (cameraPlay) cameraPlay.SetActive(false);

		monsterMgr.BossOnComplete(false);
	}

	IEnumerator WarningPlay(MonsterManager monsterMgr)
	{
		EasyFind<SoundManager>.instance.PlaySfxForLoop(true, SOUNDIDX.BGM_BOSS);
		if (warning) warning.SetActive(true);
		yield return new WaitForSeconds(warningTime);
		if (warning) warning.SetActive(false);

		monsterMgr.BossOnComplete(true);
	}
}
