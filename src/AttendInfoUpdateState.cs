// 출석 정보 갱신 상태 (user/attend 의 AttendToday): 오늘 출석이 아직 반영 안 됐으면 NOUPDATE → 출석 보상 창
public enum AttendInfoUpdateState
{
	NOUPDATE = 0,
	UPDATE = 1,
}
