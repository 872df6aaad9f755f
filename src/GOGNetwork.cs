using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

// 서버 통신: GOGWebMsg 를 WWW 로 보내고, 응답(WWW)을 SendMessage 로 성공 또는 실패 함수에 넘겨준다.
// 실패: 통신 오류(www.error) 이거나 응답 JSON 의 "result" 가 GOGError.Fail(0) 일 때. 그 밖의 result 코드는 성공 함수가 처리한다.
public class GOGNetwork : MonoBehaviour
{
	public enum WebMessageType
	{
		GET,
		POST,
	}

	// 마지막 응답이 실패였는가
	public bool isError = false;

	public void Send(GOGWebMsg msg, WebMessageType type)
	{
		if (type == WebMessageType.POST)
			StartCoroutine(SendPost(msg));
		else
			StartCoroutine(SendGet(msg));
	}

	public IEnumerator SendPost(GOGWebMsg msg)
	{
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> kv in msg.dicKeyValue)
			form.AddField(kv.Key, kv.Value);

		GlobalUtils.DebugLog("GOGNetwork POST " + msg.url);
		WWW www = new WWW(msg.url, form);
		yield return www;

		OnReceive(msg, www);
	}

	public IEnumerator SendGet(GOGWebMsg msg)
	{
		GlobalUtils.DebugLog("GOGNetwork GET " + msg.url);
		WWW www = new WWW(msg.url);
		yield return www;

		OnReceive(msg, www);
	}

	void OnReceive(GOGWebMsg msg, WWW www)
	{
		bool bSuccess = string.IsNullOrEmpty(www.error);
		if (bSuccess)
		{
			JsonData jdata = null;
			try
			{
				jdata = JsonMapper.ToObject(www.text);
			}
			catch (Exception)
			{
				jdata = null;
			}
			bSuccess = JsonUtil.GetSafeInt32(jdata, "result") != (int)GOGError.Fail;
		}
		else
		{
			DisplayErrorMessage("Network Error : " + www.error);
		}
		isError = !bSuccess;

		string funcName = bSuccess ? msg.callbackSuccess : msg.callbackFail;
		GlobalUtils.DebugLog("GOGNetwork " + (bSuccess ? "OK " : "Fail ") + msg.url + " -> " + funcName);

		if (msg.callbackObj == null || string.IsNullOrEmpty(funcName))
			return;

		msg.callbackObj.SendMessage(funcName, www);
	}

	public static void DisplayErrorMessage(string message)
	{
		Debug.LogError(message);
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox(message, null, string.Empty);
	}
}
