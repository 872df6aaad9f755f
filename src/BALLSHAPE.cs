//! 이클립스 구체의 모양 (색)
public enum BALLSHAPE
{
	BLUEBALL,
	PURPLEBALL,
}
