using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BattleModeTests
{
	const string Dungeon = "Lobby_Main/Lobby/DungeonMenu/Dungeon/";
	const string Pvp = Dungeon + "4_PVP/";

	// The user's level in the userinfo answer (PVP opens at level 10).
	internal static void AnswerUserLevel(int level)
	{
		string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "data", "user", "userinfo.json"));
		Host.Server.Answer("GOG/user/userinfo", json.Replace("\"Level\": 3, \"CurExpPerLevel\": 20", "\"Level\": " + level + ", \"CurExpPerLevel\": 20"));
	}

	[Fact]
	public void Job21_PvpRanksRewardsMatchBattleAndResult()
	{
		using (Play play = new Play())
		{
			AnswerUserLevel(10);
			play.ToLobby();
			play.Do("click Lobby_Main/Lobby/0_Home/Btns/05_Dungeon", "frames 10", "click " + Dungeon + "7_DungeonSelect/3_Button_Iscariot/Sprite_BG_Off", "frames 30");
			string page = play.Do("tree " + Pvp + "StaticPanel/1_MyInfo", "tree " + Pvp + "ScrollParent");
			Assert.Contains("Label_Ranking  \"12\"", page);
			Assert.Contains("Sprite_Icon  [Rank_Silver]", page);
			Assert.Contains("Label_Name  \"Rival\"", page);

			play.Do("click " + Pvp + "StaticPanel/2_Ranking/Tab_Ranking(Top)", "frames 5");
			Assert.Contains("Label_Name  \"Champion\"", play.Do("tree " + Pvp + "ScrollParent/ScrollList/offset/N_000"));
			play.Do("click " + Pvp + "StaticPanel/2_Ranking/Tab_Ranking(Friend)", "frames 5");
			Assert.Contains("Label_Name  \"Buddy\"", play.Do("tree " + Pvp + "ScrollParent/ScrollList/offset/N_000"));
			play.Do("click " + Pvp + "StaticPanel/Button_Reward", "frames 2");
			Assert.Contains("Label_Grade  \"CRYSTAL\"", play.Do("tree " + Pvp + "Reward_Info"));

			// Matching: the opponent's team (a pistol and an auto-bomb skill) fights the player's team to the end.
			play.Do("click " + Pvp + "StaticPanel/3_TempButton", "frames 300");
			Assert.Equal("Rival", Singleton<StaticObject>.Instance.pvpStartInfo.PvpUserNickName);
			Assert.Contains("Count  \"0\"", play.Do("tree UI Root/GameUI/PvpSkill/Slot_0"));	// the opponent's skill was used
			play.Do("frames 600");
			string result = play.Do("tree UI Root/Camera/ResultPop");
			Assert.Contains("TotalScore  \"1230\"", result);
			Assert.Contains("BtnOK", result);

			play.Do("click UI Root/Camera/ResultPop/Stretch/PVP_Result/BtnOK", "frames 60");
			Assert.Contains("Label_Ranking  \"12\"", play.Do("tree " + Pvp + "StaticPanel/1_MyInfo"));
		}
	}

	[Fact]
	public void Job22_BossRaidListDetailWaitingRoomFightResultAndReward()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			play.Do("click Lobby_Main/Lobby/0_Home/Btns/05_Dungeon", "frames 10", "click " + Dungeon + "7_DungeonSelect/2_Button_Avernus_2/Sprite_BG_Off", "frames 30");
			string raid = play.Do("tree " + Dungeon + "16_Mission(BossRaid)");
			Assert.Contains("Label_Level  \"Lv. 10\"", raid);
			Assert.Contains("MissionLabel  \"AVERNUS-B01F\"", raid);

			play.Do("click " + Dungeon + "16_Mission(BossRaid)/2_Detail_Info_Infinity/3_Button_Start", "frames 30");
			string room = play.Do("tree Lobby_Main/Lobby/16_BossRaidWaiting");
			Assert.Contains("Name  \"Buddy\"", room);
			Assert.Contains("Label_Timer", room);

			play.Do("frames 200");
			Assert.Equal(StaticObject.GAME_PAGE.BOSSRAID, Singleton<StaticObject>.Instance.gamePage);
			play.Do("frames 300", "click UI Root/GameUI/AutoPlay", "frames 1800");
			string result = play.Do("tree UI Root/Camera/ResultPop");
			Assert.Contains("Sprite_BG_Win  [Raid_Win]", result);
			Assert.Contains("Reward_A  [Acc_Booster]", result);
			Assert.True(Singleton<Tablesmanager>.Instance.m_BossRaidTableManager.m_MissionList[1].IsClear == "Y");
		}
	}

	[Fact]
	public void Job22_BossRaidStartRefusedByTheServer()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			Host.Server.Answer("GOG/bossraid/bossraidstart", "{\"result\": 9, \"message\": \"Raid is full\"}");
			play.Do("click Lobby_Main/Lobby/0_Home/Btns/05_Dungeon", "frames 10", "click " + Dungeon + "7_DungeonSelect/2_Button_Avernus_2/Sprite_BG_Off", "frames 30");
			play.Do("click " + Dungeon + "16_Mission(BossRaid)/2_Detail_Info_Infinity/3_Button_Start", "frames 30");
			Assert.Contains("Raid is full", play.Do("tree MessageBoxUI"));
			Assert.Equal(StaticObject.LOBBY_PAGE.BOSSRAID, Singleton<StaticObject>.Instance.nowPage);
		}
	}

	// The world boss opens once every mission of a difficulty is cleared; scene names the world's boss mission's scene.
	static string WorldBossFight(Play play, string scene, int frames = 3000)
	{
		string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "data", "user", "userinfo.json"));
		Host.Server.Answer("GOG/user/userinfo", json.Replace("\"PointShot\": 55 } }\n\t],", "\"PointShot\": 55 } },\n\t\t{ \"MissionSN\": 102, \"Difficult\": 1, \"Score\": 900, \"TimePoint\": 130, \"PointShot\": 45 }\n\t],"));
		string info = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "data", "gameinfo", "gameinfo.json"));
		Host.Server.Answer("GOG/gameinfo/gameinfo", info.Replace("Stage_1_Boss", scene));
		play.ToLobby();
		string stage = Dungeon + "7_MissionSelect/";
		play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30");
		Assert.Contains("Boss_Icon_off  [Worldboss_on]", play.Do("tree " + stage + "4_WorldBossTimer"));
		play.Do("click " + stage + "4_WorldBossTimer/Boss_Icon_off/Boss_Icon_on/Sprite_Arrow", "frames 10", "click " + stage + "7_World_Boss_Info/3_ButtonGo", "frames 300");
		Assert.Equal(StaticObject.GAME_PAGE.WORLDBOSS, Singleton<StaticObject>.Instance.gamePage);
		play.Do("click UI Root/GameUI/AutoPlay", "frames " + frames);
		return play.Do("tree UI Root/Camera/ResultPop");
	}

	[Fact]
	public void Job23_WorldBossEclipseFightsToItsEnd()
	{
		using (Play play = new Play())
			Assert.Contains("Label_Result", WorldBossFight(play, "Stage_1_Boss"));
	}

	[Fact]
	public void Job23_WorldBossEclipseSkyAndGroundFightToTheirEnd()
	{
		using (Play play = new Play())
			Assert.Contains("Label_Result", WorldBossFight(play, "Stage_2_Boss"));
	}

	[Fact]
	public void Job23_WorldBossSnakeDragonFightsToItsEnd()
	{
		using (Play play = new Play())
			Assert.Contains("Label_Result", WorldBossFight(play, "Stage_3_Boss", 9000));
	}

	[Fact]
	public void Job21_PvpIsLockedBelowLevelTen()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			play.Do("click Lobby_Main/Lobby/0_Home/Btns/05_Dungeon", "frames 10", "click " + Dungeon + "7_DungeonSelect/3_Button_Iscariot/Sprite_BG_Off", "frames 10");
			Assert.Contains("Label_Unlock  \"Needs user level 10\"", play.Do("tree " + Dungeon + "7_DungeonSelect/3_Button_Iscariot"));	// its collider off: no tap
			Assert.Equal("no active object at " + Pvp + "StaticPanel\n", play.Do("tree " + Pvp + "StaticPanel"));
		}
	}
}
