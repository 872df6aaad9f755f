/*
 * Plays getting a character, store and branch-shop purchases and the analytics calls by clicking
 * through Play, after replacing server answers where needed. UserInfo edits the shared user info
 * answer at one spot so a test can start as a user with more souls, a higher level or less
 * stamina. Gold dumps the HUD gold button. Analytics calls are read from the string list
 * IgaworksUnityPluginAOS.Calls. GoogleIAB.AnswerPaidForTest decides whether a cash purchase is
 * paid, and it is reset in a finally block.
 */
using System;
using System.IO;
using IgaworksUnityAOS;
using UnityEngine;
using Xunit;

// Jobs 9, 10 and 25: getting a character (soul exchange, the gacha roulette and its result), the store and branch shop
// with the confirm dialog and in-app billing, and the analytics calls; all from the start, clicking as a player.
public class LobbyStoreTests
{
	const string Store = "Lobby_Main/Lobby/8_Store";
	const string Roulette = Store + "/Roulette";
	/// <summary>
	/// The first row of whichever store tab is selected: the Hero Box in Featured, Gold x1000 in
	/// Gold and Cash x100 in Cash.
	/// </summary>
	const string FirstGoods = Store + "/ScrollParent/List/grid/ListStore_item_000000";

	// The user info answer file, edited for a user further on than the shared one.
	static string UserInfo(string find, string replace)
	{
		string info = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "data", "user", "userinfo.json"));
		// Only the first occurrence of find is replaced, and find must be in the file. For
		// example, "\"Level\": 3," becomes "\"Level\": 5,".
		int at = info.IndexOf(find);
		return info.Substring(0, at) + replace + info.Substring(at + find.Length);
	}

	static string Gold(Play play)
	{
		return play.Do("tree Lobby_Main/Lobby/1_HUD/Btns/03_Gold_Btn");
	}

	[Fact]
	public void Job09_SoulExchangeGivesTheCharacterAndTheGachaRouletteShowsItsResult()
	{
		using (Play play = new Play())
		{
			// 15 launcher souls (one star each): enough to exchange for the launcher.
			string souls = "";
			// Adds 14 entries, ListSN 3 through 16, right after soul_list's opening bracket. Each
			// entry ends with a comma, which joins it to the file's own first soul entry. After
			// the exchange exactly one soul remains.
			for (int sn = 3; sn <= 16; sn++)
				souls += "{ \"ListSN\": " + sn + ", \"SoulSN\": 3, \"Name\": \"t_char_launcher\", \"FileName\": \"Soul_Launcher\", \"Star\": 1, \"EvolutionType\": 3 },";
			Host.Server.Answer("GOG/user/userinfo", UserInfo("\"soul_list\": [", "\"soul_list\": [" + souls));
			play.ToLobby();

			// Row 000002 of the character list is the launcher, whose soul count reads 15/15.
			string room = play.Do("click Lobby_Main/Lobby/0_Home/Btns/03_Character", "frames 30", "tree 2_MyRoom/ScrollParent_Char/List_Character/grid/ListCharacter_item_000002");
			Assert.Contains("Count  \"15/15\"", room);
			string confirm = play.Do("click 2_MyRoom/ScrollParent_Char/List_Character/grid/ListCharacter_item_000002", "frames 10", "tree 2_MyRoom/Panel_Change_Soul");
			Assert.Contains("Label  \"Launcher Kid\"", confirm);
			string got = play.Do("click 2_MyRoom/Panel_Change_Soul/Button_Ok", "frames 30", "tree Lobby_Main/Lobby/7_GetCharacter");
			Assert.Contains("0_Title  \"t_getchar_title_change_soul\"", got);
			Assert.Contains("0_Name  \"t_char_launcher\"", got);
			// The exchange leaves three characters and a single soul, so the spent souls are
			// removed.
			Assert.Equal(3, Singleton<GogCharacterInven>.Instance.DicInvenCharacter.Count);
			Assert.Single(Singleton<GogCharacterInven>.Instance.ListSoul);

			// The gacha: buy the Hero Box, tap the spinning roulette to skip, see the soul won, close, OK.
			play.Do("click 7_GetCharacter/Panel/Backbtn", "frames 30", "click Lobby_Main/Lobby/1_HUD/Lobby_Title/SubTitle/BtnsLabels/Backbtn", "frames 10");
			play.Do("click Lobby_Main/Lobby/0_Home/Btns/04_Store", "frames 30", "click " + FirstGoods, "frames 5", "click " + Store + "/ConfirmBuy/Button_Ok", "frames 30");
			Assert.Contains("Wing_N_", play.Do("tree " + Roulette + "/Panel_Spin"));
			// Tapping the background while the roulette spins skips to the result. Gold falls from
			// 3,000 to 2,970, and the won soul makes two souls.
			string result = play.Do("click " + Roulette + "/Panel_BG/Texture_BG", "frames 10", "tree " + Roulette + "/Panel_Result");
			Assert.Contains("gacha_10  [Soul_Shotgun]", result);
			Assert.Contains("\"2,970\"", Gold(play));
			Assert.Equal(2, Singleton<GogCharacterInven>.Instance.ListSoul.Count);
			// Closing the result shows Panel_Over with OK and Retry. OK then closes the whole
			// roulette.
			string after = play.Do("click " + Roulette + "/Panel_Result/Button_Close", "frames 2", "tree " + Roulette + "/Panel_Over");
			Assert.Contains("Button_OK", after);
			Assert.Contains("Button_Retry", after);
			play.Do("click " + Roulette + "/Panel_Over/Roulette_Down/Button_OK", "frames 2");
			Assert.Contains("no active object", play.Do("tree " + Roulette));
		}
	}

	[Fact]
	public void Job10_StoreBuysWithGoldThroughTheConfirmDialogAndCountsTheCoolTimeDown()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			string featured = play.Do("click Lobby_Main/Lobby/0_Home/Btns/04_Store", "frames 30", "tree " + FirstGoods);
			Assert.Contains("TitleLabel  \"Hero Box\"", featured);
			Assert.Contains("Label_Time  \"Free in 1 h\"", featured);

			// The Gold tab's first row asks for confirmation with price 20.
			string confirm = play.Do("click " + Store + "/Tabs/1_Gold", "frames 5", "click " + FirstGoods, "frames 5", "tree " + Store + "/ConfirmBuy");
			Assert.Contains("Label_Title  \"Gold x1000\"", confirm);
			Assert.Contains("Label  \"20\"", confirm);
			string single = play.Do("click " + Store + "/ConfirmBuy/Button_Ok", "frames 30", "click " + Roulette + "/Panel_BG/Texture_BG", "frames 2", "tree " + Roulette + "/Panel_Result");
			// The numbers add up as 3,000 − 20 + 1,000 + 100 = 4,080.
			Assert.Contains("Label  \"1,000 + 100\"", single);
			Assert.Contains("\"4,080\"", Gold(play));

			// The shop cool-time coroutine takes a minute off the free gacha each game minute.
			play.Do("click " + Roulette + "/Panel_Result/Button_Close", "click " + Roulette + "/Panel_Over/Roulette_Down/Button_OK", "click " + Store + "/Tabs/0_Featured", "frames 1800");
			// After 1800 frames the free gacha's label has gone from 1 h to 59 min.
			Assert.Contains("Label_Time  \"Free in 59 min\"", play.Do("tree " + FirstGoods));
		}
	}

	[Fact]
	public void Job10_InAppPurchaseGoesToTheStoreWhichAnswersNotPaid()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			string cash = play.Do("click Lobby_Main/Lobby/0_Home/Btns/04_Store", "frames 30", "click " + Store + "/Tabs/3_Cash", "frames 5", "tree " + FirstGoods);
			Assert.Contains("TitleLabel  \"Cash x100\"", cash);
			Assert.Contains("SymbolLabel  \"$\"", cash);
			Assert.Contains("PriceLabel  \"0.99\"", cash);
			// Records the call count so that only calls made by this purchase are checked.
			int calls = IgaworksUnityPluginAOS.Calls.Count;

			play.Do("click " + FirstGoods, "frames 5", "click " + Store + "/ConfirmBuy/Button_Ok", "frames 30");
			// Not paid: InAppBillingManager.purchaseFailedEvent only logs; nothing is granted or shown, the store stays.
			Assert.Contains("\"50\"", play.Do("tree Lobby_Main/Lobby/1_HUD/Btns/01_Ruby_Btn"));
			Assert.Contains("no active object", play.Do("tree MessageBoxUI/Collider/MessageBox"));
			Assert.Contains("Cash x100", play.Do("tree " + FirstGoods));
			// GetRange(calls, Count - calls) takes just the calls added since the count was
			// recorded.
			Assert.DoesNotContain(IgaworksUnityPluginAOS.Calls.GetRange(calls, IgaworksUnityPluginAOS.Calls.Count - calls), c => c.StartsWith("Adbrix.buy"));
		}
	}

	[Fact]
	public void Job10_BranchShopBuysWithGold()
	{
		using (Play play = new Play())
		{
			// The user's level is raised from 3 to 5 in the user info answer before login.
			Host.Server.Answer("GOG/user/userinfo", UserInfo("\"Level\": 3,", "\"Level\": 5,"));
			play.ToLobby();
			string shop = play.Do("click Lobby_Main/Lobby/0_Home/Btns/05_Dungeon", "frames 10", "click 1_Button_Avernus_1/Sprite_BG_Off", "frames 10",
				"click 8_Mission(Infinity)/Btns/Button_Shop", "frames 30", "tree 15_BranchShop/ScrollParent_1/List_1/grid/ListGoods_item_000001");
			Assert.Contains("Title_Label  \"t_acc_vest\"", shop);
			Assert.Contains("Label  \"500\"", shop);

			string confirm = play.Do("click 15_BranchShop/ScrollParent_1/List_1/grid/ListGoods_item_000001/BuyButton", "frames 5", "tree Lobby_Main/Lobby/DungeonMenu/ConfirmBuy");
			Assert.Contains("Label_Title  \"Guard Vest\"", confirm);
			string bought = play.Do("click Lobby_Main/Lobby/DungeonMenu/ConfirmBuy/Button_Ok", "frames 30", "tree 15_BranchShop/ScrollParent_1/List_1/grid/ListGoods_item_000001");
			Assert.Contains("Sold_Out", bought);
			// The 500-gold vest takes gold from 3,000 to 2,500, marks the row Sold_Out and makes
			// four accessories.
			Assert.Contains("\"2,500\"", Gold(play));
			Assert.Equal(4, Singleton<GogCharacterInven>.Instance.m_listAccessary.Count);
		}
	}

	[Fact]
	public void Job10_AFailedBuyShowsTheServerMessage()
	{
		using (Play play = new Play())
		{
			// A failing answer with a message. The message box shows it, gold stays at 3,000 and
			// no roulette opens.
			Host.Server.Answer("GOG/shop/buyitem", "{\"result\": 403, \"message\": \"Not enough gold\"}");
			play.ToLobby();
			play.Do("click Lobby_Main/Lobby/0_Home/Btns/04_Store", "frames 30", "click " + Store + "/Tabs/1_Gold", "frames 5", "click " + FirstGoods, "frames 5", "click " + Store + "/ConfirmBuy/Button_Ok", "frames 30");
			Assert.Contains("Not enough gold", play.Do("tree MessageBoxUI"));
			Assert.Contains("\"3,000\"", Gold(play));
			Assert.Contains("no active object", play.Do("tree " + Roulette));
		}
	}

	[Fact]
	public void Job25_AnalyticsOnLoginPauseResumeAndAPaidPurchase()
	{
		// Calls is a static list, so it is cleared first to drop calls left by earlier tests.
		IgaworksUnityPluginAOS.Calls.Clear();
		try
		{
			using (Play play = new Play())
			{
				Host.Server.Answer("GOG/user/userinfo", UserInfo("\"Stamina\": 20,", "\"Stamina\": 2,"));
				// Stamina 2 with 300 s of cool time left, from both user info and lobby status.
				Host.Server.Answer("GOG/user/lobbystatus", "{\"result\": 1, \"user_info\": {\"Stamina\": 2, \"StaminaCooltime\": 300}}");
				play.ToLobby();
				Assert.Contains("Common.setUserId(1001)", IgaworksUnityPluginAOS.Calls);
				Assert.Contains("Common.startSession()", IgaworksUnityPluginAOS.Calls);

				// in the background: the session ends; the full-stamina push comes in (4 - 2) x 10 min + the 298 s left of the cool time
				play.Do("pause");
				// 2 × 600 s + 298 s = 1498 s. The push must come just before endSession, as the
				// last two calls.
				Assert.Equal(new[] { "LiveOps.setNormalClientPushEvent(1498,볼트가 가득 찼습니다!,1,False)", "Common.endSession()" }, IgaworksUnityPluginAOS.Calls.GetRange(IgaworksUnityPluginAOS.Calls.Count - 2, 2));
				play.Do("resume");
				Assert.Contains("LiveOps.resume()", IgaworksUnityPluginAOS.Calls);

				// From here cash purchases are paid. The finally block sets this back to unpaid
				// for later tests.
				GoogleIAB.AnswerPaidForTest(true);
				play.Do("click Lobby_Main/Lobby/0_Home/Btns/04_Store", "frames 30", "click " + Store + "/Tabs/3_Cash", "frames 5", "click " + FirstGoods, "frames 5", "click " + Store + "/ConfirmBuy/Button_Ok", "frames 30");
				Assert.Contains("You bought Cash x100.", play.Do("tree MessageBoxUI"));
				// The paid Cash x100 takes rubies from 50 to 150 and sends Adbrix.buy with the
				// item's id.
				Assert.Contains("\"150\"", play.Do("tree Lobby_Main/Lobby/1_HUD/Btns/01_Ruby_Btn"));
				Assert.Contains("Adbrix.buy(item_j001)", IgaworksUnityPluginAOS.Calls);
			}
		}
		finally { GoogleIAB.AnswerPaidForTest(false); }
	}
}
