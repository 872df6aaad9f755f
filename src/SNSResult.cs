using UnityEngine;

/// <summary>
/// Outcome of an SNS call: a code plus descriptive text.
/// </summary>
public class SNSResult
{
	/// <summary>
	/// Values count up from OK = 0, so inserting a member renumbers every member after it.
	/// </summary>
	public enum Code
	{
		// 모든 처리가 완료됨.
		OK = 0,

		// 처리 실패.
		FAIL,

		// 초기화 실패.
		FAIL_INIT,

		// 로그인 실패.
		FAIL_LOGIN,

		// 로그인 되지 않았음.
		FAIL_LOGIN_NOT_LOGGED,

		// 프로필을 가져오지 못함.
		FAIL_LOAD_PROFILE,
	};

	public SNSResult(Code code, string text)
	{
		this.code = code;
		this.Text = text;
	}

	public Code code { get; set; }
	public string Text { get; set; }
}
