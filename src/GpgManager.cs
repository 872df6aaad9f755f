/*
 * Signs the local user in through Unity's Social API and reports the outcome to the callback and
 * to bLogin; a user who is already signed in gets true at once, with no new request.
 */
using UnityEngine;
using System;

// 구글 플레이 게임 서비스 로그인 (Social.localUser)
public class GpgManager : Singleton<GpgManager>
{
	public bool bLogin = false;

	bool bInitialized = false;

	public void InitializeGPGService()
	{
		if (bInitialized)
			return;
		bInitialized = true;
		GlobalUtils.DebugLog("GPG Service Initialized");
	}

	public void LoginGPGService(Action<bool> callback)
	{
		InitializeGPGService();

		if (Social.localUser.authenticated)
		{
			bLogin = true;
			callback(true);
			return;
		}

		Social.localUser.Authenticate(success =>
		{
			bLogin = success;
			callback(success);
		});
	}
}
