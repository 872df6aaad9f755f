/*
 * Plays the sign-in path from the title screen in a fresh Play session per test. Each test first
 * sets the fake server's answers with Host.Server.Answer, before the step that sends the request.
 * It then reads the UI tree or singleton state. The tests cover a normal login into the lobby, a
 * new member's terms and nickname flow, an account sign-in chosen by Engine.Settings, a failed
 * login, a failed server status check, a retried user-info load and the prologue's language. Tests
 * that change Engine.Settings remove the key in finally, so later sessions start without it.
 */
using UnityEngine;
using Xunit;

public class IntroTests
{
	[Fact]
	public void Job01_SignInLoginTablesAndTouchToStartOpenTheLobby()
	{
		using (Play play = new Play())
		{
			// Set before LogIn so it is in place when the title reads it; the prologue test leaves
			// it unset and reaches the ProloguePanel instead.
			PlayerPrefs.SetInt("Prologue_check", 2);
			play.LogIn();
			Assert.Contains("Touch to Start", play.Do("tree 1-UI Root (2D)/MenuUIs"));
			Assert.Equal(1001, Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN);

			play.Do("click 1-UI Root (2D)/MenuUIs/0.0_Title/TouchToStart", "frames 120");
			Assert.NotNull(Singleton<StaticObject>.Instance.lobbyManager);
			Assert.NotNull(Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(1));
			Assert.Equal(2, Singleton<GogCharacterInven>.Instance.DicInvenCharacter.Count);
			Assert.Equal("Pistol Girl", GlobalUtils.GetText("t_char_pistol"));
		}
	}

	[Fact]
	public void Job01_NewMemberAgreesToTheTermsMakesANicknameAndReachesTheLobby()
	{
		using (Play play = new Play())
		{
			const string Dlg = "1-UI Root (2D)/m_NickNameUI/Panel/NickCrateDlg/";
			// An empty NickName with IsMember 0 routes the login into the terms and nickname
			// dialog instead of straight to the lobby.
			Host.Server.Answer("GOG/user/login", "{\"result\": 1, \"UserSN\": 1001, \"UserAuthCode\": \"auth1001\", \"NickName\": \"\", \"IsMember\": 0}");
			PlayerPrefs.SetInt("Prologue_check", 2);
			play.LogIn();
			play.Do("click 1-UI Root (2D)/MenuUIs/0.0_Title/TouchToStart", "frames 120", "click 1-UI Root (2D)/Panel/7_Clauses/Info/1_Clauses/Sprite_Box",
				"click 1-UI Root (2D)/Panel/7_Clauses/Info/Button_OK/Sprite_On", "frames 5");

			// a banned word is cleared and told; the name is not sent
			play.Do("type \"" + Dlg + "Input\" admin01", "click " + Dlg + "Button_OK", "frames 30");
			// The box shows the text key itself, and the input is emptied so the banned name is
			// not sent again.
			Assert.Contains("t_Nickname_Banword_desc", play.Do("tree MessageBoxUI"));
			Assert.Contains("Label  \"\"", play.Do("tree " + Dlg + "Input"));

			// The banned-word box is closed before the new name is typed; 200 frames leave time
			// for the nickname request and the lobby load.
			play.Do("click MessageBoxUI/Collider/MessageBox/NonCancle/Button_OK", "type \"" + Dlg + "Input\" Kestrel", "click " + Dlg + "Button_OK", "frames 200");
			Assert.Contains("02_UserName  \"Kestrel\"", play.Do("tree Lobby_Main/Lobby/1_HUD"));
		}
	}

	[Theory]
	[InlineData("fb-7", true)]
	[InlineData("fail", false)]
	public void Job01_FacebookSignInLogsInItsAccountOrStaysOnTheTitle(string account, bool signedIn)
	{
		// AccountId decides which account the sign-in returns; with fail the title never offers
		// Touch to Start.
		Engine.Settings["AccountId"] = account;
		try
		{
			using (Play play = new Play())
			{
				// 40 frames let the server status check finish and the sign-in buttons appear
				// before the click.
				play.Do("frames 40", "click AuthLogIn/Panel/Button_Facebook", "frames 60");
				Assert.Equal(signedIn, play.Do("tree 1-UI Root (2D)/MenuUIs").Contains("Touch to Start"));
				if (signedIn)
					Assert.Equal("fb-7", Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserID);
			}
		}
		finally { Engine.Settings.Remove("AccountId"); }
	}

	[Fact]
	public void Job01_FailedLoginShowsTheMessageBox()
	{
		using (Play play = new Play())
		{
			Host.Server.Answer("GOG/user/login", "{\"result\": 9}");
			play.LogIn();
			Assert.Contains("Login Failed", play.Do("tree MessageBoxUI"));
			Assert.DoesNotContain("Touch to Start", play.Do("tree 1-UI Root (2D)/MenuUIs"));
		}
	}

	[Fact]
	public void Job01_AnErrorResultGoesToTheFailureCallback()
	{
		using (Play play = new Play())
		{
			// A status result of 0 counts as an error, so the sign-in buttons are never built.
			Host.Server.Answer("GOG/serverinfo/serverstatus", "{\"result\": 0}");
			play.Do("frames 40");
			Assert.Contains("Failed : Server Status Check", play.Do("tree MessageBoxUI"));
			Assert.DoesNotContain("Button_Google", play.Do("tree AuthLogIn"));
		}
	}

	[Fact]
	public void Job01_AFailedUserInfoLoadIsAskedForAgain()
	{
		using (Play play = new Play())
		{
			Host.Server.Answer("GOG/user/userinfo", "{\"result\": 0}");
			play.ToLobby();
			Assert.Contains("Failed : User Info Load", play.Do("tree MessageBoxUI"));
			Assert.Null(Singleton<StaticObject>.Instance.lobbyManager);

			// The normal stored answer replaces the failing one before OK, so the repeated request
			// succeeds.
			Host.Server.Answer("GOG/user/userinfo", BattleModeTests.Data("user", "userinfo"));
			play.Do("click MessageBoxUI/Collider/MessageBox/NonCancle/Button_OK", "frames 120");
			Assert.NotNull(Singleton<StaticObject>.Instance.lobbyManager);
		}
	}

	[Fact]
	public void Job02_NewUserSeesThePrologueInTheSetLanguage()
	{
		// Set before Play is created; the prologue is checked for a Korean word instead of the
		// English text.
		Engine.Settings["Language"] = "Korean";
		try
		{
			using (Play play = new Play())
			{
				play.LogIn();
				play.Do("click 1-UI Root (2D)/MenuUIs/0.0_Title/TouchToStart", "frames 200");
				string prologue = play.Do("tree 1-UI Root (2D)/ProloguePanel");
				Assert.Contains("ProloguePanel", prologue);
				Assert.Contains("원작자", prologue);
			}
		}
		finally { Engine.Settings.Remove("Language"); }
	}
}
