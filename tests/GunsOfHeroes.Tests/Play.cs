using System;
using UnityEngine;

// Plays the game from its start, as a player would: the host's commands against the game server stand-in.
public sealed class Play : IDisposable
{
	/// <summary>
	/// Host is static: one Play at a time. The using block stops it even when an assert throws.
	/// </summary>
	public Play() { Host.Start(); }

	public void Dispose() { Host.Stop(); }

	public string Do(params string[] commands)
	{
		// Output of every command in order, so a Contains on the result can match text printed by
		// any tree in the batch.
		string printed = "";
		foreach (string c in commands)
			printed += Host.Run(c);
		return printed;
	}

	// Google sign-in and login: the title shows "Touch to Start".
	public void LogIn()
	{
		Do("frames 40", "click AuthLogIn/Panel/Button_Google", "frames 40");
	}

	// Log in, touch to start, skip the prologue if it plays: the lobby home is open.
	public void ToLobby()
	{
		// Set before LogIn, so it is in place before any frame runs.
		PlayerPrefs.SetInt("Prologue_check", 2);
		LogIn();
		Do("click 1-UI Root (2D)/MenuUIs/0.0_Title/TouchToStart", "frames 120");
	}
}
