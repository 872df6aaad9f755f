/*
 * Plays the lobby's mailbox, friends, achievement and daily quest, attendance and VIP screens
 * through Play. Each test opens a fresh Play in a using block so the host is stopped afterwards.
 * Some tests first replace a server answer with Host.Server.Answer, before ToLobby, because the
 * lobby uses these answers as soon as it opens. The tests then click object paths and check the
 * text dumps that "tree" prints, where a label shows as its name, two spaces and its quoted text.
 * Message boxes show localisation keys rather than final text, so they are checked by key.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Mailbox, friends, achievements and daily quests, attendance bonus and VIP: played from the start.
public class LobbySocialTests
{
	/// <summary>
	/// Home, Mail, Friend and Quest end with a slash so child names can be appended directly. Hud
	/// has no trailing slash and is only dumped whole.
	/// </summary>
	const string Home = "Lobby_Main/Lobby/0_Home/Btns/";
	const string Hud = "Lobby_Main/Lobby/1_HUD/Btns";
	/// <summary>
	/// BoxOK closes a one-button message box (NonCancle). AskOK confirms a two-button question
	/// (OnCancle), which the friend actions show before they send anything.
	/// </summary>
	const string BoxOK = "MessageBoxUI/Collider/MessageBox/NonCancle/Button_OK";
	const string AskOK = "MessageBoxUI/Collider/MessageBox/OnCancle/Button_OK";
	const string Mail = "Lobby_Main/Lobby/9_MailBox/";
	const string Friend = "Lobby_Main/Lobby/10_Friend/";
	const string Quest = "Lobby_Main/Lobby/12_Achievement/";

	[Fact]
	public void Job11_MailboxListsPostsReceivesOneAndAll()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			// Do runs its commands in order and joins their printed output, so the returned text
			// carries the mailbox tree dump.
			string list = play.Do("click " + Home + "07_Post_Btn", "frames 30", "tree " + Mail);
			Assert.Contains("\"Alice: Present Gold x500\"", list);
			Assert.Contains("\"Coupon Ruby x10\"", list);

			// Gold starts at 3,000, as the store tests also assert, so taking the 500-gold present
			// in the first row gives 3,500.
			play.Do("click " + Mail + "ScrollParent/Reward_List/grid/list_post_item_000000/Button_OK", "frames 30");
			Assert.Contains("t_post_success_reward", play.Do("tree MessageBoxUI"));
			Assert.Contains("CountLabel  \"3,500\"", play.Do("tree " + Hud));
			// A received post leaves the list.
			Assert.DoesNotContain("Alice", play.Do("tree " + Mail));

			// The success box is closed before Receive All is clicked. The remaining posts then
			// bring gold from 3,500 to 4,000 and rubies from 50 to 60, which is the coupon's 10.
			play.Do("click " + BoxOK, "click " + Mail + "Panel/2_Button_ReciveAll/Sprite_BG", "frames 30");
			Assert.Contains("t_post_received_all_reward", play.Do("tree MessageBoxUI"));
			string hud = play.Do("tree " + Hud);
			Assert.Contains("CountLabel  \"4,000\"", hud);
			Assert.Contains("CountLabel  \"60\"", hud);
			string box = play.Do("tree " + Mail);
			Assert.DoesNotContain("Coupon", box);
			// With every post taken, the Receive All button is no longer listed, just as for an
			// empty mailbox.
			Assert.DoesNotContain("2_Button_ReciveAll", box);
		}
	}

	[Fact]
	public void Job11_EmptyMailboxOffersNoReceiveAll()
	{
		using (Play play = new Play())
		{
			// A successful result with an empty list.
			Host.Server.Answer("GOG/postbox/postlist", "{\"result\": 1, \"list\": []}");
			play.ToLobby();
			string box = play.Do("click " + Home + "07_Post_Btn", "frames 30", "tree " + Mail);
			Assert.DoesNotContain("2_Button_ReciveAll", box);
			// Post titles read like "Gold x500", so no " x" means no post row is shown.
			Assert.DoesNotContain(" x", box);
			// Host.Run answers "no active object" when the clicked path is absent or inactive.
			Assert.StartsWith("no active object", play.Do("click " + Mail + "Panel/2_Button_ReciveAll/Sprite_BG"));
		}
	}

	[Fact]
	public void Job11_ASoulPostAloneOffersNoReceiveAll()
	{
		using (Play play = new Play())
		{
			// The single post has PostType 2 and ItemType 5. It is listed, but on its own it does
			// not bring up Receive All.
			Host.Server.Answer("GOG/postbox/postlist", "{\"result\": 1, \"list\": [ { \"PostListSN\": 21, \"SendUserNickName\": \"\", \"PostType\": 2, \"ItemType\": 5, \"ItemValue\": 1, \"RetentionPeriod\": 600 } ]}");
			play.ToLobby();
			string box = play.Do("click " + Home + "07_Post_Btn", "frames 30", "tree " + Mail);
			Assert.Contains("list_post_item_000000", box);
			Assert.DoesNotContain("2_Button_ReciveAll", box);
		}
	}

	[Fact]
	public void Job12_FriendsListPresentVisitRequestAndAccept()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			string friends = play.Do("click " + Home + "02_Friend", "frames 30", "tree " + Friend);
			Assert.Contains("1_Label_UserName  \"Alice\"", friends);
			Assert.Contains("1_Label_UserName  \"Bob\"", friends);
			// Shows the friend count against the list's cap.
			Assert.Contains("1_Label_Count  \"2/50\"", friends);

			// This first friend row is used twice: first to send a present, later to visit.
			string alice = Friend + "ListRoot/ScrollParent/FriendList/Grid/FriendListType1(Clone)/";
			play.Do("click " + alice + "Button_Send/Sprite", "click " + AskOK, "frames 30");
			Assert.Contains("t_friend_present_done", play.Do("tree MessageBoxUI"));
			// After a present, the row's send button is inactive, so a second present cannot be
			// clicked.
			Assert.StartsWith("no active object", play.Do("click " + BoxOK, "click " + alice + "Button_Send/Sprite"));

			play.Do("click " + Friend + "MainButton/FriendAddButton", "frames 30");
			string lists = play.Do("tree " + Friend + "ListRoot");
			Assert.Contains("\"Carol\"", lists);		// recommended
			Assert.Contains("\"Dave\"", lists);			// asked by me
			play.Do("click " + Friend + "ListRoot/RecommendList/ScrollParent_R/Scroll View/Grid/FriendListType2(Clone)/Button_Add/Sprite", "click " + AskOK, "frames 30");
			Assert.Contains("t_friend_request_done", play.Do("tree MessageBoxUI"));

			// The StandBy tab of the waiting list shows requests received. Accepting one of them
			// gives t_friend_accepted.
			play.Do("click " + BoxOK, "click " + Friend + "Friend_List/FriendAdd_List/1_WatingList(Scroll)/Button_StandBy/Sprite_BG", "frames 30");
			Assert.Contains("\"Erin\"", play.Do("tree " + Friend + "ListRoot/StandByList"));
			play.Do("click " + Friend + "ListRoot/StandByList/ScrollParent_S/Scroll View/Grid/FriendListType2(Clone)/Button_Add/Sprite", "click " + AskOK, "frames 30");
			Assert.Contains("t_friend_accepted", play.Do("tree MessageBoxUI"));
			// The Request tab reuses StandByList for requests sent. The accepted request is no
			// longer among them.
			play.Do("click " + BoxOK, "click " + Friend + "Friend_List/FriendAdd_List/1_WatingList(Scroll)/Button_Request/Sprite_BG", "frames 30");
			string asked = play.Do("tree " + Friend + "ListRoot/StandByList");
			Assert.Contains("\"Dave\"", asked);		// the requests I sent
			Assert.DoesNotContain("\"Erin\"", asked);

			play.Do("click " + BoxOK, "click " + Friend + "MainButton/FriendButton", "frames 30");
			// Visiting swaps the home to the friend's: a back button, the friend's launcher and
			// their name in the HUD. After going back, the friends screen is listed again.
			play.Do("click " + alice + "Button_Visit/Sprite", "click " + AskOK, "frames 60");
			string home = play.Do("tree Lobby_Main/Lobby/0_Home");
			Assert.Contains("Button_Back_From_Friend", home);
			Assert.Contains("Launcher_1", home);
			Assert.Contains("02_UserName  \"Alice\"", play.Do("tree Lobby_Main/Lobby/1_HUD"));
			Assert.Contains("1_Label_UserName  \"Bob\"", play.Do("click Lobby_Main/Lobby/0_Home/Etc/Button_Back_From_Friend", "frames 60", "tree " + Friend));
		}
	}

	[Fact]
	public void Job12_SearchByNicknameListsTheUser()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			play.Do("click " + Home + "02_Friend", "frames 30", "click " + Friend + "MainButton/FriendAddButton", "frames 30");
			// The input path contains spaces, so the type command takes it in quotes, followed by
			// the text to type.
			play.Do("type \"" + Friend + "Friend_List/FriendAdd_List/BG (1)/Input (1)\" Frank", "click " + Friend + "Friend_List/FriendAdd_List/Button_Search/Sprite_BG", "frames 30");
			Assert.Contains("Frank", play.Do("tree " + Friend + "ListRoot/SearchFriendList"));
		}
	}

	[Fact]
	public void Job12_SearchForABannedWordIsRefusedAndCleared()
	{
		using (Play play = new Play())
		{
			// The quoted path is kept in a constant so that both "type" and "tree" can use it.
			const string Input = "\"" + Friend + "Friend_List/FriendAdd_List/BG (1)/Input (1)\"";
			play.ToLobby();
			play.Do("click " + Home + "02_Friend", "frames 30", "click " + Friend + "MainButton/FriendAddButton", "frames 30");
			// The search is refused with the banned-word message, the input label is emptied and
			// no result row holds the typed text.
			play.Do("type " + Input + " Ad Min", "click " + Friend + "Friend_List/FriendAdd_List/Button_Search/Sprite_BG", "frames 30");
			Assert.Contains("t_Nickname_Banword_desc", play.Do("tree MessageBoxUI"));
			Assert.Contains("Label  \"\"", play.Do("tree " + Input));
			Assert.DoesNotContain("Ad Min", play.Do("tree " + Friend + "ListRoot"));
		}
	}

	[Fact]
	public void Job13_AchievementsAndDailyQuestsGiveTheirRewards()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			play.Do("click " + Home + "01_Quest", "frames 60");
			// Achievements are listed under ScrollParent_Infi as list_finite_item rows. One is
			// complete (1/1) and one is in progress (1/5).
			string finite = play.Do("tree " + Quest + "ScrollParent_Infi");
			Assert.Contains("Label_Count  \"1/1\"", finite);
			Assert.Contains("Label_Count  \"1/5\"", finite);
			// Claiming the first row raises rubies from 50 to 60. Its t_quest_2 entry then leaves
			// the list.
			play.Do("click " + Quest + "ScrollParent_Infi/List(Infinity)/grid/list_finite_item_000000/Button_Reward", "frames 60");
			Assert.Contains("t_achieve_get_reward", play.Do("tree MessageBoxUI"));
			Assert.Contains("CountLabel  \"60\"", play.Do("tree " + Hud));
			Assert.DoesNotContain("t_quest_2", play.Do("tree " + Quest + "ScrollParent_Infi"));

			// The daily quests are under ScrollParent_Limit as list_daily_item rows.
			play.Do("click " + BoxOK, "click " + Quest + "panel/DailyButton", "frames 60");
			string daily = play.Do("tree " + Quest + "ScrollParent_Limit");
			Assert.Contains("Label_Count  \"2/2\"", daily);
			Assert.Contains("Label_Count  \"1/3\"", daily);
			play.Do("click " + Quest + "ScrollParent_Limit/List(Limited)/grid/list_daily_item_000000/Button_Reward", "frames 60");
			Assert.Contains("t_achieve_get_reward", play.Do("tree MessageBoxUI"));
			// The daily reward brings gold from 3,000 to 3,200. Afterwards no row has a reward
			// button, since the other quest stands at 1/3.
			Assert.Contains("CountLabel  \"3,200\"", play.Do("tree " + Hud));
			daily = play.Do("tree " + Quest + "ScrollParent_Limit");
			Assert.DoesNotContain("2/2", daily);
			Assert.DoesNotContain("Button_Reward", daily);
		}
	}

	[Fact]
	public void Job14_AttendanceBonusShowsTheDaysAndTakesTodaysReward()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			// The attendance popup opens by itself once the lobby is reached.
			string attend = play.Do("tree Lobby_Main/Lobby/11_Check_Attend");
			Assert.Contains("DayLabel  \"3\"", attend);
			Assert.Contains("Label  \"1,000\"", attend);
			Assert.Contains("Sprite_OK", attend);		// day 1 taken
			Assert.Contains("Sprite_Light", attend);	// day 2 is today
			// Row 000001 is the second day, which is today's. Closing the reward box then closes
			// the popup too.
			play.Do("click Lobby_Main/Lobby/11_Check_Attend/ScrollParent/List/grid/ListAttend_item_000001", "frames 5");
			Assert.Contains("t_attend_done_reward", play.Do("tree MessageBoxUI"));
			Assert.StartsWith("no active object", play.Do("click " + BoxOK, "frames 5", "tree Lobby_Main/Lobby/11_Check_Attend"));
		}
	}

	[Fact]
	public void Job14_AnAttendanceErrorIsToldAndTheLobbyGoesOn()
	{
		using (Play play = new Play())
		{
			// A non-success result with a message. The popup is then not shown, and the lobby's
			// status request still runs.
			Host.Server.Answer("GOG/user/attend", "{\"result\": 9, \"message\": \"Attendance closed\"}");
			play.ToLobby();
			Assert.StartsWith("no active object", play.Do("tree Lobby_Main/Lobby/11_Check_Attend"));
			Assert.Equal(Color.white, GameObject.Find(Home + "07_Post_Btn/New_icon").GetComponent<UISprite>().color);	// the lobby status was asked
		}
	}

	[Fact]
	public void Job15_VipShowsGradePointsAndEachGradesBenefits()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			// The current points, 150, are the two entries 100 + 50 in the user info's
			// vip_point_list. 100 of them are due to expire, which leaves 50.
			string vip = play.Do("click " + Home + "10_Vip_Btn", "frames 5", "tree Lobby_Main/Lobby/14_VIP");
			Assert.Contains("3_label_Rank  \"VIP 01\"", vip);
			Assert.Contains("5_label_now_point_data  \"150\"", vip);
			Assert.Contains("7_label_delete_data  \"100\"", vip);
			Assert.Contains("9_label_after_data  \"50\"", vip);
			Assert.Contains("Daily stamina: 5", vip);

			// The next button pages the reward panel to grade 2's requirement and benefits.
			// Clicking the background closes the VIP screen.
			string next = play.Do("click Lobby_Main/Lobby/14_VIP/02_VipReward/1_next_btn", "tree Lobby_Main/Lobby/14_VIP/02_VipReward");
			Assert.Contains("4_label_rank  \"VIP 02\"", next);
			Assert.Contains("Buy 500 VIP points", next);
			Assert.Contains("Daily stamina: 10", next);
			Assert.StartsWith("no active object", play.Do("click Lobby_Main/Lobby/14_VIP/Backgrounds", "tree Lobby_Main/Lobby/14_VIP"));
		}
	}

	[Fact]
	public void Job15_AVipThreeWhoseGradeStaysGoesOnToTheLobbyNotices()
	{
		using (Play play = new Play())
		{
			// 1000 of 2000 points expire within 10 days: the 1000 left still make VIP 3, so no downgrade is shown
			string info = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "data", "user", "userinfo.json"));
			// Replace only works if the file holds this exact text. The grade is raised to 3, and
			// the first two entries become 1000 points expiring at 7000 and 1000 more.
			Host.Server.Answer("GOG/user/userinfo", info.Replace("\"VipGrade\": 1, \"vip_point_list\": [ { \"VipPoint\": 100, \"ExpireDate\": 40000 }, { \"VipPoint\": 50,", "\"VipGrade\": 3, \"vip_point_list\": [ { \"VipPoint\": 1000, \"ExpireDate\": 7000 }, { \"VipPoint\": 1000,"));
			play.ToLobby();
			Assert.Equal(Color.white, GameObject.Find(Home + "07_Post_Btn/New_icon").GetComponent<UISprite>().color);	// the lobby status was asked
		}
	}
}
