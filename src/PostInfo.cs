// 우편 정보 (postbox/postlist 의 list 한 줄)
public class PostInfo
{
	public int PostListSN = 0;
	public string SendUserNickName = string.Empty;
	public int PostType = 0;
	public int ItemType = 0;
	public int ItemValue = 0;
	public int Retention_Minutes = 0;	// 남은 보관 시간(분)
}
