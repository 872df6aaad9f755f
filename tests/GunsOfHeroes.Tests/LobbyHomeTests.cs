/*
 * Drives the lobby from login as a player would, through Play.Do scripts of clicks, frame waits,
 * typing and tree dumps. It checks both the shown UI text and the game's singletons. Each test
 * builds its own Play session. Replacement server answers are set before ToLobby, since the lobby
 * sends its user info, lobby status and quest requests while it loads. AnswerUserInfo edits the
 * stored userinfo.json by plain text replacement, so its search strings must match that file
 * exactly. The tests cover the HUD and stamina timer, team editing, level-up and evolution,
 * settings, tutorial dialogs and the store's nickname change.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Lobby home and HUD, my room, character detail, nickname, settings, tutorial and dialogs: played from the start.
public class LobbyHomeTests
{
	const string Home = "Lobby_Main/Lobby/0_Home/Btns/";
	const string Back = "Lobby_Main/Lobby/1_HUD/Lobby_Title/SubTitle/BtnsLabels/Backbtn";
	const string Team = "Lobby_Main/Lobby/13_TeamSetting/Team/";
	const string Detail = "Lobby_Main/Lobby/3_DetailInfo/Btns/";
	/// <summary>
	/// The first item of the character list, which in these tests is the pistol.
	/// </summary>
	const string MyRoomFirst = "Lobby_Main/Lobby/2_MyRoom/ScrollParent_Char/List_Character/grid/ListCharacter_item_000000";
	/// <summary>
	/// OK of the message box without a cancel button; the withdraw confirmation uses the OnCancle
	/// box instead.
	/// </summary>
	const string BoxOK = "MessageBoxUI/Collider/MessageBox/NonCancle/Button_OK";

	// The user info answer file with some values replaced (what another user's server would send).
	static void AnswerUserInfo(params string[] fromTo)
	{
		// Reads the copy under the test output folder, so the data file has to be there at run
		// time.
		string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "data", "user", "userinfo.json"));
		// Arguments come in from/to pairs. Replace changes every match, and a search string not
		// found in the file leaves the answer unchanged without any error.
		for (int i = 0; i < fromTo.Length; i += 2)
			json = json.Replace(fromTo[i], fromTo[i + 1]);
		Host.Server.Answer("GOG/user/userinfo", json);
	}

	[Fact]
	public void Job03_HudShowsCurrenciesStaminaRechargesAndPagesGoBackHome()
	{
		using (Play play = new Play())
		{
			// Stamina 4 with a 6-second cooltime, so a recharge can fall inside the frames waited
			// below; the charge answer then returns 5.
			AnswerUserInfo("\"Stamina\": 20", "\"Stamina\": 4", "\"StaminaCooltime\": 300", "\"StaminaCooltime\": 6");
			Host.Server.Answer("GOG/user/lobbystatus", "{\"result\": 1, \"lobby_status_info\": {\"NoticePostBox\": 1}, \"user_info\": {\"Stamina\": 4, \"StaminaCooltime\": 6}}");
			Host.Server.Answer("GOG/user/userstaminacharge", "{\"result\": 1, \"Stamina\": 5, \"StaminaCooltime\": 0}");
			play.ToLobby();
			string hud = play.Do("tree Lobby_Main/Lobby/1_HUD");
			Assert.Contains("CountLabel  \"x4\"", hud);
			Assert.Contains("CountLabel  \"50\"", hud);
			// Gold is the stored GameMoney of 3000, shown with a thousands separator.
			Assert.Contains("CountLabel  \"3,000\"", hud);
			Assert.Contains("02_UserName  \"Tester\"", hud);
			// Only the prefix is checked, since the seconds keep ticking while frames run.
			Assert.Contains("TimerLabel  \"0:0", hud);
			// NoticePostBox 1 in the lobby status lights the post button's new icon.
			Assert.Equal(Color.white, GameObject.Find(Home + "07_Post_Btn/New_icon").GetComponent<UISprite>().color);
			Assert.DoesNotContain("Label", play.Do("tree MessageBoxUI"));

			// After the wait the cooltime has run out and the HUD shows the charged stamina of 5.
			Assert.Contains("CountLabel  \"x5\"", play.Do("frames 300", "tree Lobby_Main/Lobby/1_HUD/Btns"));

			Assert.Contains("t_subtitle_character", play.Do("click " + Home + "03_Character", "frames 30", "tree Lobby_Main/Lobby/1_HUD"));
			Assert.Contains("2_MyRoom", play.Do("tree Lobby_Main/Lobby"));
			// Back from a sub page returns to home and drops my room from the tree, while the HUD
			// keeps the user name.
			string home = play.Do("click " + Back, "frames 30", "tree Lobby_Main/Lobby");
			Assert.Contains("0_Home", home);
			Assert.DoesNotContain("2_MyRoom", home);
			Assert.Contains("02_UserName  \"Tester\"", home);
		}
	}

	[Fact]
	public void Job03_LobbyStatusErrorShowsTheServerMessage()
	{
		using (Play play = new Play())
		{
			// A non-success result carries a message, which the box shows as it is.
			Host.Server.Answer("GOG/user/lobbystatus", "{\"result\": 9, \"message\": \"Lobby busy\"}");
			play.ToLobby();
			Assert.Contains("Lobby busy", play.Do("tree MessageBoxUI"));
		}
	}

	[Fact]
	public void Job04_MyRoomListsCharactersAndTheTeamIsClearedArrangedAndMoved()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			string room = play.Do("click " + Home + "03_Character", "frames 30", "tree Lobby_Main/Lobby/2_MyRoom");
			Assert.Contains("Label_Name  \"t_char_pistol\"", room);
			Assert.Contains("Label_Name  \"t_char_shotgun\"", room);
			Assert.Contains("Count  \"1/15\"", room);

			// team clear: the shotgun in slot 1 leaves the team
			play.Do("click " + Back, "frames 30", "click " + Home + "00_TeamSetting", "frames 30");
			// Slot 1 starts with the shotgun; quitting the team leaves the Friend placeholder icon
			// in that slot.
			Assert.Contains("Icon  [Shotgun_1]", play.Do("tree " + Team + "Slot_1"));
			play.Do("click " + Team + "Slot_1/Icon", "frames 30", "click " + Detail + "2_Button_Quit", "frames 30");
			Assert.Contains("t_detail_quit_team_done", play.Do("tree MessageBoxUI"));
			play.Do("click " + BoxOK, "frames 10");
			Assert.Contains("Icon  [Friend]", play.Do("tree " + Team + "Slot_1"));

			// team arrangement: from the character list into slot 3
			play.Do("click Lobby_Main/Lobby/13_TeamSetting/Inven/grid/Item_1/Icon", "frames 30");
			Assert.Contains("t_detail_btn_join", play.Do("tree " + Detail));
			// Join from the detail page, then the target slot's Select places the character there.
			play.Do("click " + Detail + "2_Button_Join", "frames 30", "click " + Team + "Slot_3/Select", "frames 30");
			Assert.Contains("Icon  [Shotgun_1]", play.Do("tree " + Team + "Slot_3"));

			// slot move: from slot 3 to slot 5
			play.Do("click " + Team + "Slot_3/Icon", "frames 30", "click " + Detail + "2_Button_Move", "frames 30", "click " + Team + "Slot_5/Select", "frames 30");
			Assert.Contains("Icon  [Friend]", play.Do("tree " + Team + "Slot_3"));
			Assert.Contains("Icon  [Shotgun_1]", play.Do("tree " + Team + "Slot_5"));
			// GetCharacter(2) is the shotgun, and its SlotPos holds the slot it moved to.
			Assert.Equal(5, Singleton<GogCharacterInven>.Instance.GetCharacter(2).m_CharacterUpdateData.SlotPos);
		}
	}

	[Fact]
	public void Job05_DetailShowsStatsAndLevelsUpByGold()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			string detail = play.Do("click " + Home + "03_Character", "frames 30", "click " + MyRoomFirst, "frames 30", "tree Lobby_Main/Lobby/3_DetailInfo");
			Assert.Contains("1_Label_Level(KR)  \"Lv. 3\"", detail);
			Assert.Contains("3_Label_HP  \"330\"", detail);
			Assert.Contains("3_Label_Reload  \"1.5s\"", detail);
			Assert.Contains("Sprite_Job  [weapon_Pistol_icon_00]", detail);

			string confirm = play.Do("click " + Detail + "4_Button_LevelUp", "frames 10", "tree Lobby_Main/Lobby/3_DetailInfo/ConfirmBuy");
			// The level-up from 3 to 4 costs 40 gold, so gold goes from 3,000 to the 2,960 checked
			// after OK.
			Assert.Contains("Label  \"40\"", confirm);
			string result = play.Do("click Lobby_Main/Lobby/3_DetailInfo/ConfirmBuy/Button_Ok", "frames 30", "tree Lobby_Main/Lobby/7_GetCharacter");
			Assert.Contains("t_getchar_title_lvup", result);
			Assert.Contains("1_Info  \"Lv 4\"", result);
			Assert.DoesNotContain("Backbtn", result);
			// HP rises from 330 at level 3 to 360 at level 4, shown after the result animation's
			// 100 frames.
			Assert.Contains("3_Label_HP  \"360\"", play.Do("frames 100", "tree Lobby_Main/Lobby/7_GetCharacter/Enchant_Upgrade_Stat/Stat_Info/After_Stat"));
			Assert.Contains("CrtGold_num  \"2,960\"", play.Do("click Lobby_Main/Lobby/7_GetCharacter/Enchant_Upgrade_Stat/OK_BTN", "frames 5", "tree Lobby_Main/Lobby/7_GetCharacter/LevelUPReTryRoot"));
		}
	}

	[Fact]
	public void Job05_EvolutionOfAMaxedCharacterAndRefusalBelowMax()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			// At level 3 the pistol is not maxed, so the compose button shows the cannot-evolve
			// message.
			play.Do("click " + Home + "03_Character", "frames 30", "click " + MyRoomFirst, "frames 30", "click " + Detail + "5_Button_Compose", "frames 5");
			Assert.Contains("t_detail_cannot_evolve_now", play.Do("tree MessageBoxUI"));
		}
		using (Play play = new Play())
		{
			// The pistol gets level 30 and EnchantLevel 10, and gold becomes 30,000. Evolution
			// then leaves 20,000, so it costs 10,000 here.
			AnswerUserInfo("\"Level\": 3, \"CurExpPerLevel\": 10", "\"Level\": 30, \"CurExpPerLevel\": 10", "\"EnchantLevel\": 0, \"EnchantBonusRate\": 0, \"TeamPos\": 1, \"SlotPos\": 0", "\"EnchantLevel\": 10, \"EnchantBonusRate\": 0, \"TeamPos\": 1, \"SlotPos\": 0", "\"GameMoney\": 3000", "\"GameMoney\": 30000");
			play.ToLobby();
			play.Do("click " + Home + "03_Character", "frames 30", "click " + MyRoomFirst, "frames 30", "click " + Detail + "5_Button_Compose", "frames 5");
			string result = play.Do("click Lobby_Main/Lobby/3_DetailInfo/ConfirmBuy/Button_Ok", "frames 30", "tree Lobby_Main/Lobby/7_GetCharacter");
			Assert.Contains("Pistol_2", result);
			// Evolution replaces list SN 1 with list SN 3, a star 2 pistol.
			Assert.Null(Singleton<GogCharacterInven>.Instance.GetCharacter(1));
			Assert.Equal(2, Singleton<GogCharacterInven>.Instance.GetCharacter(3).m_GogCharacterBase.Star);
			string back = play.Do("click Lobby_Main/Lobby/7_GetCharacter/Panel/Backbtn", "frames 30", "tree Lobby_Main/Lobby");
			Assert.Contains("CountLabel  \"20,000\"", back);
			Assert.Contains("0_Character_Name  \"t_char_pistol2\"", back);
		}
	}
	const string Settings = "Lobby_Main/Lobby/4_Setting/";
	const string SettingBtns = Settings + "Setting_Mobile/Btns/";

	[Fact]
	public void Job17_SettingsSoundIsKeptLinksOpenCouponIsSentAndWithdrawQuits()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			Assert.Contains("t_setting_withdraw", play.Do("click " + Home + "08_Setting_Btn", "frames 5", "tree " + Settings));

			play.Do("click " + SettingBtns + "01_Sounds");
			// Sound off writes SoundSet 0 and pauses AudioListener; a second click restores both.
			Assert.Equal(0, PlayerPrefs.GetInt("SoundSet", 1));
			Assert.True(AudioListener.pause);
			play.Do("click " + SettingBtns + "01_Sounds");
			Assert.Equal(1, PlayerPrefs.GetInt("SoundSet", 1));
			Assert.False(AudioListener.pause);

			play.Do("click " + SettingBtns + "06_FAQ");
			// Links are not opened in the test; the last requested URL is read back from
			// Engine.LastOpenedUrl.
			Assert.Equal("http://support.example/faq/list_view/goh", Engine.LastOpenedUrl);
			play.Do("click " + SettingBtns + "09_Notice");
			Assert.Equal("https://www.facebook.com/GunsofHeroes", Engine.LastOpenedUrl);

			play.Do("click " + SettingBtns + "08_COUPON", "frames 5", "type " + Settings + "CouponInput/Main_BG/Input_BG abcd1234", "click " + Settings + "CouponInput/OK_Btn", "frames 30");
			Assert.Contains("t_coupon_reward_mail", play.Do("tree MessageBoxUI"));
			play.Do("click " + BoxOK, "frames 5");
			// After OK the settings page is closed, so its tree dump reports no active object.
			Assert.Contains("no active object", play.Do("tree " + Settings));

			play.Do("click " + Home + "08_Setting_Btn", "frames 5", "click " + SettingBtns + "03_Leave", "frames 5");
			Assert.Contains("t_lobby_confirm_remove_account", play.Do("tree MessageBoxUI"));
			play.Do("click MessageBoxUI/Collider/MessageBox/OnCancle/Button_OK", "frames 30");
			Assert.Contains("t_lobby_done_remove_account", play.Do("tree MessageBoxUI"));
			// Withdrawal deletes the Prologue_check key before the done box's OK requests quit.
			Assert.False(PlayerPrefs.HasKey("Prologue_check"));
			play.Do("click " + BoxOK);
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void Job24_DoneQuestDialogPlaysInTheLobbyThenTheQuestPageOpens()
	{
		using (Play play = new Play())
		{
			// A done quest (Status 1) that carries DialogSN 1 makes the lobby play that dialog as
			// soon as it opens.
			Host.Server.Answer("GOG/quest/questlist", "{\"result\": 1, \"quest_list\": [{\"QuestListSN\": 1, \"QuestSN\": 7, \"QuestName\": \"t_quest_7\", \"SatisfyValue\": 1, \"CompleteValue\": 1, \"Status\": 1, \"DialogSN\": 1}]}");
			play.ToLobby();
			string dialog = play.Do("tree Lobby_Main/Lobby/15_Dialog");
			Assert.Contains("Label_Text  \"Welcome, commander. Let me show you around.\"", dialog);
			Assert.Contains("Label_Name  \"t_char_pistol\"", dialog);
			Assert.Contains("First, set up your team.", play.Do("click Lobby_Main/Lobby/15_Dialog/Sprite_Arrow", "frames 5", "tree Lobby_Main/Lobby/15_Dialog"));
			// The last arrow closes the dialog and opens the quest page, 12_Achievement.
			string after = play.Do("click Lobby_Main/Lobby/15_Dialog/Sprite_Arrow", "frames 30", "tree Lobby_Main/Lobby");
			Assert.DoesNotContain("15_Dialog", after);
			Assert.Contains("12_Achievement", after);
		}
	}

	[Fact]
	public void Job24_TutorialTeamDialogAfterTheFirstMissionLeadsToTeamSetting()
	{
		using (Play play = new Play())
		{
			// RewardTutorial N makes the first mission run as the tutorial.
			AnswerUserInfo("\"RewardTutorial\": \"Y\"", "\"RewardTutorial\": \"N\"");
			Host.Server.Answer("GOG/user/attend", "{\"result\": 1, \"user_attend_info\": {\"AttendCount\": 1, \"AttendToday\": 1}}");
			StageTests.StartFirstMission(play);

			// the tutorial mission: at each group of monsters the game stops for a dialog (the clock stands, no shot), and once more at the end
			const string Tuto = "UI Root/GameUI/Dialog_Tuto/Dial/";
			Assert.Contains("Tap to shoot the enemies.", play.Do("frames 260", "tree " + Tuto));
			RankTime clock = GameObject.Find("PlayerPath_01").GetComponent<RankTime>();
			// The clock and the first monster's HP are read while the dialog is up; 150 frames of
			// shooting change neither.
			int seconds = clock.TimeScroe();
			MonsterActor first = StageTests.Monsters()[0];
			StageTests.Shoot(play, first, 150);
			Assert.Equal(seconds, clock.TimeScroe());
			Assert.Equal(100, first.nowHP);
			// Each arrow click resumes play, every monster of the next group is shot down, and the
			// following dialog appears.
			foreach (string next in new[] { "Use a skill when it is charged.", "Well done. The stage is clear." })
			{
				play.Do("click " + Tuto + "Sprite_Arrow", "frames 5");
				foreach (MonsterActor m in StageTests.Monsters())
					StageTests.Shoot(play, m, 300);
				Assert.Contains(next, play.Do("frames 300", "tree " + Tuto));
			}
			Assert.Contains("MISSION CLEAR", play.Do("click " + Tuto + "Sprite_Arrow", "frames 300", "tree ResultPop"));

			// back in the lobby: the home plays the team dialog
			play.Do("click ResultPop/Stretch/New_Result/0_Result/Button_GoLevelUp", "frames 100",
				"click ResultPop/Stretch/New_Result/1_LevelUp/Button_GoLobbyLvUp", "frames 100", "click " + Back, "frames 120");
			Assert.Contains("Put two heroes side by side in the team.", play.Do("tree Lobby_Main/Lobby/15_Dialog"));
			play.Do("click Lobby_Main/Lobby/15_Dialog/Sprite_Arrow", "frames 120");
			// The team dialog sets the tutorial step to team setting and raises the team button's
			// label depth to at least 1000.
			Assert.Equal(TutorialManager.TUTO_PROCESS._TEAMSEETING, TutorialManager.Instance.tutoProgress);
			Assert.Contains("0_Home", play.Do("tree Lobby_Main/Lobby"));
			Assert.True(GameObject.Find(Home + "00_TeamSetting/BtnName").GetComponent<UILabel>().depth >= 1000);
		}
	}
	[Fact]
	public void Job16_NicknameChangeFromTheStoreAndAnEmptyNameSendsNothing()
	{
		using (Play play = new Play())
		{
			const string Store = "Lobby_Main/Lobby/8_Store/";
			const string Dlg = Store + "ChangeNickName/Panel/NickCrateDlg/";
			play.ToLobby();
			play.Do("click " + Home + "04_Store", "frames 30", "click " + Store + "Tabs/4_Special", "frames 30");
			Assert.Contains("t_shop_change_nickname", play.Do("tree " + Store + "ScrollParent"));
			// The first special item is the nickname change; confirming the purchase opens the
			// change dialog.
			play.Do("click " + Store + "ScrollParent/List/grid/ListStore_item_000000", "frames 5", "click " + Store + "ConfirmBuy/Button_Ok", "frames 5");
			Assert.Contains("t_shop_nickname_label0", play.Do("tree " + Store + "ChangeNickName"));

			// an empty name: nothing is sent, the dialog stays
			play.Do("click " + Dlg + "Button_OK", "frames 30");
			Assert.Contains("NickCrateDlg", play.Do("tree " + Store + "ChangeNickName"));
			Assert.DoesNotContain("Label", play.Do("tree MessageBoxUI"));
			Assert.Equal("Tester", Singleton<StaticObject>.Instance.m_AppMainInfo.m_NickName);

			play.Do("type " + Dlg + "Input Quill 77", "click " + Dlg + "Button_OK", "frames 30");
			Assert.Contains("Your nickname is now Quill 77.", play.Do("tree MessageBoxUI"));
			Assert.StartsWith("no active object", play.Do("tree " + Store + "ChangeNickName"));
			// The ruby count after the nickname purchase is 40.
			Assert.Contains("CountLabel  \"40\"", play.Do("tree Lobby_Main/Lobby/1_HUD/Btns/01_Ruby_Btn"));
			Assert.Contains("02_UserName  \"Quill 77\"", play.Do("click " + BoxOK, "click " + Back, "frames 30", "tree Lobby_Main/Lobby/1_HUD"));
		}
	}
}
