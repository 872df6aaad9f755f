/*
 * Maps text keys to display strings loaded from a JSON array. GetText falls back to returning the
 * key itself when no entry exists, while GetTextInfo returns null instead.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TextTableManager
{
	public class TextInfo
	{
		public string TextKey;
		public string Text;
	}
	private Dictionary<string, TextInfo> mListText = new Dictionary<string, TextInfo>();

	public TextTableManager()
	{

	}

	public TextInfo GetTextInfo(string textKey)
	{
		if(mListText.ContainsKey(textKey))
			return mListText[textKey];

		return null;
	}

	public string GetText(string textKey)
	{
		if(mListText.ContainsKey(textKey))
			return mListText[textKey].Text;

		// A missing key is returned unchanged, so the caller still gets a string to show.
		return textKey;
	}

	public void LoadTable(JsonData JsonData)
	{
		if(JsonData == null)
		{
			// A null array logs an error and keeps the previously loaded texts.
			Debug.LogError("TextTableList is Null...");
			return;
		}
		mListText.Clear();
		for(int i = 0; i < JsonData.Count; i++)
		{
			TextInfo qInfo = new TextInfo();
			qInfo.TextKey = JsonUtil.GetSafeString(JsonData[i], "TextKey");
			qInfo.Text = JsonUtil.GetSafeString(JsonData[i], "Text");

			// The first entry for a key wins, and later duplicates are skipped instead of
			// throwing.
			if(mListText.ContainsKey(qInfo.TextKey))
				continue;

			mListText.Add(qInfo.TextKey, qInfo);
		}
	}
}
