// 서버 응답의 "result" 값
public enum GOGError
{
	Fail = 0,
	Success = 1,
}
