// 서버 응답 코드(result) 에 맞는 텍스트 키. 정의되지 않은 코드는 빈 문자열 (서버가 내려준 message 를 쓴다)
public class GogResultMessage
{
	public static string GetMSG(int resultCode)
	{
		switch (resultCode)
		{
			case 102: return "t_Nickname_Banword_desc";
			case 202: return "t_upgrade_not_enough_gold";
			case 203: return "t_upgrade_not_enough_cash";
			case 217: return "t_upgrade_level_to";
			case 218: return "t_upgrade_no_more";
			case 221: return "t_upgrade_level_now";
			case 222: return "t_upgrade_is_in_team";
			case 312: return "t_Add_Friend_Limit_Time";
			case 504: return "t_team_error_504";
			case 901: return "t_coupon_notexists";
			case 902: return "t_coupon_aleadyreward";
			case 903: return "t_coupon_aleadysametype";
		}
		return string.Empty;
	}
}
