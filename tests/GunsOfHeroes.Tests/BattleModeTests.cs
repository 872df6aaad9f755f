using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BattleModeTests
{
	const string Dungeon = "Lobby_Main/Lobby/DungeonMenu/Dungeon/";
	const string Pvp = Dungeon + "4_PVP/";

	// The server's answer file data/<group>/<name>.json.
	internal static string Data(string group, string name)
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "data", group, name + ".json"));
	}

	// The user's level in the userinfo answer (PVP opens at level 10).
	internal static void AnswerUserLevel(int level)
	{
		Host.Server.Answer("GOG/user/userinfo", Data("user", "userinfo").Replace("\"Level\": 3, \"CurExpPerLevel\": 20", "\"Level\": " + level + ", \"CurExpPerLevel\": 20"));
	}

	static void ToPvp(Play play)
	{
		AnswerUserLevel(10);
		play.ToLobby();
		play.Do("click Lobby_Main/Lobby/0_Home/Btns/05_Dungeon", "frames 10", "click " + Dungeon + "7_DungeonSelect/3_Button_Iscariot/Sprite_BG_Off", "frames 30");
	}

	[Fact]
	public void Job21_PvpRanksRewardsMatchBattleAndResult()
	{
		using (Play play = new Play())
		{
			ToPvp(play);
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

			// Matching: the opponent's team (a pistol, an auto-bomb skill of power 40 and a damage skill of power 50) falls to the
			// player's team: a win, shown and sent (101 + the user's SN 1001, in binary). Its pistol holds its fire here (a shot
			// every 1000 s), so the team's 750 HP lose the bomb's blast (it runs to the player and explodes) and the damage skill's hit.
			Host.Server.Answer("GOG/pvp/pvpstart", Data("pvp", "pvpstart").Replace("\"ShotSpeed\": 0.5,", "\"ShotSpeed\": 1000,"));
			play.Do("click " + Pvp + "StaticPanel/3_TempButton", "frames 300");
			Assert.Equal("Rival", Singleton<StaticObject>.Instance.pvpStartInfo.PvpUserNickName);
			Assert.Contains("Count  \"0\"", play.Do("tree UI Root/GameUI/PvpSkill/Slot_0"));	// the opponent's skill was used
			play.Do("frames 900");
			Assert.Equal(750 - 40 - 50, UnityEngine.Object.FindObjectOfType<PlayerEvent>().HP);
			Assert.Contains("Sprite_BG_Win  [PVP_Win]", play.Do("tree UI Root/Camera/ResultPop"));
			Assert.Contains("szPvpResult=" + Convert.ToString(1102, 2), Host.Server.LastForm("GOG/pvp/pvpresult"));

			play.Do("click UI Root/Camera/ResultPop/Stretch/PVP_Result/BtnOK", "frames 60");
			Assert.Contains("Label_Ranking  \"12\"", play.Do("tree " + Pvp + "StaticPanel/1_MyInfo"));
		}
	}

	// The opponent's pistol hits for 200: the player's team falls, a loss shown and sent (100 + 1001).
	[Fact]
	public void Job21_PvpLostToAStrongerTeam()
	{
		using (Play play = new Play())
		{
			Host.Server.Answer("GOG/pvp/pvpstart", Data("pvp", "pvpstart").Replace("\"Power\": 12,", "\"Power\": 200,"));
			ToPvp(play);
			play.Do("click " + Pvp + "StaticPanel/3_TempButton", "frames 600");
			Assert.Contains("Sprite_BG_Lost  [PVP_Lose]", play.Do("tree UI Root/Camera/ResultPop"));
			Assert.Contains("szPvpResult=" + Convert.ToString(1101, 2), Host.Server.LastForm("GOG/pvp/pvpresult"));
		}
	}

	[Fact]
	public void Job22_BossRaidListDetailWaitingRoomAndAClearedFight()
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
			// The eclipse (600 HP at level 10: 1140) falls: the player's damage is its whole HP and the raid is cleared.
			play.Do("frames 300", "click UI Root/GameUI/AutoPlay", "frames 1200");
			Assert.Contains("nDamage=1140&nBossHP=0&szIsClear=Y", Host.Server.LastForm("GOG/bossraid/bossraidresult"));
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

			// A failed start is told too, and the waiting room stays shut.
			Host.Server.Answer("GOG/bossraid/bossraidstart", "{\"result\": 0}");
			play.Do("click MessageBoxUI/Collider/MessageBox/NonCancle/Button_OK", "click " + Dungeon + "16_Mission(BossRaid)/2_Detail_Info_Infinity/3_Button_Start", "frames 30");
			Assert.Contains("GameStartFail", play.Do("tree MessageBoxUI"));
			Assert.Equal(StaticObject.LOBBY_PAGE.BOSSRAID, Singleton<StaticObject>.Instance.nowPage);
		}
	}

	// The userinfo answer with world 1's missions cleared: its world boss opens.
	static string UserInfoWithMission102Cleared()
	{
		return Data("user", "userinfo").Replace("\"PointShot\": 55 } }\n\t],", "\"PointShot\": 55 } },\n\t\t{ \"MissionSN\": 102, \"Difficult\": 1, \"Score\": 900, \"TimePoint\": 130, \"PointShot\": 45 }\n\t],");
	}

	// The world boss opens once every mission of a difficulty is cleared; scene names the world's boss mission's scene.
	// Returns the result's label once the fight is over.
	static string WorldBossFight(Play play, string scene, int frames)
	{
		Host.Server.Answer("GOG/user/userinfo", UserInfoWithMission102Cleared());
		Host.Server.Answer("GOG/gameinfo/gameinfo", Data("gameinfo", "gameinfo").Replace("Stage_1_Boss", scene));
		play.ToLobby();
		string stage = Dungeon + "7_MissionSelect/";
		play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30");
		Assert.Contains("Boss_Icon_off  [Worldboss_on]", play.Do("tree " + stage + "4_WorldBossTimer"));
		play.Do("click " + stage + "4_WorldBossTimer/Boss_Icon_off/Boss_Icon_on/Sprite_Arrow", "frames 10", "click " + stage + "7_World_Boss_Info/3_ButtonGo", "frames 300");
		Assert.Equal(StaticObject.GAME_PAGE.WORLDBOSS, Singleton<StaticObject>.Instance.gamePage);
		play.Do("click UI Root/GameUI/AutoPlay", "frames " + frames);
		return play.Do("tree UI Root/Camera/ResultPop/Stretch/New_Result/0_Result/Label_Result");
	}

	// A boss cool time of one minute counts down on the mission page, then the boss opens.
	[Fact]
	public void Job23_WorldBossCoolTimeCountsDownThenTheBossOpens()
	{
		using (Play play = new Play())
		{
			const string Timer = Dungeon + "7_MissionSelect/4_WorldBossTimer";
			Host.Server.Answer("GOG/user/userinfo", UserInfoWithMission102Cleared().Replace("\"BossMissionCooltime\": 0 }", "\"BossMissionCooltime\": 1 }"));
			play.ToLobby();
			play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30");
			Assert.Contains("Boss_Icon_off  [Worldboss_off]", play.Do("tree " + Timer));
			string open = play.Do("frames 1900", "tree " + Timer);
			Assert.Contains("Boss_Icon_off  [Worldboss_on]", open);
			Assert.Contains("\"00:00:00\"", open);
		}
	}

	[Fact]
	public void Job23_WorldBossEclipseFallsAndTheMissionIsClear()
	{
		using (Play play = new Play())
		{
			Assert.Contains("MISSION CLEAR", WorldBossFight(play, "Stage_1_Boss", 1100));
			Assert.Equal(0, UnityEngine.Object.FindObjectOfType<WorldBoss_Eclipse>().nowHP);
		}
	}

	// The sky eclipse (1000 HP) calls in the ground eclipse (300); they hand the fight over, the sky eclipse later turns to
	// a new path on its own while the auto fire goes on, until both fall.
	[Fact]
	public void Job23_WorldBossEclipseSkyAndGroundBothFall()
	{
		using (Play play = new Play())
		{
			Assert.Contains("MISSION CLEAR", WorldBossFight(play, "Stage_2_Boss", 1700));
			Assert.Equal(0, UnityEngine.Object.FindObjectOfType<WorldBoss_EclipseSky>().nowHP);
			Assert.Equal(0, UnityEngine.Object.FindObjectOfType<WorldBoss_EclipseGround>().nowHP);
		}
	}

	[Fact]
	public void Job23_WorldBossSnakeDragonFalls()
	{
		using (Play play = new Play())
		{
			Assert.Contains("MISSION CLEAR", WorldBossFight(play, "Stage_3_Boss", 2400));
			Assert.Equal(0, UnityEngine.Object.FindObjectOfType<WorldBoss_SnakeDragon>().nowHP);
		}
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
