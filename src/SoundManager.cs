/*
 * Plays clips by creating a temporary GameObject named after the clip and giving it an
 * AudioSource, placed either at a world position or under a transform, with the Player transform
 * as the default. One-shot sounds destroy themselves after the clip length. Looping sounds stay
 * until something finds their object by the clip's name: PlaySfxForLoop(false), StopSound and
 * OffBGM all do this. SOUNDIDX values index audioClips, so the array order must match the enum.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : EasyFind<SoundManager> {
    public bool isSfxMute = false;

    public float sfxVolumn = 1f;

    public AudioClip[] audioClips;

    Transform playerTr = null;

    void Start()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
            playerTr = player.transform;
    }

    void Update()
    {
    }

    public void PlaySfx(Vector3 pos, AudioClip sfx, bool bLoop, string name)
    {
        // Mute is checked only when a sound starts, so sounds already playing keep going.
        if (isSfxMute)
            return;

        if (null == sfx)
            return;

        GameObject soundObj = new GameObject(name);
        soundObj.transform.position = pos;
        StartCoroutine(PlaySfx(soundObj, sfx, bLoop));
    }

    public void PlaySfx(Transform tr, AudioClip sfx, bool bLoop, string name)
    {
        if (isSfxMute)
            return;

        if (null == sfx)
            return;

        GameObject soundObj = new GameObject(name);
        soundObj.transform.parent = tr;
        soundObj.transform.localPosition = Vector3.zero;
        soundObj.transform.localRotation = Quaternion.identity;
        StartCoroutine(PlaySfx(soundObj, sfx, bLoop));
    }

    IEnumerator PlaySfx(GameObject soundObj, AudioClip sfx, bool bLoop)
    {
        // The AudioSource is added, and the sound starts, one frame after the call.
        yield return null;
        float _soundLength = sfx.length;

        AudioSource _audioSource = soundObj.AddComponent<AudioSource>();
        _audioSource.clip = sfx;
        // These are 3D falloff distances of 10 to 30 units; the volume is read once, at start.
        _audioSource.minDistance = 10f;
        _audioSource.maxDistance = 30f;
        _audioSource.volume = sfxVolumn;
        _audioSource.loop = bLoop;
        _audioSource.Play();

        // Looping objects are never destroyed here, only by the name lookup in PlaySfxForLoop or
        // StopSound.
        if (!bLoop)
            Destroy(soundObj, _soundLength);
    }

    public void PlaySfxForLoop(bool bPlay, SOUNDIDX sIdx)
    {
        if(bPlay)
        {
            PlaySfx(sIdx, true);
        }
        else
        {
            // GameObject.Find returns a single match, so if the same clip is playing twice, each
            // stop call removes only one of them.
            GameObject soundObj = GameObject.Find(audioClips[(int)sIdx].name);
            if(soundObj)
            {
                AudioSource audio = soundObj.GetComponent<AudioSource>();
                audio.Stop();
                Destroy(soundObj);
            }
        }
    }

    public void StopSound(AudioClip ac)
    {
        GameObject soundObj = GameObject.Find(ac.name);
        if (soundObj)
        {
            AudioSource audio = soundObj.GetComponent<AudioSource>();
            audio.Stop();
            Destroy(soundObj);
        }
    }

	public void PlaySfx(SOUNDIDX idx, bool bLoop = false)
    {
        // If no Player existed at Start, playerTr is null and the object is placed at the scene
        // root, at the world origin.
        PlaySfx(playerTr, audioClips[(int)idx], bLoop, audioClips[(int)idx].name);
    }
    public void PlaySfx(Transform tr, SOUNDIDX idx, bool bLoop = false)
    {
        PlaySfx(tr, audioClips[(int)idx], bLoop, audioClips[(int)idx].name);
    }

    public void PlaySfx_Shot(GogCharacterBase.ATT_TYPE attType)
    {
        switch(attType)
        {
            case GogCharacterBase.ATT_TYPE.PISTOL:
                PlaySfx(SOUNDIDX.AC_POWERPISTOL, false);
                break;
            case GogCharacterBase.ATT_TYPE.MACHINE:
            case GogCharacterBase.ATT_TYPE.GATLING:
                PlaySfx(SOUNDIDX.AC_MACHINEGUN, false);
                break;
            case GogCharacterBase.ATT_TYPE.SHOTGUN:
                PlaySfx(SOUNDIDX.AC_SHOTGUN, false);
                break;
            case GogCharacterBase.ATT_TYPE.SPLASH:
            case GogCharacterBase.ATT_TYPE.SPLASH2:
                // Splash types reuse the shotgun sound; attack types not listed here play nothing.
                PlaySfx(SOUNDIDX.AC_SHOTGUN, false);
                break;
        }
    }
    #region sound
    public void OffBGM()
    {
        // Each BGM index is stopped in turn, and at most one object per clip is removed on each
        // call.
        PlaySfxForLoop(false, SOUNDIDX.BGM_LOBBY);
        PlaySfxForLoop(false, SOUNDIDX.BGM_MISSION);
        PlaySfxForLoop(false, SOUNDIDX.BGM_BOSS);
        PlaySfxForLoop(false, SOUNDIDX.AC_BGM_INFINITY);
        PlaySfxForLoop(false, SOUNDIDX.AC_BGM_PVP);
    }
    #endregion
}
