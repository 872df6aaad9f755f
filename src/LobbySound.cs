// LobbySoundManager.audioClips 의 순서
public enum LobbySound
{
	AC_BUTTON = 0,
	AC_HANDGUN,
	AC_DOWN_HIT,
}
