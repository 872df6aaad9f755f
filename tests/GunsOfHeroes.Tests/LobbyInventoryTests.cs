/*
 * Runs the equipment, enchant and sell flows in Play sessions from the lobby home. Each test opens
 * its page through a helper route, then checks UI trees, HUD gold and GogCharacterInven. Every
 * helper calls ToLobby itself, so it has to be the first step of a fresh Play. The numbers trace
 * from the stored user data: gold starts at 3,000, the first soul sells for 100 and the vest for
 * 50.
 */
using UnityEngine;
using Xunit;

// Jobs 6-8: equipment, upgrade (enchant) and selling, played from the lobby home as a player would.
public class LobbyInventoryTests
{
	const string Lobby = "Lobby_Main/Lobby/";
	const string Equipment = Lobby + "5_Equipment/";
	const string Upgrade = Lobby + "6_Upgrade/";
	const string SoulList = Lobby + "2_MyRoom/ScrollParent_Soul/List_Soul/grid/";

	// Home → my room → the first character (the pistol, list SN 1) → its detail page.
	static void OpenDetailOfPistol(Play play)
	{
		play.ToLobby();
		play.Do("click " + Lobby + "0_Home/Btns/03_Character", "frames 30",
			"click " + Lobby + "2_MyRoom/ScrollParent_Char/List_Character/grid/ListCharacter_item_000000", "frames 30");
	}

	/// <summary>
	/// Adds the detail page's equip button to the pistol route; 60 frames let the equipment page
	/// build its lists.
	/// </summary>
	static void OpenEquipmentOfPistol(Play play)
	{
		OpenDetailOfPistol(play);
		play.Do("click " + Lobby + "3_DetailInfo/Btns/7_Button_Equip", "frames 60");
	}

	/// <summary>
	/// Opens my room and switches to the soul tab instead of the character list.
	/// </summary>
	static void OpenSoulTab(Play play)
	{
		play.ToLobby();
		play.Do("click " + Lobby + "0_Home/Btns/03_Character", "frames 30", "click " + Lobby + "2_MyRoom/Panel_BG/Tab_02_Soul", "frames 30");
	}

	[Fact]
	public void Job06_EquipTheVestFromTheInventoryIntoAnEmptySlot()
	{
		using (Play play = new Play())
		{
			OpenEquipmentOfPistol(play);
			Assert.Contains("[Acc_Ring]", play.Do("tree " + Equipment + "panel/1_PartyInfo/1_ItemList/Item_1"));
			// 2/20 is the accessory inventory count; equipping the vest moves it out, leaving
			// 1/20.
			Assert.Contains("\"2/20\"", play.Do("tree " + Equipment + "panel/BG_Stretch"));

			play.Do("click " + Equipment + "ScrollParent_E/Inventory/mGrid/Inventory_item_000000", "frames 5");
			Assert.Contains("\"t_acc_vest\"", play.Do("tree " + Equipment + "4_Detail_Item"));
			// Equip picks the item, then a slot's Select places it; slot 6 is empty at the start.
			play.Do("click " + Equipment + "4_Detail_Item/Button_Equip", "frames 5",
				"click " + Equipment + "panel/1_PartyInfo/1_ItemList/Item_6/Select", "frames 30");

			Assert.Contains("[Acc_Vest]", play.Do("tree " + Equipment + "panel/1_PartyInfo/1_ItemList/Item_6"));
			Assert.Contains("\"1/20\"", play.Do("tree " + Equipment + "panel/BG_Stretch"));
			string stats = play.Do("tree " + Equipment + "panel/3_Stat/1_HP");
			// The pistol's 330 HP plus the vest's 30 gives 360, shown with (+30).
			Assert.Contains("\"360\"", stats);
			Assert.Contains("\"(+30)\"", stats);
			// E1.AccessaryListSN holds list SN 2 after the vest is equipped.
			Assert.Equal(2, Singleton<GogCharacterInven>.Instance.GetCharacter(1).m_CharacterUpdateData.E1.AccessaryListSN);
		}
	}

	[Fact]
	public void Job07_EnchantThePistolWithItsSoul()
	{
		using (Play play = new Play())
		{
			OpenDetailOfPistol(play);
			play.Do("click " + Lobby + "3_DetailInfo/Btns/6_Button_Enchant", "frames 30",
				"click " + Upgrade + "ScrollParent_U/Scroll View/Grid/1", "frames 5",
				"click " + Upgrade + "ScaledRoot/2_Upgrade_Info/Upgrade_Menu/Button_Upgrade", "frames 5");
			// Grid item 1 is the pistol's soul; Select_1 shows the +1 level it gives and 500.
			string levels = play.Do("tree " + Upgrade + "3_Upgrade_Select/Select_1");
			Assert.Contains("\"+1\"", levels);
			Assert.Contains("\"500\"", levels);

			// Cancel first: the box closes and nothing changes, so the second try starts from the
			// same state.
			play.Do("click " + Upgrade + "3_Upgrade_Select/Select_1/ITEM_BUTTON", "frames 5", "click " + Upgrade + "UpgradeMessageBox/0_Button_Select/CALCEL_BTN", "frames 5");
			Assert.StartsWith("no active object", play.Do("tree " + Upgrade + "UpgradeMessageBox"));

			play.Do("click " + Upgrade + "ScaledRoot/2_Upgrade_Info/Upgrade_Menu/Button_Upgrade", "frames 5", "click " + Upgrade + "3_Upgrade_Select/Select_1/ITEM_BUTTON", "frames 5",
				"click " + Upgrade + "UpgradeMessageBox/0_Button_Select/OK_BTN", "frames 60");

			string result = play.Do("tree " + Lobby + "7_GetCharacter");
			Assert.Contains("t_getchar_title_success_enchant", result);
			Assert.Contains("\"+1\"", result);
			// The enchant raises EnchantLevel to 1 and uses up soul 1, so GetSoulInfo(1) is null.
			Assert.Equal(1, Singleton<GogCharacterInven>.Instance.GetCharacter(1).m_CharacterUpdateData.EnchantLevel);
			Assert.Null(Singleton<GogCharacterInven>.Instance.GetSoulInfo(1));
		}
	}

	[Fact]
	public void Job07_EnchantWithNoSoulChosenAsksForOne()
	{
		using (Play play = new Play())
		{
			OpenDetailOfPistol(play);
			play.Do("click " + Lobby + "3_DetailInfo/Btns/6_Button_Enchant", "frames 30",
				"click " + Upgrade + "ScaledRoot/2_Upgrade_Info/Upgrade_Menu/Button_Upgrade", "frames 5");

			// With no soul chosen, upgrade shows the select-soul message, the select list stays
			// closed and the enchant level stays 0.
			Assert.Contains("t_upgrade_select_src_soul", play.Do("tree MessageBoxUI"));
			Assert.Contains("no active object", play.Do("tree " + Upgrade + "3_Upgrade_Select"));
			Assert.Equal(0, Singleton<GogCharacterInven>.Instance.GetCharacter(1).m_CharacterUpdateData.EnchantLevel);
		}
	}

	[Fact]
	public void Job08_SellASoulInMyRoomAndAnAccessoryInTheEquipment()
	{
		using (Play play = new Play())
		{
			OpenSoulTab(play);
			play.Do("click " + SoulList + "ListSoul_item_000000", "frames 5");
			string window = play.Do("tree " + Lobby + "2_MyRoom/SellItem");
			Assert.Contains("[Soul_Pistol]", window);
			Assert.Contains("\"100\"", window);
			play.Do("click " + Lobby + "2_MyRoom/SellItem/Button_Ok", "frames 30");

			// Selling the 100-gold soul takes gold from 3,000 to 3,100 and the soul count to 1 /
			// 20, and the launcher soul moves into the first slot.
			Assert.Contains("\"3,100\"", play.Do("tree " + Lobby + "1_HUD/Btns/03_Gold_Btn"));
			Assert.Contains("\"1 / 20\"", play.Do("tree " + Lobby + "2_MyRoom/Panel_BG"));
			Assert.Contains("[Soul_Launcher]", play.Do("tree " + SoulList + "ListSoul_item_000000"));

			play.Do("click " + Lobby + "2_MyRoom/Panel_BG/Tab_01_Character", "frames 30",
				"click " + Lobby + "2_MyRoom/ScrollParent_Char/List_Character/grid/ListCharacter_item_000000", "frames 30",
				"click " + Lobby + "3_DetailInfo/Btns/7_Button_Equip", "frames 60",
				"click " + Equipment + "ScrollParent_E/Inventory/mGrid/Inventory_item_000000", "frames 5",
				"click " + Equipment + "4_Detail_Item/Button_Sell", "frames 5");
			window = play.Do("tree " + Equipment + "SellItem");
			Assert.Contains("[Acc_Vest]", window);
			// The vest sells for 50, taking gold from 3,100 to 3,150 and the equipment inventory
			// from 2/20 to 1/20.
			Assert.Contains("\"50\"", window);
			play.Do("click " + Equipment + "SellItem/Button_Ok", "frames 30");

			Assert.Contains("\"1/20\"", play.Do("tree " + Equipment + "panel/BG_Stretch"));
			Assert.DoesNotContain("Acc_Vest", play.Do("tree " + Equipment + "ScrollParent_E"));
			Assert.Contains("\"3,150\"", play.Do("tree " + Lobby + "1_HUD/Btns/03_Gold_Btn"));
		}
	}

	[Fact]
	public void Job08_SellingWithNothingChosenOpensNoWindow()
	{
		using (Play play = new Play())
		{
			OpenSoulTab(play);
			play.Do("click " + SoulList + "ListSoul_item_000000", "frames 5", "click " + Lobby + "2_MyRoom/SellItem/Button_Ok", "frames 30");

			// The slot the sold soul leaves is empty: touching it chooses nothing and sells nothing.
			play.Do("click " + SoulList + "ListSoul_item_000001", "frames 30");
			// Gold stays at 3,100 and ListSoul keeps its single remaining soul.
			Assert.Contains("no active object", play.Do("tree " + Lobby + "2_MyRoom/SellItem"));
			Assert.Contains("\"3,100\"", play.Do("tree " + Lobby + "1_HUD/Btns/03_Gold_Btn"));
			Assert.Single(Singleton<GogCharacterInven>.Instance.ListSoul);
		}
	}
}
