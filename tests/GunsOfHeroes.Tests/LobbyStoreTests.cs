using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LobbyStoreTests
{
	readonly ITestOutputHelper output;
	public LobbyStoreTests(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Debug_Store()
	{
		using (Play play = new Play())
		{
			play.ToLobby();
			output.WriteLine(play.Do("click Lobby_Main/Lobby/0_Home/Btns/04_Store", "frames 30", "click Lobby_Main/Lobby/8_Store/Tabs/3_Cash", "frames 10", "tree Lobby_Main/Lobby/8_Store/ScrollParent"));
			output.WriteLine(play.Do("click Lobby_Main/Lobby/8_Store/ScrollParent/List/grid/ListStore_item_000000", "frames 5", "tree Lobby_Main/Lobby/8_Store/ConfirmBuy"));
			output.WriteLine("=====OK");
			output.WriteLine(play.Do("click Lobby_Main/Lobby/8_Store/ConfirmBuy/Button_Ok", "frames 30", "tree Lobby_Main/Lobby/8_Store", "tree MessageBoxUI", "tree"));
			foreach (var e in Engine.Exceptions) output.WriteLine(e.ToString());
		}
	}
}
