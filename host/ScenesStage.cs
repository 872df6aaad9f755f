// The stage scenes and the result screen loaded over them, with the prefabs they load (monsters, coin, result popup).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterStage()
	{
		// The mission table's stages (SceneName, else StaticObject.SCENE_STAGE): Stage_1 runs the lines 1 and 2.
		Engine.RegisterScene(StaticObject.SCENE_STAGE, () => BuildStage(Line(1, new[] { 1, 1 }, new[] { 1, 2 })));
		Engine.RegisterScene("Stage_1", () => BuildStage(Line(1, new[] { 1, 1 }, new[] { 1, 2 }), Boss(3, Line(2, new[] { 2, 2 }, new[] { 1, 2, 2 }))));
		// Stage_2 (world 2, missions 201-204): every other monster kind of the table, by MonsterSN, two a stop; the hanging workers'
		// spawn points are up on a beam and the crawling ones' on the ceiling (Spawn.raiseUp).
		Engine.RegisterScene("Stage_2", () =>
		{
			BuildStage(Line(1, new[] { 4, 5 }, new[] { 6, 7 }, new[] { 8, 9 }, new[] { 10, 11 }, new[] { 12, 14 }),
				Line(2, new[] { 15, 16 }, new[] { 17, 18 }, new[] { 19, 20 }, new[] { 21, 22 }, new[] { 24, 25 }),
				Line(3, new[] { 26, 27 }, new[] { 29, 30 }, new[] { 31, 32 }, new[] { 33, 34 }, new[] { 35, 36 }),
				Line(4, new[] { 37, 38 }, new[] { 39, 40 }, new[] { 41, 42 }, new[] { 43, 45 }, new[] { 46, 47 }));
			foreach (Spawn spawn in UnityEngine.Object.FindObjectsOfType<Spawn>())
				if (spawn.MonsterSN >= Spawn.MONSTER_INDEX.MON_WORKER_HANG1 && spawn.MonsterSN <= Spawn.MONSTER_INDEX.MON_WORKER_CRAWL2)
					spawn.raiseUp = spawn.MonsterSN >= Spawn.MONSTER_INDEX.MON_WORKER_CRAWL1 ? 3f : 1.5f;
		});
		Engine.RegisterScene("Stage_Result", BuildStageResult);
	}

	// One execution line of a stage: its number and, for each stop of the player's path after the start, the MonsterSNs met there.
	static int[][] Line(int number, params int[][] groups)
	{
		List<int[]> line = new List<int[]> { new[] { number } };
		line.AddRange(groups);
		return line.ToArray();
	}

	// A line with a mission boss (its MonsterSN) at the end of the path: one more stop, with no group, before the boss.
	static int[][] Boss(int monsterSN, int[][] line)
	{
		List<int[]> boss = new List<int[]>(line) { new int[0] };
		boss[0] = new[] { line[0][0], monsterSN };
		return boss.ToArray();
	}

	// A stage: per line N the player's path PlayerPath_0N (start and one stop per group, 10 apart, at eye height), the stage's
	// objects Stage_0N (its ground, tag and layer Map, and BossEvent_N), the monster groups SpawnGroup_N (a group a little ahead of
	// its stop); the play managers, the player with its camera, attack points and look point, the team (MatchingTeam)
	// and the battle HUD that PlayManager, MonsterManager, PathMove and MatchingTeam find by name.
	static void BuildStage(params int[][][] lines)
	{
		MonsterPrefabs();
		ShotEffectPrefab();
		ItemPrefabs();

		GameObject sound = Root("SoundManager", typeof(SoundManager));
		SoundManager sm = sound.GetComponent<SoundManager>();
		sm.audioClips = new AudioClip[Enum.GetValues(typeof(SOUNDIDX)).Length];
		for (int i = 0; i < sm.audioClips.Length; i++)
			sm.audioClips[i] = Resources.Load<AudioClip>("Sound/" + (SOUNDIDX)i);

		GameObject cursor = Root("GameCursor", typeof(GameCursor), typeof(KillCombo), typeof(PointShot));
		Use(ref cursor.GetComponent<KillCombo>().comboLabel, Obj(cursor, "Combo/Label", typeof(UILabel)).GetComponent<UILabel>());

		foreach (int[][] line in lines)
		{
			int n = line[0][0];
			GameObject path = Root(string.Format("PlayerPath_{0:00}", n), typeof(RankTime));
			GameObject stage = Root(string.Format("Stage_{0:00}", n));
			GameObject ground = Obj(stage, "Ground", typeof(BoxCollider));
			ground.tag = "Map";
			ground.layer = LayerMask.NameToLayer("Map");
			ground.GetComponent<BoxCollider>().size = new Vector3(40f, 0.2f, 10f * line.Length + 20f);
			ground.transform.position = new Vector3(0f, -0.1f, 5f * line.Length);
			loading.Remove(stage);		// inactive until the play starts on its line (PathMove.InitStageActive)
			GameObject groups = Root("SpawnGroup_" + n);
			for (int i = 0; i < line.Length; i++)
			{
				Obj(path, "Point_" + i).transform.position = new Vector3(0f, 1.5f, 10f * i);
				if (i == 0)
					continue;
				GameObject group = Obj(groups, "Group_" + i, typeof(SpawnGroup));
				group.GetComponent<SpawnGroup>().pathPoint = i;
				group.transform.position = new Vector3(0f, 0f, 10f * i + 4.5f);
				for (int m = 0; m < line[i].Length; m++)
				{
					GameObject spawn = Obj(group, "Spawn_" + m, typeof(Spawn));
					spawn.GetComponent<Spawn>().MonsterSN = (Spawn.MONSTER_INDEX)line[i][m];
					spawn.transform.localPosition = new Vector3(2f * m - line[i].Length + 1f, 0f, 0f);
					spawn.transform.rotation = Quaternion.LookRotation(Vector3.back);
				}
			}
			GameObject bossEvent = Obj(stage, "BossEvent_" + n);
			if (line[0].Length > 1)
				MissionBoss(bossEvent, line[0][1], 10f * (line.Length - 1));
		}

		GameObject player = Player(typeof(PathMove), typeof(PlayerEvent), typeof(PlayerEye));
		Root("ObjctHouse");
		if (Singleton<FriendManager>.Instance.characterInfo != null)
			Root("FriendInfo", typeof(FriendPlay));		// the helper friend chosen on the ready screen
		// the tutorial's dialog (HUIDialog_Tuto) on the HUD, hidden until TutorialManager shows it; its saved queue of dialogs is empty
		GameObject tuto = Obj(PlayManagerAndHud(player), "GameUI/Dialog_Tuto", typeof(HUIDialog_Tuto));
		tuto.GetComponent<HUIDialog_Tuto>().queueDialogEvent = new List<int>();
		tuto.SetActive(false);
		Activate();
	}

	// The player (its body a CharacterController): the camera at eye height, the look point and Front ahead, the attack points on the ground before it.
	static GameObject Player(params Type[] components)
	{
		GameObject player = Root("Player", components);
		player.tag = "Player";
		player.AddComponent<CharacterController>();
		PlayerEvent pe = player.GetComponent<PlayerEvent>();
		Use(ref pe.AttackPoint0, Obj(player, "AttackPoint0").transform);
		Use(ref pe.AttackPoint1, Obj(player, "AttackPoint1").transform);
		pe.AttackPoint0.localPosition = new Vector3(-1f, -1.5f, 2.5f);
		pe.AttackPoint1.localPosition = new Vector3(1f, -1.5f, 2.5f);
		Obj(player, "Main Camera", typeof(Camera)).tag = "MainCamera";
		Obj(player, "Look", typeof(Look)).transform.localPosition = new Vector3(0f, -0.5f, 5f);
		Obj(player, "Front").transform.localPosition = new Vector3(0f, -0.5f, 5f);
		return player;
	}

	// The play managers (tag PlayManager), the battle HUD (NGUI) and the team that drives it; the team's icons are made
	// from the icon prefabs under GameUI. MatchingTeam runs the start pose while it hides "UI Root", so it is not on it
	// (a hidden object's coroutines stop).
	static GameObject PlayManagerAndHud(GameObject player)
	{
		GameObject play = Root("PlayManager", typeof(PlayManager), typeof(MonsterManager), typeof(ResourceLoadManager), typeof(GameObjectListPool));
		play.tag = "PlayManager";
		PlayManager pm = play.GetComponent<PlayManager>();
		Use(ref pm.player, player.GetComponent<PathMove>());
		Use(ref pm.look, player.transform.Find("Look").GetComponent<Look>());
		Use(ref play.GetComponent<MonsterManager>().coinPrefab, CoinPrefab());

		GameObject ui = Root("UI Root");
		Obj(ui, "Camera", typeof(Camera), typeof(UICamera));
		Obj(ui, "GameUI/Effect");
		Obj(ui, "GameUI/ScoreValue", typeof(UILabel)).GetComponent<UILabel>().text = "0";
		Obj(ui, "GameUI/UICoin/Label", typeof(UILabel));
		Obj(ui, "GameUI/BossHP/BossBar", typeof(UISprite));
		Obj(ui, "GameUI/BossHP/BossValue", typeof(UILabel));
		Obj(ui, "GameUI/CrossHair", typeof(UISprite));
		Obj(ui, "GameUI/MagazinCount", typeof(UILabel));
		Obj(ui, "GameUI/BulletCount", typeof(UILabel));
		Obj(ui, "GameUI/Reload", typeof(UISprite));
		Obj(ui, "GameUI/Bullet", typeof(UISprite));
		GameObject reload = Obj(ui, "GameUI/ReloadOn", typeof(UISprite), typeof(UIButton), typeof(BoxCollider), typeof(ReloadIcon));
		reload.GetComponent<UISprite>().spriteName = "Reload";
		Obj(ui, "GameUI/ReloadTime", typeof(UISprite)).GetComponent<UISprite>().spriteName = "Reload_Time";
		Obj(ui, "GameUI/ShotEffect");
		Obj(ui, "GameUI/Display/Stretch");
		Obj(ui, "GameUI/AutoPlay", typeof(UIToggle), typeof(BoxCollider), typeof(AutoPlay));

		GameObject team = Root("MatchingTeam", typeof(MatchingTeam));
		MatchingTeam mt = team.GetComponent<MatchingTeam>();
		Use(ref mt.iconParantTr, Obj(ui, "GameUI/TeamIcons").transform);
		Use(ref mt.skillIconParantTr, Obj(ui, "GameUI/SkillIcons").transform);
		Use(ref mt.skillCharacterTr, Obj(team, "SkillCharacter").transform);
		Use(ref mt.iconPrefab, IconPrefab("Prefab/UI/InGame/CharacterIcon", typeof(UIToggle), typeof(GogCharacterIcon)));
		Use(ref mt.skillIconPrefab, IconPrefab("Prefab/UI/InGame/SkillIcon", typeof(UIButton), typeof(GogSkillIcon)));
		return ui;
	}

	// A prefab (an asset: Resources.Load gives it) as the project saved it; filled once, on the first stage.
	static GameObject Prefab(string path, out bool fresh)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		fresh = prefab.GetComponent<Transform>().childCount == 0 && prefab.GetComponents<Component>().Length <= 1;
		return prefab;
	}

	// The team's icon: the sprite, its inner sprite and the cool-time mask (and the skill's use count).
	static GameObject IconPrefab(string path, params Type[] components)
	{
		GameObject prefab = Prefab(path, out bool fresh);
		if (!fresh)
			return prefab;
		Add(prefab, new[] { typeof(UISprite), typeof(BoxCollider) });
		Add(prefab, components);
		Obj(prefab, "Sprite", typeof(UISprite));
		Obj(prefab, "Mask", typeof(UISprite)).GetComponent<UISprite>().enabled = false;
		Obj(prefab, "Star", typeof(UILabel));
		return prefab;
	}

	// The gun's muzzle flash on the HUD: a flash whose clip MatchingTeam plays at each shot.
	static void ShotEffectPrefab()
	{
		GameObject prefab = Prefab("Effects/GunShot/Gun/Gun_Shot_Effect", out bool fresh);
		if (fresh)
			Obj(prefab, "Flash", typeof(UISprite), typeof(Animation)).GetComponent<Animation>().clip = new AnimationClip { name = "Gun_Shot" };
	}

	// A dropped coin: shot (or hit by a blast) it is picked up, and by the coin mouse's touch (a trigger).
	static GameObject CoinPrefab()
	{
		GameObject prefab = Prefab("Prefab/Item/Coin", out bool fresh);
		if (fresh)
		{
			Add(prefab, new[] { typeof(MonsterCoin), typeof(SphereCollider) });
			prefab.tag = "Coin";
			prefab.GetComponent<SphereCollider>().isTrigger = true;
		}
		return prefab;
	}

	// The items of the team and of a PVP opponent (Prefab/Character/<File>): the body they walk with (CharacterController) and
	// their reach, a trigger (SphereCollider); the model's Attack1 calls AttackHit at its hit and CheckAttack at its end. The
	// opponent's auto-bomb (PvpSkill_AutoBomb) is not on the model: PvpSkillAction adds it and sets it up.
	static void ItemPrefabs()
	{
		List<GogCharacterBase> characters = Singleton<GogCharacterInven>.Instance.GetTeamCharacters(1).Values.Select(c => c.m_GogCharacterBase).ToList();
		if (Singleton<StaticObject>.Instance.pvpStartInfo != null)
			characters.AddRange(Singleton<StaticObject>.Instance.pvpStartInfo.character_list.Select(c => c.character));
		foreach (GogCharacterBase item in characters)
		{
			if (item.CharacterType != GogCharacterBase.CHAR_TYPE.SKILL)
				continue;
			GameObject prefab = Prefab("Prefab/Character/" + item.FileName, out bool fresh);
			if (!fresh)
				continue;
			Add(prefab, new[] { typeof(CharacterController), typeof(SphereCollider), typeof(Animation) });
			Engine.NotHeld(prefab, typeof(PvpSkill_AutoBomb));
			prefab.GetComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
			AnimationClip attack = prefab.GetComponent<Animation>()["Attack1"].clip;
			attack.AddEvent(new AnimationEvent { functionName = "AttackHit", time = 0.5f });
			attack.AddEvent(new AnimationEvent { functionName = "CheckAttack", time = attack.length });
			SphereCollider reach = prefab.GetComponent<SphereCollider>();
			reach.isTrigger = true;
			reach.center = new Vector3(0f, 0.5f, 0f);
		}
	}

	// The mission boss at the end of the path (z): the boss monster standing 6 ahead (its Spawn: monsterSN), BossBattle (BossEvent: its
	// area, a trigger the player walks into, starts the fight) and the question coin above the boss (BossCoin, shown once the boss is dead).
	static void MissionBoss(GameObject bossEvent, int monsterSN, float z)
	{
		bossEvent.transform.position = new Vector3(0f, 0f, z);
		GameObject prefab = Resources.Load<GameObject>("Prefab/Monster/" + Singleton<Tablesmanager>.Instance.m_MonsterTableManager.GetMonsterTable(monsterSN).FileName);
		GameObject boss = (GameObject)UnityEngine.Object.Instantiate(prefab, bossEvent.transform);
		boss.AddComponent<Spawn>().MonsterSN = (Spawn.MONSTER_INDEX)monsterSN;
		boss.transform.localPosition = new Vector3(0f, 0f, 6f);
		boss.transform.rotation = Quaternion.LookRotation(Vector3.back);
		BoxCollider area = Obj(bossEvent, "BossBattle", typeof(BossEvent), typeof(BoxCollider)).GetComponent<BoxCollider>();
		area.isTrigger = true;
		area.center = new Vector3(0f, 1.5f, -3f);
		area.size = new Vector3(4f, 3f, 2f);
		GameObject coin = Obj(bossEvent, "question_coin", typeof(BossCoin), typeof(SphereCollider));
		coin.tag = "Coin";
		coin.transform.localPosition = new Vector3(0f, 3f, 6f);
	}

	// The monsters of the mission table (Prefab/Monster/Monster_<File>), by kind: the behaviour class (MonsterActor_<actor>), the
	// files that hold it, the clips it plays in a loop, the attack clips whose event calls AttackHit (the other kinds' code calls it
	// at its own time) and the children its code finds (path[:component]). Each holds its navigation agent, body collider (tag
	// Monster), DamagePoint, WeakPoint (aimed at by AutoPlay) and Stand.
	static readonly (string actor, string files, string loops, string hits, string children)[] monsterKinds =
	{
		("Human_1", "Worker1,Guard,Guard2,Worker2,Student,Sword", "Run,Run2", "Attack1,Attack2", "Bip01"),
		("Human_2", "Guard3", "", "Attack", ""),
		("JumpBomb", "Rat,Ratbot01,Ratbot02", "Run", "Attack_End", ""),
		("Bomb", "Bomb1,Bomb2,Bomb3,Bomb4,Bomb5", "Run", "Attack1,Attack2", ""),
		("Debu", "Debu1,Debu2,Debu3", "stand_02,Run,run_01,run_02", "Attack1,Attack2,Attack3", ""),
		("Human_Hang", "Hang1,Hang2", "Run", "Attack1", ""),
		("Human_Crawl", "Crawl1,Crawl2", "Run", "Attack1", ""),
		("Flea", "Flea1,Flea2", "Run", "Atk01,Atk02", "Bone_Root/DamagePoint,Bone_Root/Bone_Body01/Bone_Head01/Sphere"),
		("Shooter", "Flea3", "Run,Walk", "Atk01", "Bone_Root/DamagePoint,Bone_Root/Bone_Body01/Bone_Head01/Sphere,Flea_Fire"),
		("Gargoyle", "Gargoyle", "Walk", "", "Bip002/DamagePoint"),
		("Gargoyle2", "Gargoyle02", "Walk1,Walk2", "", "Bip002/DamagePoint"),
		("Gargoyle3", "Gargoyle03", "Walk", "", "Bip002/DamagePoint,WeakPoint/Bone012"),
		("Gargoyle4", "Gargoyle04", "Walk1,Walk2", "", "Bip002/DamagePoint,WeakPoint/Bone012"),
		("Teacher", "Teacher,Teacher2,Teacher3,Teacher4", "Stand2,Run", "", ""),
		("Cyclopse", "Cyclops01,Cyclops02,Cyclops03", "walk01", "", "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Sphere"),
		("MiniWorm", "MiniWorm,MiniWorm 1", "", "", "Monster_Miniworm,MiniWorm_ground"),
		("Sword2", "Sword2", "Run", "", ""),
		("Eclipse", "EclipseA,EclipseB", "Fly_Run", "", "Point4:EclipseBallPattern,Point4/1,Point4/2,Point4/3,Point4/4"),
		("Eclipse2", "EclipseC,EclipseD", "Run2", "", ""),
	};

	static void MonsterPrefabs()
	{
		foreach (var kind in monsterKinds)
			foreach (string file in kind.files.Split(','))
			{
				GameObject prefab = Prefab("Prefab/Monster/Monster_" + file, out bool fresh);
				if (!fresh)
					continue;
				Add(prefab, new[] { typeof(NavMeshAgent), typeof(CharacterController), typeof(BoxCollider), typeof(Animation), GameType("MonsterActor_" + kind.actor) });
				prefab.tag = "Monster";
				BoxCollider body = prefab.GetComponent<BoxCollider>();
				body.center = new Vector3(0f, 1f, 0f);
				body.size = new Vector3(1f, 2f, 1f);
				GameObject weak = Obj(prefab, "WeakPoint", typeof(WeakPoint));
				weak.GetComponent<WeakPoint>().weakPointTr = weak.transform;
				foreach (string child in ("DamagePoint,WeakPoint," + kind.children).Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] part = child.Split(':');
					GameObject go = Obj(prefab, part[0]);
					go.transform.localPosition = new Vector3(0f, part[0].EndsWith("DamagePoint") ? 2.2f : 1.2f, 0f);
					if (part.Length > 1)
						go.AddComponent(GameType(part[1]));
				}
				Animation anim = prefab.GetComponent<Animation>();
				foreach (string clip in ("Stand," + kind.loops).Split(',', StringSplitOptions.RemoveEmptyEntries))
					anim[clip].clip.wrapMode = WrapMode.Loop;
				foreach (string clip in kind.hits.Split(',', StringSplitOptions.RemoveEmptyEntries))
					anim[clip].clip.AddEvent(new AnimationEvent { functionName = "AttackHit", time = 0.5f, stringParameter = "BloodCrash" });
				anim.clip = anim["Stand"].clip;
			}
	}

	// A class of the game by name (some are internal to it).
	static Type GameType(string name)
	{
		return typeof(MonsterActor).Assembly.GetType(name);
	}

	// The result screen, loaded over the stage (PlayManager: LoadLevelAdditive): its own NGUI root (the stage's is hidden by
	// then), whose ResultPop GameResultManager fills. (A root of the same name as the stage's, so made as a new object.)
	static void BuildStageResult()
	{
		ResultPrefab();
		GameObject ui = new GameObject("UI Root");
		ui.SetActive(false);
		loading.Add(ui);
		Obj(ui, "Camera", typeof(Camera), typeof(UICamera));
		Obj(ui, "Camera/ResultPop/Stretch");
		Root("GameResultManager", typeof(GameResultManager));
		Activate();
	}

	// Prefab/UI/ResultScene/New_Result: the score page (0_Result), the level-up page with the team and the gold and boss-coin counts (1_LevelUp) and the reward page (2_Reward).
	static void ResultPrefab()
	{
		GameObject prefab = Prefab("Prefab/UI/ResultScene/New_Result", out bool fresh);
		if (!fresh)
			return;
		foreach (string page in new[] { "0_Result", "0_Result_Infi" })
		{
			foreach (string score in new[] { "Final", "Kill", "Time", "Combo", "PointShot" })
				Obj(prefab, page + "/0_Result_Label/Label_Score(" + score + ")_Count", typeof(UILabel));
			Obj(prefab, page + "/Labe_Grade", typeof(UILabel));
			foreach (string button in new[] { "Button_GoLevelUp", "Button_GoLobby", "Button_GoNoRoulette" })
				Obj(prefab, page + "/" + button, typeof(UIButton), typeof(BoxCollider));
		}
		Obj(prefab, "0_Result/Sprite_BG", typeof(UISprite));
		Obj(prefab, "0_Result/Label_Result", typeof(UILabel));
		GameObject levelUp = Obj(prefab, "1_LevelUp");
		Obj(levelUp, "Label_Gold_Count", typeof(UILabel));
		Obj(levelUp, "Label_Coin_Count", typeof(UILabel));
		Obj(levelUp, "User/Text_Lv", typeof(UILabel));
		Obj(levelUp, "User/Text_Name", typeof(UILabel));
		Obj(levelUp, "User/Text_Exp", typeof(UILabel));
		Obj(levelUp, "User/User_Gage_Exp", typeof(UISprite));
		Obj(levelUp, "User/User_LevelUp");
		Obj(levelUp, "Button_GoLobbyLvUp", typeof(UIButton), typeof(BoxCollider));
		Obj(levelUp, "Button_GoRoulette", typeof(UIButton), typeof(BoxCollider));
		for (int i = 1; i <= 7; i++)
		{
			GameObject c = Obj(levelUp, "1_LevelUp_Character/Character_0" + i);
			Obj(c, "0_Icon_Character", typeof(UISprite));
			Obj(c, "0_Icon_Character/Sprite_LevelUp");
			Obj(c, "2_Gage/2_Gage_Exp", typeof(UISprite));
			foreach (string label in new[] { "Exp", "Lv", "Name" })
				Obj(c, "Info/" + label, typeof(UILabel));
			Obj(c, "Info/Star_Pos");
			Obj(c, "Info/Star", typeof(UISprite));
		}
		GameObject reward = Obj(prefab, "2_Reward");
		Obj(reward, "Label_Reward", typeof(UILabel));
		Obj(reward, "2_Button_Radio", typeof(UIButton), typeof(BoxCollider));
	}
}
