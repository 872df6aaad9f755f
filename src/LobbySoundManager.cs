/*
 * Plays lobby sound effects by spawning a child object with its own AudioSource, picking the clip
 * by the LobbySound value used as an index into audioClips.
 */
using UnityEngine;
using System.Collections;

// 로비 효과음
public class LobbySoundManager : EasyFind<LobbySoundManager>
{
	public AudioClip[] audioClips;

	public float sfxVolumn = 1f;

	public void PlaySfx(LobbySound idx, bool bLoop = false)
	{
		// An index past the array or an empty entry plays nothing.
		if (audioClips == null || (int)idx >= audioClips.Length)
			return;

		AudioClip sfx = audioClips[(int)idx];
		if (null == sfx)
			return;

		GameObject soundObj = new GameObject(sfx.name);
		soundObj.transform.parent = transform;
		soundObj.transform.localPosition = Vector3.zero;

		AudioSource audioSource = soundObj.AddComponent<AudioSource>();
		audioSource.clip = sfx;
		audioSource.volume = sfxVolumn;
		audioSource.loop = bLoop;
		audioSource.Play();

		// One-shot objects are destroyed after the clip length; looping ones stay under this
		// object.
		if (!bLoop)
			Destroy(soundObj, sfx.length);
	}
}
