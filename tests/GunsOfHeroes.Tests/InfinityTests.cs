using UnityEngine;
using Xunit;

// Job 26: the infinity mission: entry level, mission list, start, floor after floor on the elevator, result.
public class InfinityTests
{
	const string Dungeon = "Lobby_Main/Lobby/DungeonMenu/Dungeon/";
	const string List = Dungeon + "8_Mission(Infinity)/MissionList/Scroll View/Grid/";
	const string Result = "ResultPop/Stretch/New_Result/";

	[Fact]
	public void Job26_FloorsClimbedUntilTheTeamFallsAndTheResultClearsTheMission()
	{
		using (Play play = new Play())
		{
			// The answer has to be set before ToLobby, because the lobby reads the user level
			// while it loads, and the infinity dungeon opens only at level 5.
			BattleModeTests.AnswerUserLevel(5);
			play.ToLobby();
			string list = play.Do("click Lobby_Main/Lobby/0_Home/Btns/05_Dungeon", "frames 10",
				"click " + Dungeon + "7_DungeonSelect/1_Button_Avernus_1/Sprite_BG_Off", "frames 10", "tree " + List);
			// The third row carries Sprite_Lock. This is what makes the next step's click on it a
			// no-op.
			Assert.Contains("Mission_Inf_000003\n    Label_Level  \"3\"\n    Sprite_Boss\n    Sprite_Lock", list);	// after the first open one

			// Mission 3 is locked: the open mission 2 stays chosen and starts from the ready screen.
			play.Do("click " + List + "Mission_Inf_000003", "click " + Dungeon + "8_Mission(Infinity)/Btns/Button_Start", "frames 30",
				"click " + Dungeon + "13_InGameReady/Panel_Static/InGame_Ready/Button_Start/Sprite_Off", "frames 150");
			// Touching a locked mission does not move the choice. The start button therefore runs
			// the mission with serial 2.
			Assert.Equal(2, Singleton<StaticObject>.Instance.InfinityMission.MissionSN);

			// Two floors: a finger on each monster's weak point until it falls; then the elevator climbs to the next floor.
			for (int floor = 1; floor <= 2; floor++)
			{
				// Shoot holds the touch on each monster for 300 frames. The 200 frames after it
				// give the elevator time to finish its climb before the next floor's monsters are
				// read.
				foreach (MonsterActor m in StageTests.Monsters())
					StageTests.Shoot(play, m, 300);
				play.Do("frames 200");
			}
			Assert.Equal(12f, GameObject.Find("Elevator_2016").transform.position.y);		// three floors of 4
			string score = GameObject.Find("ScoreValue").GetComponent<UILabel>().text;
			Assert.Null(GameObject.Find("Coin"));		// monsters drop no coins in the infinity mode

			// The third floor's guards beat the team: the result sends the kills, and the server's clear is applied.
			string result = play.Do("frames 3000", "tree " + Result + "0_Result_Infi");
			// The score is read from the HUD before the result opens. The kill count on the result
			// must show that same text.
			Assert.Contains("Label_Score(Kill)_Count  \"" + score + "\"", result);
			Assert.NotEqual("0", score);
			play.Do("click " + Result + "0_Result_Infi/Button_GoNoRoulette", "frames 30", "click " + Result + "2_Reward/2_Button_Radio", "frames 60");
			// Once the reward is taken, the played mission is marked clear. The selection then
			// moves on to the mission after it.
			Assert.Contains("Mission_Inf_000002\n    Label_Level  \"2\"\n    Sprite_Boss\n    Sprite_Clear", play.Do("tree " + List));
			Assert.Contains("Mission_Inf_000003\n    Label_Level  \"3\"\n    Sprite_Boss\n    Sprite_Select", play.Do("tree " + List));
			Assert.Contains("CountLabel  \"31\"", play.Do("tree Lobby_Main/Lobby/1_HUD/Btns/02_Bounus_Btn"));	// bio coins: 1 + 30
		}
	}

	[Fact]
	public void Job26_BelowTheEntryLevelTheInfinityDungeonStaysShut()
	{
		using (Play play = new Play())
		{
			play.ToLobby();		// the test user is level 3; the infinity dungeon opens at 5
			string button = play.Do("click Lobby_Main/Lobby/0_Home/Btns/05_Dungeon", "frames 10", "tree " + Dungeon + "7_DungeonSelect/1_Button_Avernus_1");
			// The lock text is the localized format filled with the entry level 5. A changed key
			// or level would break this.
			Assert.Contains("Label_Unlock  \"" + string.Format(GlobalUtils.GetText("t_dungeon_need_user_level"), 5) + "\"", button);
			play.Do("click " + Dungeon + "7_DungeonSelect/1_Button_Avernus_1/Sprite_BG_Off", "frames 10");
			// The click on a shut dungeon changes no page. The lobby stays on the dungeon
			// selection.
			Assert.Equal(StaticObject.LOBBY_PAGE.SELECT_DUNGEON, Singleton<StaticObject>.Instance.nowPage);
		}
	}
}
