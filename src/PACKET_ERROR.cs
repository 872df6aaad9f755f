// 서버 응답의 "result" 값
public enum PACKET_ERROR
{
	SUCCESS = 1,
}
