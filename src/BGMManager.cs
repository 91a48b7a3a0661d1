/*
 * Keeps one looping track on the shared AudioSource through a play flag. playBGM and Stop only set
 * or clear the flag, and process, called every frame from AudioManager.Update, starts or stops the
 * source to match it. init loads the clips once from the Resources "BGM" folder, and changeBGM
 * picks one of them by name. While Pause is in effect, process does nothing until Resume or
 * setPauseFlagToFalse clears it.
 */
using UnityEngine;

public class BGMManager {
	
	AudioManager myAudioManager;
	
	protected Object[] myAudioList;
	protected bool myInitFlag;						// 初期化フラグ
	
	private AudioSource myAudioSource;
	protected int myCurrentClipId;
	public AudioClip myCurrentClip;
	
	protected bool myPlayFlag = false;        		// 再生中かどうか
	private bool myPause = false;						// ポーズ中かどうか
	
	public float myVal_MasterVol = 1.0f;			// マスター音量
	public float myVal_MusicVol = 1.0f;			// BGM音量
	public float myVal_SFXVol = 1.0f;			// SFX音量
	
	public void init(AudioManager audioManager) {
		myAudioManager = audioManager;
		
		// This loads every AudioClip under a Resources/BGM folder. The list does not change
		// afterwards.
		myAudioList = Resources.LoadAll("BGM", typeof(AudioClip)); 
		myAudioSource = myAudioManager.myAudioSource; 
		myInitFlag = true;
		myAudioSource.Stop();
	}
	
	/**********************************
	 * 曲の変更
	 **********************************/
	public void changeBGM(string AudioClipName) {
		// The search is linear and matches the name exactly, and the first match wins. An unknown
		// name leaves the current clip in place and reports nothing.
		for(int i = 0; i < myAudioList.Length; i++) {
			if(myAudioList[i].name.CompareTo(AudioClipName) == 0) {
				myCurrentClip = myAudioList[i] as AudioClip;
				myAudioSource.clip = myCurrentClip;
				// Choosing a track always rewinds it to the start, even when it is the same clip.
				myAudioSource.time = 0;
				myCurrentClipId = i;
				return;
			}
		}
	}
	
	/**********************************
	 * 再生
	 **********************************/
	public void playBGM() {
		// Example: a master volume of 1.0 and a music volume of 0.5 give 0.5. This also undoes any
		// volume a fade left behind.
		myAudioSource.volume = myVal_MasterVol * myVal_MusicVol;
		myAudioSource.loop = true;
		// Nothing sounds until the next process call sees the flag and calls Play.
		myPlayFlag = true;
	}

	/**********************************
	 * ポーズ中へ
	 **********************************/
	public void Pause() {
		Debug.Log("Pause!");
		myAudioSource.Pause();
		myPause = true;
	}
	
	/**********************************
	 * 再開
	 **********************************/
	public void Resume() {
		// Resume does nothing after Stop, so a stopped track is not restarted by resuming.
		if(!myPlayFlag) return;

		if(myAudioSource != null){
			myAudioSource.Play();	
			Debug.Log("BGM PLay Resume");
			myPause = false;
		}
	}
	
	/**********************************
	 * BGMスレッドが中断してると、復帰できなくなる(フォーカスが外れるとき対応用)
	 * 対応が終わったら、元に戻す
	 **********************************/
	public void setPauseFlagToFalse() {
		myPause = false;
	}

	/**********************************
	 * 停止
	 **********************************/
	public void Stop() {
		// Only the flag changes here. process calls AudioSource.Stop on the next frame.
		myPlayFlag = false;
	}

	/**********************************
	 * 再生差分位置の先頭に戻す
	 **********************************/
	public void Reset() {
		myAudioSource.time = 0;
	}

	/**********************************
	 * ミュートのフラグ
	 **********************************/
	public void setMute(bool isMute) {
		myAudioSource.mute = isMute;
	}

	public bool getIsMute() {
		return myAudioSource.mute;
	}
	
	/**********************************
	 * ボリューム指定用
	 **********************************/
	public void setVolume(float vol) {
		myAudioSource.volume = vol;
	}
	
	/**********************************
	 * ボリューム指定用
	 **********************************/
	public void refleshVolume() {
		myAudioSource.volume = myVal_MasterVol * myVal_MusicVol;
	}
	
	public float getVolume() {
		return myAudioSource.volume;
	}
	
	/**********************************
	 * ループ再生(Updateで回す)
	 **********************************/
	public void process() {
		if(!myInitFlag) return;
		if(myAudioSource == null) return;
		if(myPause) return;
		
		if( myCurrentClip != null){
			// Play waits until the clip reports isReadyToPlay. Because loop is true, the source
			// keeps playing, so this branch fires again only after the source has been stopped.
			if( !myAudioSource.isPlaying && myCurrentClip.isReadyToPlay && myPlayFlag) {
				myAudioSource.Play();
			} else if(myAudioSource.isPlaying && !myPlayFlag) {
				myAudioSource.Stop();
			}
		}
	}
	
	/**********************************
	 * 再生中かどうか
	 **********************************/
	public bool isPlaying() {
		// This reports the requested state, not whether the source is sounding. It is true right
		// after playBGM, before process has started playback.
		return myPlayFlag;
	}
}
