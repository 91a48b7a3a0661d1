/*
 * Acts as the game's single static audio front end. init finds the AudioSource on its own
 * GameObject and builds one BGMManager and one SoundManager that share this component. It then
 * reapplies the saved sound setting. Every static method dereferences those managers, so init must
 * have run before any of them is called. Each frame, Update drives the BGM manager and steps the
 * linear fade-out that stopBGM starts when asked to fade.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static AudioManager _instance = null;
	public static AudioManager getInstance() { return _instance; }

	public AudioSource myAudioSource;
	
	public static BGMManager myBGMManager;
	public static SoundManager mySoundManager;

	public static bool myInitFlag;
	
	public static string myCurrBGM;

	public const string KEY_SOUND = "SOUND";
	
	public static bool myIsFadingOutBGM = false;				// BGMをフェードアウトするかどうか
	public static float myTimer = 0f;							// 動作用タイマー
	public static float myFadingOutTime = 0f;					// フェードアウトの時間指定
	
	public void init() {
		myInitFlag = true;
		_instance = this;
		
		myAudioSource = this.gameObject.GetComponent<AudioSource>();

		myBGMManager = new BGMManager();
		myBGMManager.init(this);
		
		mySoundManager = new SoundManager();
		mySoundManager.init(this);
		
		// setSound both saves the setting and starts or stops music. When sound is on, it only
		// raises the BGM play flag, and BGMManager.process plays nothing until a clip has been
		// chosen.
		setSound(isSoundOn());
	}
	
	/**********************************
	 * Start 
	 **********************************/
	void Start () {
		// myInitFlag is static, so once any init has run, every later Start skips init. This
		// includes an explicit init call made before the first frame.
		if(myInitFlag) return;
		myInitFlag = true;
		init();
	}

	/**********************************
	 * Update 
	 **********************************/
	void Update () {
		myBGMManager.process();
		
		// BGMをフェードアウト
		if(myIsFadingOutBGM) {
			myTimer += Time.deltaTime;
			if(myTimer >= myFadingOutTime){
				myTimer = myFadingOutTime;
				myIsFadingOutBGM = false;

				stopBGM();
			} else {
				// This overwrites the master × music volume. BGMManager.playBGM restores it the
				// next time music starts.
				myBGMManager.setVolume((myFadingOutTime - myTimer) / myFadingOutTime);
			}
		}
	}
	
	/**********************************
	 * サウンドがONになっているかどうか
	 **********************************/
	public static bool isSoundOn() {
		return DataManager.loadData(KEY_SOUND, true);
	}
	
	/**********************************
	 * サウンドの操作
	 **********************************/
	public static void setSound(bool soundOn) {
		DataManager.saveData(KEY_SOUND, soundOn);
		myBGMManager.setMute(!soundOn);
		mySoundManager.setMute(!soundOn);
		if(soundOn){
			myBGMManager.playBGM();
		} else {
			myBGMManager.Stop();
		}
	}

	/**********************************
	 * BGMを指定して再生する
	 **********************************/
	public static void playBGM(string soundName) {
		// A new track is loaded only when no track is flagged as playing, or when the name
		// differs. Asking for the current track while it plays does not restart it. Any pending
		// fade is cancelled so it cannot stop the new track.
		if(!isPlayingBGM() || myCurrBGM == null || myCurrBGM.CompareTo(soundName) != 0) {
			myIsFadingOutBGM = false;
			myCurrBGM = soundName;
			myBGMManager.changeBGM(soundName);
			myBGMManager.playBGM();
		}
	}

	/**********************************
	 * 効果音を指定して再生する
	 **********************************/
	public static void playEff(string soundName) {
		mySoundManager.playSound(soundName);
	}

	/**********************************
	 * 現在指定されている曲を再生
	 **********************************/
	public static void playBGM() {
		// Clearing the fade flag keeps an earlier stopBGM(true) from stopping the music later in
		// Update.
		myIsFadingOutBGM = false;
		myBGMManager.playBGM();
	}
	
	/**********************************
	 * BGMを停止する(フラグ、直後)
	 **********************************/
	public static void stopBGM(bool fadeOutBGM = false, float fadeTime = 0.5f) {
		// The fade path does not stop anything here. Update counts the timer up and calls
		// stopBGM() itself when the fade ends.
		if(fadeOutBGM) {
			myIsFadingOutBGM = true;
			myTimer = 0f;
			myFadingOutTime = fadeTime;
		} else {
			myIsFadingOutBGM = false;
			myBGMManager.Stop();
		}
	}
	
	/**********************************
	 * 効果音を停止する
	 **********************************/
	public static void stopAllEff() {
		mySoundManager.StopAllSound();
	} 
	
	/**********************************
	 * 再生中かどうか
	 **********************************/
	public static bool isPlayingBGM() {
		return myBGMManager.isPlaying();
	}
}
