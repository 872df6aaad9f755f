// The lobby scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterLobby()
	{
		Engine.RegisterScene(StaticObject.SCENE_LOBBY, BuildLobby);
	}

	// The lobby: LobbyManager on Lobby_Main (it adds its pages under Lobby_Main/Lobby itself, in Start) and the sound players.
	static void BuildLobby()
	{
		Root("SoundManager", typeof(SoundManager));
		Root("LobbySoundManager", typeof(LobbySoundManager));
		// LobbyManager sets its page fields itself, so the scene saves none: its root is a plain object, not filled in.
		GameObject main = new GameObject("Lobby_Main");
		main.SetActive(false);
		loading.Add(main);
		main.AddComponent<LobbyManager>();
		Obj(main, "Camera", typeof(Camera), typeof(UICamera));
		Obj(main, "Camera/Camera3D", typeof(Camera));
		Obj(main, "Camera/Camera_R", typeof(Camera)).SetActive(false);
		Obj(main, "UI_Below/Camera", typeof(Camera));
		Obj(main, "Lobby");
		// The equipment page's saved clicks: a slot's Icon shows its accessory and its Select equips there; the inventory
		// grid's item (and the soul item prefab) is clicked on itself.
		for (int i = 1; i <= 6; i++)
		{
			GameObject slot = Obj(main, "Lobby/5_Equipment/panel/1_PartyInfo/1_ItemList/Item_" + i, typeof(LobbyMatchingItem));
			Button(slot, "Icon", slot.GetComponent<LobbyMatchingItem>(), "ClickIcon");
			Button(slot, "Select", slot.GetComponent<LobbyMatchingItem>(), "SetMatchingPos");
		}
		Obj(main, "Lobby/5_Equipment/ScrollParent_E/Inventory/mGrid", typeof(UIGrid));
		foreach (GameObject item in new[] { Obj(main, "Lobby/5_Equipment/ScrollParent_E/Inventory/mGrid/InvenItem"), Resources.Load<GameObject>("Prefab/UI_renewal/SoulItem") })
			Button(item, "", item.AddComponent<LobbyInvenItem>(), "ClickIcon");
		// The coupon popup prefab as saved: its input (Input_BG) shows the typed code in its label, Input_label.
		Resources.Load<GameObject>("Prefab/UI_renewal/Coupon_popup").transform.Find("Main_BG/Input_BG/Input_label").gameObject.AddComponent<UILabel>();
		// The friend rows' prefabs hold their FriendList.
		Resources.Load<GameObject>("Prefab/UI_renewal/FriendListType1").AddComponent<FriendList>();
		Resources.Load<GameObject>("Prefab/UI_renewal/FriendListType2").AddComponent<FriendList>();
		Activate();
	}
}
