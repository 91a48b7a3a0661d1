/*
 * Plays sound effects loaded by name from Resources/Sound. Most effects go through a pool of 30
 * AudioSources on the AudioManager's object; playSpSound uses one separate source. Each play sets
 * its volume from the BGM manager's master and SFX values, so init must run first. When myMuteFlag
 * is set, every play method returns early.
 */
using UnityEngine;

public class SoundManager {
    private BGMManager myBgmMgr;
    protected bool myInitFlag = false;
    private int myCurrentSourceIndex = 0;
    private AudioSource[] myAudioSource = new AudioSource[30];
    private AudioSource mySpAudioSource;

    public void init(AudioManager audioManager)
    {
        myBgmMgr = AudioManager.myBGMManager;
        for (int i = 0; i < myAudioSource.Length; i++)
        {
            myAudioSource[i] =
                audioManager.gameObject.AddComponent("AudioSource") as AudioSource;
            myAudioSource[i].loop = false;
            myAudioSource[i].playOnAwake = false;
        }

        mySpAudioSource =
            audioManager.gameObject.AddComponent("AudioSource") as AudioSource;
        mySpAudioSource.loop = false;
        mySpAudioSource.playOnAwake = false;

        myInitFlag = true;
    }

    public void setVolume(float vol) {
        for (int i = 0; i < myAudioSource.Length; i++)
        {
            myAudioSource[i].volume = vol;
        }
    }

    public float getVolume() {
        // Reads only the first source, which setVolume sets the same as all the others; the next
        // play overwrites it with the BGM manager's values.
        return myAudioSource[0].volume;
    }

    public void PlaySoundEffect(string soundName, Vector3 position)
    {
        if (myMuteFlag)
            return;
        playSound(soundName);
    }

    public float playSound(string soundName)
    {
        if (myMuteFlag)
            return 0;

        AudioClip clip = Resources.Load("Sound/"+soundName) as AudioClip;
		// Sources are used in turn: after source 29 the index wraps to 0, so the 31st play goes to
		// the first source again.
		myAudioSource[myCurrentSourceIndex].clip = clip;
        myAudioSource[myCurrentSourceIndex].volume = myBgmMgr.myVal_MasterVol * myBgmMgr.myVal_SFXVol;
		myAudioSource[myCurrentSourceIndex].PlayOneShot(clip);
		myCurrentSourceIndex++;
		if(myCurrentSourceIndex>=myAudioSource.Length){
			myCurrentSourceIndex=0;
		}
        // Returns the clip length in seconds; a muted call returns 0.
        return clip.length;
    }
	
	/// <summary>
	/// Returns the pooled source, which a later play will use again once the index wraps round.
	/// </summary>
	public AudioSource playSoundReturnSource(string soundName)
    {
        if (myMuteFlag)
            return null;

        AudioClip clip = Resources.Load("Sound/"+soundName) as AudioClip;
		AudioSource source = myAudioSource[myCurrentSourceIndex];
		source.clip = clip;
        source.volume = myBgmMgr.myVal_MasterVol * myBgmMgr.myVal_SFXVol;
		source.PlayOneShot(clip);
		myCurrentSourceIndex++;
		if(myCurrentSourceIndex>=myAudioSource.Length){
			myCurrentSourceIndex=0;
		}
        return source;
    }

    public void StopAllSound()
    {
        foreach (AudioSource source in myAudioSource)
        {
            // The null check covers a call made before init fills the pool; mySpAudioSource is not
            // stopped here.
            if(source!= null)
                source.Stop();
        }
    }

    public float playSpSound(string soundName)
    {
        if (myMuteFlag)
            return 0;

        AudioClip clip = Resources.Load("Sound/" + soundName) as AudioClip;
        mySpAudioSource.clip = clip;
        mySpAudioSource.volume = myBgmMgr.myVal_MasterVol * myBgmMgr.myVal_SFXVol;
        mySpAudioSource.PlayOneShot(clip);
        return clip.length;
    }

    public bool myMuteFlag = false;

    public void setMute(bool isMute) {
        myMuteFlag = isMute;
    }
}
