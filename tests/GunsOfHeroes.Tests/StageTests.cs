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

	// From the lobby home: the stage button, the first mission of world 1 (easy), Go, then Start on the ready screen.
	static void StartFirstMission(Play play)
	{
		play.ToLobby();
		play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30",
			"click " + Stage + "/6_Mission_List/Scrollview/Panel/Grid/ListMission_item_000000", "frames 2",
			"click " + Stage + "/3_ButtonGo", "frames 30",
			"click " + Ready + "/Button_Start/Sprite_Off", "frames 10");
	}

	[Fact]
	public void Job18_StageChoiceReadyScreenAndStartSpendStamina()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			string stages = play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30", "tree " + Stage + "/6_Mission_List");
			Assert.True(stages.Contains("MissionTitleNameLabel  \"Gate\""), stages);
			Assert.Contains("MissionTitleNameLabel  \"Yard\"", stages);

			play.Do("click " + Stage + "/2_DifficultySelect/Select_1/Sprite", "click " + Stage + "/1_WorldSelect/World_1",
				"click " + Stage + "/6_Mission_List/Scrollview/Panel/Grid/ListMission_item_000000", "frames 2",
				"click " + Stage + "/3_ButtonGo", "frames 30");
			Assert.Contains("Icon  [Pistol_1]", play.Do("tree " + Ready + "/1_PartyInfo/1_TeamList/Team_0"));
			Assert.Contains("x20", play.Do("tree Lobby_Main/Lobby/1_HUD/Btns/00_AP_Btn"));

			play.Do("click " + Ready + "/Button_Start/Sprite_Off", "frames 10");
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
	public void Job19_MonstersComeAndHurtThePlayerWhoShootsAndReloads()
	{
		using (Play play = new Play())
		{
			StartFirstMission(play);
			play.Do("frames 260");		// the start pose, then the run to the first stop: its monsters come
			PlayerEvent player = Object.FindObjectOfType<PlayerEvent>();
			int fullHP = player.HP;
			MonsterActor[] monsters = Object.FindObjectsOfType<MonsterActor>().Where(m => m.gameObject.activeInHierarchy).ToArray();
			Assert.Equal(2, monsters.Length);

			// The monsters reach the attack points and hit the player.
			play.Do("frames 150");
			Assert.True(player.HP < fullHP);

			// A finger on the first monster (a touch held on its screen point): the pistol fires until it is dead.
			MonsterActor target = monsters[0];
			for (int i = 0; i < 300 && target.nowHP > 0; i++)
			{
				Vector3 aim = Camera.main.WorldToScreenPoint(target.transform.Find("WeakPoint").position);
				Input.touches = new[] { new Touch { position = aim, phase = TouchPhase.Stationary } };
				play.Do("frames 1");
			}
			Input.touches = new Touch[0];
			Assert.Equal(0, target.nowHP);
			Assert.DoesNotContain("BulletCount  \"12\"", play.Do("tree UI Root/GameUI"));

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
	[InlineData(217, 218, 210)]				// ElectricShock, DebuSlow, CoinMouse
	[InlineData(214, 204, 205, 219)]		// SkillCoolTime, SkillPoisonShot, SkillIceShot, SkillFearShot
	public void Job19_ItemsPlayFromTheirIcons(params int[] items)
	{
		using (Play play = new Play())
		{
			// (table rows 5.. for them, and the user's copies in team slots 2..)
			JsonNode tables = JsonNode.Parse(File.ReadAllText(DataFile("gameinfo/gameinfo.json")));
			JsonNode info = JsonNode.Parse(File.ReadAllText(DataFile("user/userinfo.json")));
			JsonArray rows = tables["character_list"].AsArray(), chars = info["character_list"].AsArray();
			for (int i = 0; i < items.Length; i++)
			{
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
			StartFirstMission(play);
			Engine.Exceptions.Clear();
			play.Do("frames 260");		// at the first stop, its monsters out

			Transform icons = GameObject.Find("UI Root/GameUI/SkillIcons").transform;
			Assert.True(items.Length == icons.childCount, play.Do("tree UI Root/GameUI/SkillIcons"));
			for (int i = 0; i < icons.childCount; i++)
			{
				Assert.Contains("[Item_" + items[i] + "]", Host.Tree("UI Root/GameUI/SkillIcons").Split('\n')[1 + 4 * i]);
				MatchingTeam team = EasyFind<MatchingTeam>.instance;
				PlayerEvent player = Object.FindObjectOfType<PlayerEvent>();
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
				case 217: Assert.Equal(0.01f, monster.GetComponent<Animation>()["Stand"].speed); break;	// ElectricShock
				}
				play.Do("frames 100");		// the item's time and the icons' cool time
				if (items[i] == 213)
					Assert.True(monster.nowHP < monsterHP);													// AutoBomb
				Assert.Equal("0", icons.GetChild(i).Find("Star").GetComponent<UILabel>().text);
			}
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void Job20_ResultIsSentAndTheRewardsReadBack()
	{
		using (Play play = new Play())
		{
			StartFirstMission(play);
			play.Do("frames 200", "click UI Root/GameUI/AutoPlay", "frames 1500");
			string result = play.Do("tree ResultPop");
			Assert.Contains("Label_Result  \"MISSION CLEAR\"", result);
			Assert.Contains("Labe_Grade  \"S\"", result);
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
			JsonNode cleared = info["mission_complete_list"][0].DeepClone();
			cleared["MissionSN"] = 102;
			info["mission_complete_list"].AsArray().Add(cleared);
			Host.Server.Answer("GOG/user/userinfo", info.ToJsonString());
			play.ToLobby();
			play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30", "click " + Stage + "/2_DifficultySelect/Select_1/Sprite",
				"click " + Stage + "/1_WorldSelect/World_2", "frames 10", "click " + Stage + "/6_Mission_List/Scrollview/Panel/Grid/ListMission_item_000000",
				"frames 2", "click " + Stage + "/3_ButtonGo", "frames 30", "click " + Ready + "/Button_Start/Sprite_Off", "frames 200",
				"click UI Root/GameUI/AutoPlay", "frames 2500");
			Assert.Contains("Label_Score(Kill)_Count  \"624\"", play.Do("tree ResultPop"));
			MonsterActor[] met = GameObject.Find("PlayManager").GetComponentsInChildren<MonsterActor>(true);
			Assert.Equal(new[] { "Bomb", "Debu", "Human_1", "Human_2", "JumpBomb" }, met.Select(m => m.GetType().Name.Substring(13)).Distinct().OrderBy(n => n));
			Assert.All(met, m => Assert.Equal(0, m.nowHP));
		}
	}

	static string DataFile(string name)
	{
		return Path.Combine(System.AppContext.BaseDirectory, "GameServer", "data", name);
	}
}
