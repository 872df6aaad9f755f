using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

// 서버에 보낼 요청 하나: URL, POST 로 보낼 값들, 응답을 받을 오브젝트와 성공/실패 함수 이름
public class GOGWebMsg
{
	public string url = string.Empty;
	public Dictionary<string, string> dicKeyValue = new Dictionary<string, string>();

	public GameObject callbackObj = null;
	public string callbackSuccess = string.Empty;
	public string callbackFail = string.Empty;

	public void SetUrl(string _url)
	{
		url = _url;
	}

	public void AddKeyValue(string key, object value)
	{
		dicKeyValue[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public void SetCallbackInfo(GameObject obj, string successFunc, string failFunc)
	{
		callbackObj = obj;
		callbackSuccess = successFunc;
		callbackFail = failFunc;
	}
}
