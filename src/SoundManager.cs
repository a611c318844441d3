/*
 * Plays one-shot sound effects from the SFX folder under Resources through the AudioSource on the
 * same GameObject, and plays nothing while isMuted is set. Each call loads its clip by path at
 * play time, and playSound accepts any file name under that folder.
 */
using UnityEngine;

public class SoundManager:MIROVIA.Common.Unity.SingletonBehaviour<SoundManager>{

	/// <summary>
	/// Assigned in Start, so the play methods need Start to have run first.
	/// </summary>
	private AudioSource audio;
    public bool isMuted;
    // Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource>();
	}

    public void setMuted(bool b)
    {
        isMuted = b;
    }

    public void PlaySoundButton()
    {
        if (!isMuted)
        {
            AudioClip clip = Resources.Load("SFX/btn") as AudioClip;
            audio.PlayOneShot(clip);
        }
    }

    public void playStopScroll()
    {
        if (!isMuted)
        {
            AudioClip clip = Resources.Load("SFX/open-lixi") as AudioClip;
            audio.PlayOneShot(clip);
        }
    }


    public void playShake()
    {
        if (!isMuted)
        {
            AudioClip clip = Resources.Load("SFX/shake") as AudioClip;
            audio.PlayOneShot(clip);
        }
    }

    public void playWin()
    {
        if (!isMuted)
        {
            AudioClip clip = Resources.Load("SFX/win") as AudioClip;
            audio.PlayOneShot(clip);
        }
    }

    public void playSound(string name)
    {
        if (!isMuted)
        {
            AudioClip clip = Resources.Load("SFX/" + name) as AudioClip;
            audio.PlayOneShot(clip);
        }
    }
}
