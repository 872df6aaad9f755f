using UnityEngine;

// 무한 미션 화면 (던전 선택 → 무한): 게임 준비로 가거나 던전 선택으로 돌아간다.
public class LobbyInfinity : HLobbyUIBase
{
	public override void InitialSetup(LobbyManager lobbyManager)
	{
		if (mInitialized)
			return;
		base.InitialSetup(lobbyManager);

		SetButton("Btns/Button_Start", ButtonClickStart);
		SetButton("Btns/Button_Shop", ButtonClickShop);
	}

	void ButtonClickStart()
	{
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.INGAME_READY);
	}

	void ButtonClickShop()
	{
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.BRANCH_SHOP);
	}

	public void ButtonClickBack()
	{
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.SELECT_DUNGEON);
	}
}
