/*
 * Wraps Facebook SDK initialization and a public_profile read login, reporting each outcome once
 * through the caller's callback as an SNSResult whose text is the profile JSON or an error
 * message.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

// 페이스북 초기화와 로그인. 결과의 Text 는 프로필 JSON ({"id": ...})
public class FacebookController : MonoBehaviour
{
	public bool isLoggedIn
	{
		get { return FB.IsLoggedIn; }
	}

	public void Init(Action<SNSResult> callback)
	{
		// If the SDK is already initialized, the callback runs synchronously, before Init returns.
		if (FB.IsInitialized)
		{
			callback(new SNSResult(SNSResult.Code.OK, GetProfileText()));
			return;
		}

		FB.Init(() =>
		{
			if (FB.IsInitialized)
				callback(new SNSResult(SNSResult.Code.OK, GetProfileText()));
			else
				callback(new SNSResult(SNSResult.Code.FAIL_INIT, "Facebook init failed"));
		});
	}

	public void Login(Action<SNSResult> callback)
	{
		FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, result =>
		{
			// An error string takes precedence over cancellation; a result with no error that
			// still leaves the user logged out is reported the same way as a cancel.
			if (!string.IsNullOrEmpty(result.Error))
				callback(new SNSResult(SNSResult.Code.FAIL_LOGIN, result.Error));
			else if (result.Cancelled || !FB.IsLoggedIn)
				callback(new SNSResult(SNSResult.Code.FAIL_LOGIN_NOT_LOGGED, "Facebook login cancelled"));
			else
				callback(new SNSResult(SNSResult.Code.OK, GetProfileText()));
		});
	}

	string GetProfileText()
	{
		if (!FB.IsLoggedIn || null == AccessToken.CurrentAccessToken)
			return string.Empty;
		return "{\"id\":\"" + AccessToken.CurrentAccessToken.UserId + "\"}";
	}
}
