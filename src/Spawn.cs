using UnityEngine;
using System.Collections;

// 스폰 지점: 나올 몬스터와 그 능력치. 능력치가 비어 있으면 몬스터 테이블 값을 쓴다.
public class Spawn : MonoBehaviour
{
	// 몬스터 테이블 개수 + 1 (MonsterTableManager 가 테이블을 읽을 때 설정)
	public static int MonsterCount;

	// 몬스터 테이블의 MonsterSN 과 같은 순서 (13, 23, 28, 44 는 월드 보스: SnakeDragon, Eclipse, EclipseSky, EclipseGround)
	public enum MONSTER_INDEX
	{
		MON_NONE = 0,
		MON_WORKER_1, MON_GUARD, MON_GUARD2, MON_GUARD3, MON_RAT, MON_WORKER_2, MON_BOMB, MON_STUDENT, MON_BOMB2, MON_BOMB3,
		MON_SWORD, MON_DEBU, MON_DEBU_2 = 14, MON_DEBU_3, MON_WORKER_HANG1, MON_WORKER_HANG2, MON_WORKER_CRAWL1, MON_WORKER_CRAWL2, MON_FLEA1, MON_FLEA2,
		MON_GARGOYLE, MON_GARGOYLE2 = 24, MON_TEACHER, MON_FLEA3, MON_CYCLOPS1, MON_CYCLOPS2 = 29, MON_CYCLOPS3, MON_MINIWORM1, MON_MINIWORM2, MON_TEACHER2,
		MON_TEACHER3, MON_TEACHER4, MON_RATBOT1, MON_RATBOT2, MON_GARGOYLE3, MON_GARGOYLE4, MON_BOMB4, MON_BOMB5, MON_SWORD2, MON_ECLIPSE_A,
		MON_ECLIPSE_B = 45, MON_ECLIPSE_C, MON_ECLIPSE_D,
	}

	public MONSTER_INDEX MonsterSN = MONSTER_INDEX.MON_NONE;
	public int maxHP;
	public int Damage;
	public int Damage2;
	public float RunSpeed;
	public float AttackDelay;
	public float battleDist;
	public float attackDist;
	public float raiseUp;
	public int score;
	public bool attackAble = true;
	public bool unbeatable = false;

	// 비어 있는 값을 몬스터 테이블에 이번 미션의 레벨을 적용한 값으로 채운다
	public void SetData()
	{
		GogMonsterBase table = Singleton<Tablesmanager>.Instance.m_MonsterTableManager.GetMonsterTable((int)MonsterSN);
		if (null == table)
			return;

		StaticObject so = Singleton<StaticObject>.Instance;
		MissionTableManager.Mission mission = (so.gamePage == StaticObject.GAME_PAGE.INFINITY) ? so.InfinityMission
			: Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetMission(so.SelectWorldID, so.SelectDiffultID, so.SelectMissionID);
		GogMonsterInfo info = new GogMonsterInfo();
		info.SetLevel(table, (null != mission) ? mission.Level : 1);

		if (maxHP == 0)			maxHP = info.m_GogLevelUpdateData.MaxHP;
		if (Damage == 0)		Damage = info.m_GogLevelUpdateData.Damage1;
		if (Damage2 == 0)		Damage2 = info.m_GogLevelUpdateData.Damage2;
		if (RunSpeed == 0)		RunSpeed = info.m_GogLevelUpdateData.MoveSpeed;
		if (AttackDelay == 0)	AttackDelay = info.m_GogLevelUpdateData.AttackDelay;
		if (battleDist == 0)	battleDist = table.BattleDistance;
		if (attackDist == 0)	attackDist = table.AttackDistance;
		if (score == 0)			score = maxHP;
	}
}
