using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ScratchLobbyA
{
	[Fact]
	public void Scratch()
	{
		const string Stage = "Lobby_Main/Lobby/DungeonMenu/Dungeon/7_MissionSelect";
		const string Ready = "Lobby_Main/Lobby/DungeonMenu/Dungeon/13_InGameReady/Panel_Static/InGame_Ready";
		using (Play play = new Play())
		{
			string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "data", "user", "userinfo.json")).Replace("\"RewardTutorial\": \"Y\"", "\"RewardTutorial\": \"N\"");
			Host.Server.Answer("GOG/user/userinfo", json);
			Host.Server.Answer("GOG/user/attend", "{\"result\": 1, \"user_attend_info\": {\"AttendCount\": 1, \"AttendToday\": 1}}");
			play.ToLobby();
			string log = "progress " + TutorialManager.Instance.tutoProgress + "\n";
			log += play.Do("click Lobby_Main/Lobby/0_Home/Btns/06_Mission", "frames 30",
				"click " + Stage + "/6_Mission_List/Scrollview/Panel/Grid/ListMission_item_000000", "frames 2",
				"click " + Stage + "/3_ButtonGo", "frames 30",
				"click " + Ready + "/Button_Start/Sprite_Off", "frames 10");
			log += "progress " + TutorialManager.Instance.tutoProgress + "\n";
			log += play.Do("frames 200", "click UI Root/GameUI/AutoPlay", "frames 1500", "tree ResultPop");
			log += play.Do("click ResultPop/Stretch/New_Result/0_Result/Button_GoLevelUp", "frames 300", "tree ResultPop");
			log += play.Do("click ResultPop/Stretch/New_Result/1_LevelUp/Button_GoRoulette", "frames 30", "click UI_GameRoulette/Panel_BG/Sprite_BG(R)", "frames 30", "tree UI_GameRoulette");
			log += play.Do("click UI_GameRoulette/Panel_Result/Button_Close", "click UI_GameRoulette/Panel_Over/Roulette_Down/Button_OK", "frames 100", "tree");
			log += "progress " + TutorialManager.Instance.tutoProgress + "\n";
			File.WriteAllText("/tmp/lobbyA/scratch.txt", log);
		}
	}
}
