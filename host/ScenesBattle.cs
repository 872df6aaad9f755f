// The PVP, boss raid and world boss scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterBattle()
	{
		Engine.RegisterScene(StaticObject.SCENE_PVP, BuildPvp);
		// Only the boss raid gets GameStart and the raid result window.
		Engine.RegisterScene(StaticObject.SCENE_BOSSRAID, () => BuildBossFight(true, BuildEclipse));
		// The world boss missions' scenes (MissionTableManager worldboss_list SceneName, else StaticObject.SCENE_WORLDBOSS).
		Engine.RegisterScene(StaticObject.SCENE_WORLDBOSS, () => BuildBossFight(false, BuildEclipse));
		Engine.RegisterScene("Stage_1_Boss", () => BuildBossFight(false, BuildEclipse));
		Engine.RegisterScene("Stage_2_Boss", () => BuildBossFight(false, BuildEclipsePair));
		Engine.RegisterScene("Stage_3_Boss", () => BuildBossFight(false, BuildSnakeDragon));
	}

	// What the three battle scenes share: the play managers (tag PlayManager), the player (tag Player) on the path
	// PlayerPath_01 (two points, 6 apart) with its attack points and the main camera, the look point, the cursor, the
	// sounds (one clip per SOUNDIDX), an empty first line (Stage_01, SpawnGroup_1, BossEvent_1) and the battle HUD.
	static GameObject BuildBattleBase()
	{
		// The prefabs are made before the scene's roots.
		MonsterPrefabs();
		ShotEffectPrefab();
		ItemPrefabs();
		GameObject sound = Root("SoundManager", typeof(SoundManager));
		// One clip per SOUNDIDX value, named "Sfx0", "Sfx1", and so on.
		sound.GetComponent<SoundManager>().audioClips = Clips(Enum.GetValues(typeof(SOUNDIDX)).Length, "Sfx");
		GameObject cursor = Root("GameCursor", typeof(GameCursor), typeof(KillCombo), typeof(PointShot));
		Use(ref cursor.GetComponent<KillCombo>().comboLabel, Obj(cursor, "Combo/Label", typeof(UILabel)).GetComponent<UILabel>());
		GameObject path = Root("PlayerPath_01", typeof(RankTime));
		Obj(path, "Point_0").transform.position = new Vector3(0f, 1.5f, 0f);
		// The two path points lie 6 apart along z, at height 1.5.
		Obj(path, "Point_1").transform.position = new Vector3(0f, 1.5f, 6f);
		GameObject stage = Root("Stage_01");
		GameObject ground = Obj(stage, "Ground", typeof(BoxCollider));
		ground.tag = "Map";
		ground.layer = LayerMask.NameToLayer("Map");
		// The 0.2-high box centred at y -0.1 has its top at y 0. Centred at z 10, it spans x
		// -30..30 and z -20..40.
		ground.GetComponent<BoxCollider>().size = new Vector3(60f, 0.2f, 60f);
		ground.transform.position = new Vector3(0f, -0.1f, 10f);
		stage.SetActive(false);
		Root("SpawnGroup_1");
		Root("BossEvent_1");

		GameObject player = Player(typeof(PathMove), typeof(PlayerEvent));
		Obj(player, "Main Camera", typeof(MotionBlur));
		return PlayManagerAndHud(player);
	}

	static AudioClip[] Clips(int count, string name)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = new AudioClip { name = name + i };
		return clips;
	}

	// PVP: the opponent's team stands 12 ahead (tag PvpCharacter, shot at by the player's team), its skill slots in the HUD.
	static void BuildPvp()
	{
		GameObject ui = BuildBattleBase();
		for (int i = 0; i < 3; i++)
		{
			GameObject slot = Obj(ui, "GameUI/PvpSkill/Slot_" + i, typeof(UISprite), typeof(PvpSkillPlay));
			Obj(slot, "Sprite", typeof(UISprite));
			Obj(slot, "Mask", typeof(UISprite));
			Obj(slot, "Count", typeof(UILabel));
		}
		GameObject result = Prefab("Prefab/UI/ResultScene/PVP_Result", out bool fresh);
		// Children are added only on a fresh prefab, so they are not added again.
		if (fresh)
		{
			Obj(result, "Sprite_BG_Win", typeof(UISprite)).GetComponent<UISprite>().spriteName = "PVP_Win";
			Obj(result, "Sprite_BG_Lost", typeof(UISprite)).GetComponent<UISprite>().spriteName = "PVP_Lose";
			Obj(result, "BtnOK", typeof(UIButton), typeof(BoxCollider));
			Obj(result, "GameScore", typeof(UILabel));
			Obj(result, "TotalScore", typeof(UILabel));
		}
		GameObject enemy = Root("PvpEnemyTeam", typeof(BoxCollider), typeof(PvpEnemyTeam));
		enemy.tag = "PvpCharacter";
		// The team stands 12 ahead along z in a 2×4×2 box.
		enemy.transform.position = new Vector3(0f, 0f, 12f);
		enemy.GetComponent<BoxCollider>().size = new Vector3(2f, 4f, 2f);
		Activate();
	}

	// A boss fight (world boss or boss raid): the boss's warning and danger gauge in the HUD, the boss built by boss;
	// a boss raid also has "GameStart" with BossRaidManager, which reports the raid's end.
	static void BuildBossFight(bool raid, Action boss)
	{
		GameObject ui = BuildBattleBase();
		Obj(ui, "GameUI/AttackWarning", typeof(UISprite));
		Obj(ui, "GameUI/DangerGauge/TimeBar", typeof(UISprite));
		Obj(ui, "GameUI/DangerGauge/0_Sprite_BG", typeof(UISprite));
		if (raid)
		{
			Root("GameStart", typeof(BossRaidManager));
			GameObject result = Prefab("Prefab/UI/ResultScene/Raid_Result", out bool fresh);
			if (fresh)
				foreach (string page in new[] { "Sprite_BG_Win", "Sprite_BG_Lost" })
				{
					Obj(result, page, typeof(UISprite)).GetComponent<UISprite>().spriteName = page == "Sprite_BG_Win" ? "Raid_Win" : "Raid_Lose";
					Obj(result, page + "/BtnOK", typeof(UIButton), typeof(BoxCollider));
				}
		}
		// The boss's roots are made before Activate, so they wake with the rest of the scene.
		boss();
		Activate();
	}

	// An eclipse boss's path: its start, three circling patterns, the points of its second pattern and where it dies.
	static GameObject EclipsePath(string name, float z)
	{
		GameObject path = Root(name);
		Obj(path, "StartPoint").transform.position = new Vector3(0f, 30f, z + 30f);
		for (int p = 0; p < 3; p++)
		{
			GameObject pattern = Obj(path, "Pattern_" + p, typeof(WayPointMove));
			for (int i = 0; i < 4; i++)
				Obj(pattern, "Point_" + i).transform.position = new Vector3(i % 2 == 0 ? -6f : 6f, 6f + p, z + (i < 2 ? 0f : 6f));
		}
		Obj(path, "Pattern2Point").transform.position = new Vector3(0f, 4f, z);
		// This point's z is fixed at 8 and does not follow z.
		Obj(path, "Pattern2Point2").transform.position = new Vector3(0f, 2f, 8f);
		Obj(path, "Pattern2Point3").transform.position = new Vector3(0f, 6f, z + 4f);
		Obj(path, "Pattern2Point4").transform.position = new Vector3(0f, 4f, z - 2f);
		Obj(path, "BattlePoint").transform.position = new Vector3(0f, 0f, z);
		Obj(path, "RefugePoint").transform.position = new Vector3(0f, 0f, z + 20f);
		Obj(path, "DiePoint").transform.position = new Vector3(0f, 0f, z + 4f);
		return path;
	}

	// The eclipse's body (tag WorldBoss: a shot reaches the boss it hits): effects, the ball launch points; "eclipse", to
	// which GogCharacterAct sends every EclipseMask hit, also carries the mask that takes the shots (tag EclipseMask).
	static GameObject EclipseBody(string name, Type boss, int clips)
	{
		GameObject go = Root(name, boss, typeof(Animation), typeof(SphereCollider));
		go.tag = "WorldBoss";
		foreach (string fx in new[] { "Eclips_Thunder", "Eclips_Turn", "Wind" })
			Obj(go, fx).SetActive(false);
		// Only a body named "eclipse" gets the mask.
		if (name == "eclipse")
		{
			GameObject mask = Obj(go, "Mask", typeof(SphereCollider));
			mask.tag = "EclipseMask";
			mask.GetComponent<SphereCollider>().radius = 2f;
		}
		foreach (int n in new[] { 4, 8, 16 })
		{
			GameObject point = Obj(go, "Point" + n, typeof(EclipseBallPattern));
			for (int i = 0; i < n; i++)
				Obj(point, "P" + i).transform.localPosition = Quaternion.Euler(0f, 0f, 360f * i / n) * new Vector3(1.5f, 0f, 0f);
		}
		if (clips > 0)
			go.GetComponent(boss).GetType().GetField("audioClips").SetValue(go.GetComponent(boss), Clips(clips, name));
		return go;
	}

	static void BuildEclipse()
	{
		EclipsePath("Eclipse_Path", 20f);
		EclipseBody("eclipse", typeof(WorldBoss_Eclipse), 6);
	}

	// The sky eclipse opens the fight and calls in the ground eclipse; they take turns.
	static void BuildEclipsePair()
	{
		GameObject sky = EclipsePath("EclipseSky_Path", 20f);
		// the sky eclipse's three ways out of the fight (RefugePoint<i>1, then <i>2), up and away from the line of fire
		for (int i = 1; i <= 3; i++)
			for (int j = 1; j <= 2; j++)
				Obj(sky, "RefugePoint" + i + j).transform.position = new Vector3((i - 2) * 10f * j, 10f * j, 30f + 10f * j);
		EclipsePath("EclipseGround_Path", 16f);
		// Named "eclipse", so the sky body carries the mask and the clips, and the ground body has
		// neither.
		EclipseBody("eclipse", typeof(WorldBoss_EclipseSky), 6);
		EclipseBody("eclipse_ground", typeof(WorldBoss_EclipseGround), 0);
	}

	// The snake dragon rises ahead; its head and four tentacle tips (tags SnakeDragonHead / SnakeDragonArm) take the shots,
	// and its monster groups wait in SpawnGroup_1.
	static void BuildSnakeDragon()
	{
		GameObject go = Root("SnakeDragon", typeof(WorldBoss_SnakeDragon), typeof(Animation));
		go.transform.position = new Vector3(0f, 0f, 20f);
		GameObject head = Obj(go, "Bone_Head/Bone_tongue_01", typeof(SphereCollider));
		head.tag = "SnakeDragonHead";
		head.transform.position = new Vector3(0f, 4f, 18f);
		for (int i = 1; i <= 4; i++)
		{
			GameObject arm = Obj(go, string.Format("Bone_Tentacle_0{0}_tooth/Cube{0}", i), typeof(BoxCollider));
			arm.tag = "SnakeDragonArm";
			// Tips stand 3 apart: x -4.5, -1.5, 1.5, 4.5.
			arm.transform.position = new Vector3(i * 3f - 7.5f, 2f, 16f);
			Obj(go, string.Format("NewBoss_Tentacle_0{0}", i), typeof(SkinnedMeshRenderer));
			Obj(go, string.Format("NewBoss_Tentacle_0{0}_h", i), typeof(SkinnedMeshRenderer));
			// the monsters it calls when a tentacle falls (not met on the player's path)
			GameObject group = Obj(loading.Find(g => g.name == "SpawnGroup_1"), i + "_MonsterGroup", typeof(SpawnGroup));
			group.GetComponent<SpawnGroup>().pathPoint = -1;
			// Groups are at x -3, -1, 1, 3, z 12.
			group.transform.position = new Vector3(i * 2f - 5f, 0f, 12f);
			GameObject spawn = Obj(group, "Spawn_0", typeof(Spawn));
			spawn.GetComponent<Spawn>().MonsterSN = Spawn.MONSTER_INDEX.MON_WORKER_1;
			// Spawns face -z, toward the player's path at z 0..6.
			spawn.transform.rotation = Quaternion.LookRotation(Vector3.back);
		}
	}
}
