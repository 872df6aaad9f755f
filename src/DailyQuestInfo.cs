// 일일 퀘스트 정보 (quest/questdayinfo 의 quest_info 한 줄)
public class DailyQuestInfo
{
	public int QuestSN = 0;
	public string QuestName = null;
	public string QuestDescription = null;
	public string FileName = null;
	public int Type = 0;
	public bool IsClear = false;
	public int ExecCount = 0;		// 목표 횟수
	public int UserExecCount = 0;	// 유저가 한 횟수
	public int RewardExp = 0;
	public int RewardGold = 0;
	public bool IsReward = false;	// 보상 받음
}
