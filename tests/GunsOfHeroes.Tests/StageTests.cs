using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Jobs 18-20: choosing a stage and starting it, playing it, and its result and rewards.
public class StageTests
{
	const string Stage = "Lobby_Main/Lobby/DungeonMenu/Dungeon/7_MissionSelect";
	const string Ready = "Lobby_Main/Lobby/DungeonMenu/Dungeon/13_InGameReady/Panel_Static/InGame_Ready";

	// From the lobby home: the stage button, the first (or the given) mission of world 1 (easy), Go, a tap on the helper friend row `friend`
	// (the first friend is chosen by itself: a tap on it plays alone, -1 taps none), then Start on the ready screen.
	internal static void StartFirstMission(Play play, int friend = 0, string item = "000000")
	{
		play.ToLobby();
		play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30",
			"click " + Stage + "/6_Mission_List/Scrollview/Panel/Grid/ListMission_item_" + item, "frames 2",
			"click " + Stage + "/3_ButtonGo", "frames 30");
		if (friend >= 0)
			Host.Find("13_InGameReady/ScrollParent_DIR/Scroll View/Grid").transform.GetChild(friend).Find("Sprite_BG").gameObject.SendMessage("OnClick");
		play.Do("click " + Ready + "/Button_Start/Sprite_Off", "frames 10");
	}

	[Fact]
	public void Job18_StageChoiceReadyScreenAndStartSpendStamina()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			string stages = play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30", "tree " + Stage + "/6_Mission_List");
			// The whole tree is passed as the failure message, so a missing title shows what was
			// there.
			Assert.True(stages.Contains("MissionTitleNameLabel  \"Gate\""), stages);
			Assert.Contains("MissionTitleNameLabel  \"Yard\"", stages);

			play.Do("click " + Stage + "/2_DifficultySelect/Select_1/Sprite", "click " + Stage + "/1_WorldSelect/World_1",
				"click " + Stage + "/6_Mission_List/Scrollview/Panel/Grid/ListMission_item_000000", "frames 2",
				"click " + Stage + "/1_WorldSelect/World_2", "frames 2",		// locked (its collider off): no tap, world 1's mission stays
				"click " + Stage + "/3_ButtonGo", "frames 30");
			Assert.Contains("Icon  [Pistol_1]", play.Do("tree " + Ready + "/1_PartyInfo/1_TeamList/Team_0"));
			// Still 20 before Start; Job20 sees x19 afterwards.
			Assert.Contains("x20", play.Do("tree Lobby_Main/Lobby/1_HUD/Btns/00_AP_Btn"));

			play.Do("click " + Ready + "/Button_Start/Sprite_Off", "frames 10");
			// World 1, easy, first mission is 101; "000001" (the boss test) is 102.
			Assert.Equal(101, Singleton<StaticObject>.Instance.SelectMissionID);
			Assert.Contains("Main Camera", play.Do("tree Player"));		// the stage: its player with the camera
		}
	}

	[Fact]
	public void Job18_TooLittleStaminaKeepsTheReadyScreen()
	{
		using (Play play = new Play())
		{
			Host.Server.Answer("GOG/ingame/gamestart", "{\"result\": 401, \"message\": \"Not enough stamina\"}");
			StartFirstMission(play);
			Assert.Contains("Not enough stamina", play.Do("tree MessageBoxUI"));
			Assert.Contains("x20", play.Do("tree Lobby_Main/Lobby/1_HUD/Btns/00_AP_Btn"));
			Assert.Contains("Button_Start", play.Do("tree " + Ready));
		}
	}

	[Fact]
	public void Job18_AHelperFriendChosenOnTheReadyScreenFightsBeside()
	{
		using (Play play = new Play())
		{
			StartFirstMission(play, 1);		// Bob's row: his Pistol_2 comes
			Assert.Equal(1003, Singleton<StaticObject>.Instance.InGameReady_SelectFriend.FriendUserSN);
			Assert.Equal("Pistol_2", Object.FindObjectOfType<FriendPlay>().GetFileName());
			// Two monsters of table HP 100 each make 200.
			Assert.Contains("ScoreValue  \"200\"", play.Do("frames 800", "tree UI Root/GameUI"));	// the first stop's two monsters: his kills
		}
	}

	[Fact]
	public void Job19_MonstersComeAndHurtThePlayerWhoShootsAndReloads()
	{
		using (Play play = new Play())
		{
			StartFirstMission(play);
			play.Do("frames 260");		// the start pose, then the run to the first stop: its monsters come
			PlayerEvent player = Object.FindObjectOfType<PlayerEvent>();
			int fullHP = player.HP;
			MonsterActor[] monsters = Monsters();
			Assert.Equal(2, monsters.Length);

			// The monsters reach the attack points and hit the player.
			play.Do("frames 150");
			Assert.True(player.HP < fullHP);

			// A finger on a monster (the host's touch): each shot takes the pistol's power off its HP (100), until it dies.
			MonsterActor target = Host.Find("Monster_Worker1").GetComponent<MonsterActor>();
			UILabel bullets = GameObject.Find("UI Root/GameUI/BulletCount").GetComponent<UILabel>();
			int before = int.Parse(bullets.text), power = Singleton<GogCharacterInven>.Instance.GetCharacter(1).FinalStat().Power;
			play.Do("touch Monster_Worker1/WeakPoint 20");
			// Each bullet spent takes `power` off 100. For example, power 25 and 3 bullets leave
			// 25.
			Assert.Equal(100 - power * (before - int.Parse(bullets.text)), target.nowHP);
			Assert.True(target.nowHP < 100);
			play.Do("touch Monster_Worker1/WeakPoint 60");
			Assert.Equal(0, target.nowHP);
			Assert.Contains("ScoreValue  \"100\"", play.Do("tree UI Root/GameUI"));	// its table HP

			// The reload button: a new clip, one fewer left.
			string hud = play.Do("click UI Root/GameUI/ReloadOn", "frames 60", "tree UI Root/GameUI");
			Assert.Contains("MagazinCount  \"1\"", hud);
			Assert.Contains("BulletCount  \"12\"", hud);
			Assert.DoesNotContain("ScoreValue  \"0\"", play.Do("frames 90", "tree UI Root/GameUI"));
		}
	}

	// The items: skill characters (CharacterType 3) in the team beside the pistol; each icon tap plays its item once.
	[Theory]
	[InlineData(202, 213, 206, 215, 212)]	// PowerUp, AutoBomb, BulletTime, DefenceUp, ShieldTime
	[InlineData(217, 207, 218, 210)]		// ElectricShock, AttackDamage, DebuSlow, CoinMouse
	[InlineData(214, 204, 205, 219)]		// SkillCoolTime, SkillPoisonShot, SkillIceShot, SkillFearShot
	public void Job19_ItemsPlayFromTheirIcons(params int[] items)
	{
		using (Play play = new Play())
		{
			TeamWithItems(items);
			StartFirstMission(play);
			// Cleared after the start, so the final check covers only exceptions raised while the
			// items play.
			Engine.Exceptions.Clear();
			play.Do("frames 260");		// at the first stop, its monsters out

			Transform icons = GameObject.Find("UI Root/GameUI/SkillIcons").transform;
			Assert.True(items.Length == icons.childCount, play.Do("tree UI Root/GameUI/SkillIcons"));
			for (int i = 0; i < icons.childCount; i++)
			{
				Assert.Contains("[Item_" + items[i] + "]", Host.Tree("UI Root/GameUI/SkillIcons").Split('\n')[1 + 4 * i]);
				MatchingTeam team = EasyFind<MatchingTeam>.instance;
				PlayerEvent player = Object.FindObjectOfType<PlayerEvent>();
				// First throws if no monster is active; the 260 frames above bring the first
				// stop's monsters out.
				MonsterActor monster = Object.FindObjectsOfType<MonsterActor>().First(m => m.gameObject.activeInHierarchy);
				int monsterHP = monster.nowHP;
				icons.GetChild(i).gameObject.SendMessage("OnClick");
				play.Do("frames 30");
				Assert.True(GameObject.Find("Item_" + items[i]).activeSelf);		// the item's character comes out
				switch (items[i])
				{
				case 202: Assert.Equal(30f, team.powerUpRate); break;										// PowerUp
				case 206: Assert.True(team.isBulletTime); break;											// BulletTime
				case 215: Assert.Equal(30, player.DefenceUpRate); break;									// DefenceUp
				case 212: Assert.Equal(30, player.shieldPower); break;										// ShieldTime
				case 217:																				// ElectricShock: slowed, a 1-point hit
					Assert.Equal(0.01f, monster.GetComponent<Animation>()["Stand"].speed);
					Assert.Equal(monsterHP - 1, monster.nowHP);
					break;
				case 207: Assert.Equal(monsterHP - 30, monster.nowHP); break;							// AttackDamage: its power
				case 214: Assert.Equal(30f, team.CoolTimeRate); break;										// SkillCoolTime
				case 204: case 219: Assert.Equal(30f, team.powerUpRate); break;							// SkillPoisonShot, SkillFearShot
				case 205: play.Do("frames 5"); Assert.Equal(0f, monster.GetComponent<Animation>()["Stand"].speed); break;	// SkillIceShot: frozen
				case 218: play.Do("frames 10"); Assert.False(GameObject.Find("Item_218").GetComponent<NavMeshAgent>().enabled); break;	// DebuSlow: stopped at a monster (contact)
				}
				play.Do("frames 100");		// the item's time and the icons' cool time
				if (items[i] == 213)
					Assert.True(monster.nowHP < monsterHP);													// AutoBomb
				// After the 100 frames the icon's Star label reads "0".
				Assert.Equal("0", icons.GetChild(i).Find("Star").GetComponent<UILabel>().text);
			}
			Assert.Empty(Engine.Exceptions);
		}
	}

	// Mission 102 ends at its boss: once the player reaches it, the HP bar shows the boss's HP (2000, +10% at level 2) falling
	// to 0 under AutoPlay's shots; then the question coin comes out, and a finger on it takes the boss coin the result counts.
	// The helper friend the ready screen picks fights beside the team: the boss, waiting at the path's end, takes no shot before its fight.
	[Fact]
	public void Job19_MissionBossIsFoughtToTheEnd()
	{
		using (Play play = new Play())
		{
			StartFirstMission(play, -1, "000001");
			play.Do("frames 200", "click UI Root/GameUI/AutoPlay");
			UILabel bossHP = GameObject.Find("BossValue").GetComponent<UILabel>();
			// Up to 3000 single frames. 2200 is the 2000 HP plus 10%.
			for (int i = 0; i < 3000 && bossHP.text != "0/2200"; i++)
				play.Do("frames 1");
			Assert.Equal("0/2200", bossHP.text);

			play.Do("click UI Root/GameUI/AutoPlay");
			Assert.Contains("Label_Result  \"MISSION CLEAR\"", play.Do("touch question_coin 10", "frames 600", "tree ResultPop"));
			Assert.Contains("Label_Coin_Count  \"1\"", play.Do("click ResultPop/Stretch/New_Result/0_Result/Button_GoLevelUp", "frames 30", "tree ResultPop"));
		}
	}

	// The coin mouse (item 210), let out once AutoPlay's first kill dropped a coin, runs to the coins and picks them up by touch:
	// the result's coin count shows the first group's two (the shots aim at monsters only).
	[Fact]
	public void Job19_CoinMousePicksUpADroppedCoin()
	{
		using (Play play = new Play())
		{
			TeamWithItems(210);
			StartFirstMission(play);
			play.Do("frames 200", "click UI Root/GameUI/AutoPlay");
			// Up to 600 frames for a dropped coin; GameObject.Find gives null until one exists.
			for (int i = 0; i < 600 && GameObject.Find("Coin") == null; i++)
				play.Do("frames 1");
			GameObject.Find("UI Root/GameUI/SkillIcons").transform.GetChild(0).gameObject.SendMessage("OnClick");
			Assert.Contains("Label_Gold_Count  \"200\"", play.Do("frames 1500", "click ResultPop/Stretch/New_Result/0_Result/Button_GoLevelUp", "frames 30", "tree ResultPop"));
		}
	}

	[Fact]
	public void Job20_ResultIsSentAndTheRewardsReadBack()
	{
		using (Play play = new Play())
		{
			// The grade: the clear time (19 s) against the mission's TimeForRankS, here 10 s: within twice, a B.
			Host.Server.Answer("GOG/gameinfo/gameinfo", File.ReadAllText(DataFile("gameinfo/gameinfo.json")).Replace("\"TimePoint\": 120", "\"TimePoint\": 10"));
			StartFirstMission(play);
			play.Do("frames 200", "click UI Root/GameUI/AutoPlay", "frames 1500");
			string result = play.Do("tree ResultPop");
			Assert.Contains("Label_Result  \"MISSION CLEAR\"", result);
			Assert.Contains("Labe_Grade  \"B\"", result);
			// Rank 2 is the B shown above.
			Assert.Equal(2, Singleton<StaticObject>.Instance.timeRank);
			Assert.Contains("Button_GoLevelUp", result);		// shown once the server answered

			string levelUp = play.Do("click ResultPop/Stretch/New_Result/0_Result/Button_GoLevelUp", "frames 300", "tree ResultPop");
			Assert.Contains("Text_Lv  \"Lv. 4\"", levelUp);
			Assert.Contains("Lv  \"Lv. 3\"", levelUp);			// the shotgun's level-up
			Assert.Contains("Button_GoRoulette", levelUp);		// the reward item: an accessory, by the roulette

			// The roulette shows the reward; one retry (2 rubies) asks the server again for another.
			Assert.Contains("Mission_Result  [Acc_Ring]", play.Do("click ResultPop/Stretch/New_Result/1_LevelUp/Button_GoRoulette", "frames 30",
				"click UI_GameRoulette/Panel_BG/Sprite_BG(R)", "frames 30", "tree UI_GameRoulette/Panel_Result"));
			play.Do("click UI_GameRoulette/Panel_Result/Button_Close", "click UI_GameRoulette/Panel_Over/Button_Retry", "frames 10");
			Assert.Contains("t_shop_roulette_respin", play.Do("tree UI Root/ConfirmBuy"));
			Assert.Contains("Mission_Result  [Acc_Vest]", play.Do("click UI Root/ConfirmBuy/Button_Ok", "frames 300", "tree UI_GameRoulette/Panel_Result"));

			string hud = play.Do("click UI_GameRoulette/Panel_Result/Button_Close", "click UI_GameRoulette/Panel_Over/Roulette_Down/Button_OK",
				"frames 100", "tree Lobby_Main/Lobby/1_HUD");
			Assert.Contains("\"x19\"", hud);		// the stamina the start spent
			Assert.Contains("\"53\"", hud);		// rubies: 50 + 5 (level-up reward) - 2 (retry)
			Assert.Contains("\"3,500\"", hud);		// gold: 3,000 + 500 (level-up reward)
			Assert.Contains("Gate", play.Do("tree " + Stage + "/6_Mission_List"));
		}
	}

	// The monsters out now.
	internal static MonsterActor[] Monsters()
	{
		// Only monsters active in the hierarchy; inactive ones of later stops are left out.
		return Object.FindObjectsOfType<MonsterActor>().Where(m => m.gameObject.activeInHierarchy).ToArray();
	}

	// A finger held on the monster's weak point (its screen point) for up to the frames given, until it is dead.
	internal static void Shoot(Play play, MonsterActor target, int frames)
	{
		// Stops early once the target is dead, then lifts the finger so no touch stays held into
		// later frames.
		for (int i = 0; i < frames && target.nowHP > 0; i++)
		{
			Vector3 aim = Camera.main.WorldToScreenPoint(target.transform.Find("WeakPoint").position);
			Input.touches = new[] { new Touch { position = aim, phase = TouchPhase.Stationary } };
			play.Do("frames 1");
		}
		Input.touches = new Touch[0];
	}

	// The items: table rows 5.. for them, and the user's copies (power 30, 3 s) in team slots 2..
	static void TeamWithItems(params int[] items)
	{
		JsonNode tables = JsonNode.Parse(File.ReadAllText(DataFile("gameinfo/gameinfo.json")));
		JsonNode info = JsonNode.Parse(File.ReadAllText(DataFile("user/userinfo.json")));
		JsonArray rows = tables["character_list"].AsArray(), chars = info["character_list"].AsArray();
		for (int i = 0; i < items.Length; i++)
		{
			// Row 0 of each list is the template. For items (202, 213): CharacterSN 5 and 6,
			// CharacterListSN 10 and 11, slots 2 and 3.
			JsonObject row = rows[0].DeepClone().AsObject();
			row["CharacterSN"] = 5 + i; row["CharacterType"] = 3; row["AttackType"] = items[i]; row["File"] = "Item_" + items[i];
			rows.Add(row);
			JsonObject c = chars[0].DeepClone().AsObject();
			c["CharacterListSN"] = 10 + i; c["CharacterSN"] = 5 + i; c["CharacterType"] = 3; c["AttackType"] = items[i]; c["Star"] = 1;
			c["File"] = "Item_" + items[i]; c["SlotPos"] = 2 + i; c["Power"] = 30; c["Duration"] = 3; c["ChargeSpeed"] = 1;
			c.Remove("E0");
			chars.Add(c);
		}
		Host.Server.Answer("GOG/gameinfo/gameinfo", tables.ToJsonString());
		Host.Server.Answer("GOG/user/userinfo", info.ToJsonString());
	}

	// Every monster kind: world 2 (Stage_2) opens once world 1's missions are cleared. Its first mission meets, two a stop, the
	// guard who shoots from his place (Human_2), the jumping rat (JumpBomb), workers (Human_1), bombs (Bomb) and the fat ones
	// (Debu); AutoPlay kills each through its own class, and the kill score adds their table HP (50 40 50 50 40 50 50 50 70 70)
	// at the mission's level 3 (x1.2).
	[Fact]
	public void Job19_EveryMonsterKindDiesByItsOwnCode()
	{
		using (Play play = new Play())
		{
			JsonNode info = JsonNode.Parse(File.ReadAllText(DataFile("user/userinfo.json")));
			// Copies the first cleared entry as 102, so world 1's missions count as cleared and
			// World_2 opens.
			JsonNode cleared = info["mission_complete_list"][0].DeepClone();
			cleared["MissionSN"] = 102;
			info["mission_complete_list"].AsArray().Add(cleared);
			Host.Server.Answer("GOG/user/userinfo", info.ToJsonString());
			play.ToLobby();
			play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30", "click " + Stage + "/2_DifficultySelect/Select_1/Sprite",
				"click " + Stage + "/1_WorldSelect/World_2", "frames 10", "click " + Stage + "/6_Mission_List/Scrollview/Panel/Grid/ListMission_item_000000",
				"frames 2", "click " + Stage + "/3_ButtonGo", "frames 30", "click " + Ready + "/Button_Start/Sprite_Off", "frames 200",
				"click UI Root/GameUI/AutoPlay", "frames 2500");
			// 50+40+50+50+40+50+50+50+70+70 = 520, and 520 x 1.2 = 624.
			Assert.Contains("Label_Score(Kill)_Count  \"624\"", play.Do("tree ResultPop"));
			// The `true` also collects inactive monsters, so those killed and switched off are
			// counted.
			MonsterActor[] met = GameObject.Find("PlayManager").GetComponentsInChildren<MonsterActor>(true);
			// Drops the first 13 characters of each type name; any name shorter than that throws.
			Assert.Equal(new[] { "Bomb", "Debu", "Human_1", "Human_2", "JumpBomb" }, met.Select(m => m.GetType().Name.Substring(13)).Distinct().OrderBy(n => n));
			Assert.All(met, m => Assert.Equal(0, m.nowHP));
		}
	}

	static string DataFile(string name)
	{
		return Path.Combine(System.AppContext.BaseDirectory, "GameServer", "data", name);
	}
}
