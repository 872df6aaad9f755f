// The stage scenes and the result screen loaded over them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterStage()
	{
		// The mission table's stages (SceneName, else StaticObject.SCENE_STAGE): Stage_1 runs the lines 1 and 2.
		Engine.RegisterScene(StaticObject.SCENE_STAGE, () => BuildStage(Line(1, new[] { 1, 1 }, new[] { 1, 2 })));
		Engine.RegisterScene("Stage_1", () => BuildStage(Line(1, new[] { 1, 1 }, new[] { 1, 2 }), Line(2, new[] { 2, 2 }, new[] { 1, 2, 2 })));
		Engine.RegisterScene("Stage_Result", BuildStageResult);
	}

	// One execution line of a stage: its number and, for each stop of the player's path after the start, the MonsterSNs met there.
	static int[][] Line(int number, params int[][] groups)
	{
		List<int[]> line = new List<int[]> { new[] { number } };
		line.AddRange(groups);
		return line.ToArray();
	}

	// A stage: per line N the player's path PlayerPath_0N (start and one stop per group, 10 apart), the stage's objects
	// Stage_0N, the monster groups SpawnGroup_N and BossEvent_N; the play managers, the player and its look point, the
	// team and the battle HUD that PlayManager, MonsterManager, PathMove and MatchingTeam find by name.
	static void BuildStage(params int[][][] lines)
	{
		Root("SoundManager", typeof(SoundManager));
		Root("GameCursor", typeof(GameCursor), typeof(KillCombo), typeof(PointShot));
		foreach (int[][] line in lines)
		{
			int n = line[0][0];
			GameObject path = Root(string.Format("PlayerPath_{0:00}", n), typeof(RankTime));
			Root(string.Format("Stage_{0:00}", n)).SetActive(false);
			GameObject groups = Root("SpawnGroup_" + n);
			for (int i = 0; i < line.Length; i++)
			{
				Obj(path, "Point_" + i).transform.position = new Vector3(0f, 0f, 10f * i);
				if (i == 0)
					continue;
				GameObject group = Obj(groups, "Group_" + i, typeof(SpawnGroup));
				group.GetComponent<SpawnGroup>().pathPoint = i;
				group.transform.position = new Vector3(0f, 0f, 10f * i + 5f);
				for (int m = 0; m < line[i].Length; m++)
				{
					GameObject spawn = Obj(group, "Spawn_" + m, typeof(Spawn));
					spawn.GetComponent<Spawn>().MonsterSN = (Spawn.MONSTER_INDEX)line[i][m];
					spawn.transform.localPosition = new Vector3(2f * m - line[i].Length + 1f, 0f, 0f);
				}
			}
			Root("BossEvent_" + n);
		}

		GameObject player = Root("Player", typeof(PathMove), typeof(PlayerEvent));
		player.tag = "Player";
		GameObject look = Root("Look", typeof(Look));
		look.transform.position = new Vector3(0f, 1.5f, 5f);
		Root("Front");
		Root("ObjctHouse");
		GameObject play = Root("PlayManager", typeof(PlayManager), typeof(MonsterManager), typeof(ResourceLoadManager), typeof(GameObjectListPool));
		PlayManager pm = play.GetComponent<PlayManager>();
		Use(ref pm.player, player.GetComponent<PathMove>());
		Use(ref pm.look, look.GetComponent<Look>());

		GameObject ui = Root("UI Root", typeof(MatchingTeam));
		Obj(ui, "Camera", typeof(Camera), typeof(UICamera));
		Obj(ui, "GameUI/Effect");
		Obj(ui, "GameUI/ScoreValue", typeof(UILabel));
		Obj(ui, "GameUI/UICoin/Label", typeof(UILabel));
		Obj(ui, "GameUI/BossHP/BossBar", typeof(UISprite));
		Obj(ui, "GameUI/BossHP/BossValue", typeof(UILabel));
		Obj(ui, "GameUI/CrossHair", typeof(UISprite));
		Obj(ui, "GameUI/MagazinCount", typeof(UILabel));
		Obj(ui, "GameUI/BulletCount", typeof(UILabel));
		Obj(ui, "GameUI/Reload", typeof(UISprite));
		Obj(ui, "GameUI/Bullet", typeof(UISprite));
		Obj(ui, "GameUI/ReloadOn/ReloadTime");
		Obj(ui, "GameUI/ShotEffect");
		Obj(ui, "GameUI/AutoPlay", typeof(UIToggle), typeof(AutoPlay));
		Activate();
	}

	// The result screen, loaded over the stage (PlayManager: LoadLevelAdditive): GameResultManager fills ResultPop.
	static void BuildStageResult()
	{
		Root("ResultPop");
		Root("GameResultManager", typeof(GameResultManager));
		Activate();
	}
}
