/*
 * Rejects text containing any listed word after spaces are removed and letters lowercased, so "A d
 * M i n" fails; null or empty text passes.
 */
using UnityEngine;

// 닉네임/검색어 금칙어 검사
public class WordFilter : MonoBehaviour
{
	static readonly string[] banWords = new string[]
	{
		"admin", "운영자", "관리자", "fuck", "shit", "bitch",
		"시발", "씨발", "병신", "개새끼", "좆",
	};

	// 금칙어가 없으면 true
	public bool CheckText(string text)
	{
		if (string.IsNullOrEmpty(text))
			return true;

		string lower = text.Replace(" ", string.Empty).ToLowerInvariant();
		for (int i = 0; i < banWords.Length; i++)
		{
			if (lower.Contains(banWords[i]))
				return false;
		}
		return true;
	}
}
