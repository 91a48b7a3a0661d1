/*
 * Drives one devil character's animations, facial expression and sounds. Callers start a clip with
 * runAnimation, which records a target object and a callback name; when a play-once clip or
 * sequence ends, animationDone sends that name to the target, while looping clips are only
 * cross-faded and report nothing. Faces are changed by copying a material from a hidden second
 * mesh whose materials hold the normal faces from index 0 and the gold set from index
 * TOTAL_EMOTION (4). When no requested clip is running, Update cycles idle clips and now and then
 * a jump or a wave.
 */
using UnityEngine;

public class Monster : MonoBehaviour {

	public const string ANIME_IDLE = "ch02-idle01";
	public const string ANIME_JUMP = "ch02-jump01";
	public const string ANIME_WAVE = "ch02-wave01";
	public const string ANIME_HIT = "ch02-hit01";
	public const string ANIME_DIE = "ch02-die01";
	public const string ANIME_DIE2 = "ch02-die02";
	public const string ANIME_FALL = "ch02-fall01";
	public const string ANIME_FALL2 = "ch02-fall02";
	public const string ANIME_LAND_TYPE1 = "ch02-land-a02";
	public const string ANIME_LAND_TYPE2 = "ch02-land-a01";
	public const string ANIME_LAND_TYPE3 = "ch02-land-b01";
	public const string ANIME_LAND_TYPE4 = "ch02-land-b02";
	public const string ANIME_RUN = "ch02-run01";
	public const string ANIME_PIPE_IDLE = "ch02-pipe-idle01";
	public const string ANIME_PIPE_UP = "ch02-pipe-up01";
	public const string ANIME_PIPE_DOWN = "ch02-pipe-down01";
	public const string ANIME_BATHING = "ch02-bathing01";
	public const string ANIME_BOILING = "ch02-boiling01";
	public const string ANIME_SCARED = "ch02-scared01";
	public const string ANIME_MAGNET_UP = "ch02-magnet-up01";
	public const string ANIME_MAGNET_IDLE = "ch02-magnet-idle01";
	
	public const string ANIME_HIT_SP = "hit_special";		
	public const string ANIME_HIT_OOPS = "hit_scared";
	public const string ANIME_JUMP_SCARED = "jump_scared";
	public const string ANIME_WAVE_EVIL = "wave_evil";
	
	/// <summary>
	/// These are face offsets within one set of TOTAL_EMOTION materials; the gold set starts at
	/// index 4, so a gold scared face is material 4 + 3 = 7.
	/// </summary>
	public const int TOTAL_EMOTION = 4;
	public const int EMOTION_NORMAL = 0;
	public const int EMOTION_EVIL = 1;
	public const int EMOTION_OOPS = 2;
	public const int EMOTION_SCARED = 3;	
	
	/// <summary>
	/// Sets the length of one idle cycle: in every RAND_IDLE_NUM idle plays, one is replaced by a
	/// jump or a wave.
	/// </summary>
	const int RAND_IDLE_NUM = 5;
	
	public bool isGoldMonster = false;
		
	/// <summary>
	/// While true, a finished clip returns to the idle face and Update may run the idle cycle.
	/// runAnimation clears it for every clip except the two hit clips, and only
	/// setLoopIdleAnimation sets it back.
	/// </summary>
	bool myIsLoopIdleAnimation = true;
	string myCurrAnimationString = ANIME_IDLE;
	
	public GameObject myMonsterModel;
	GameObject myDeadSmokeEffect;
	GameObject myGuardEffect;
	GameObject myShieldEffect;
	
	/// <summary>
	/// myMeshRenderer is the visible body; myTmpMeshRenderer sits on a child that is kept inactive
	/// and serves only as the store of face materials.
	/// </summary>
	SkinnedMeshRenderer myMeshRenderer;
	SkinnedMeshRenderer myTmpMeshRenderer;

	GameObject myTargetGameObject;
	string myCallback;
	float myDelayTime;
	
	/// <summary>
	/// myIdleCounter counts idle plays in the current cycle; the play where it equals
	/// myNextIdleCounter (1 to 5) becomes the jump or wave.
	/// </summary>
	int myIdleCounter = 0;
	int myNextIdleCounter = 0;
	
	bool myIsPlayingAnimation;
	bool myIsIdleOnly;	
	/// <summary>
	/// When myIsFaceFixed is set, changeEmotion(string) ignores the clip name and uses
	/// myFixedFaceId instead.
	/// </summary>
	bool myIsFaceFixed;
	int myFixedFaceId;
	
	// Use this for initialization
	void Start () {
		// These child names must exist: for a missing child FindChild gives null, and reading
		// .gameObject from it throws.
		myMonsterModel = gameObject.transform.FindChild("ch02-a01").gameObject;	
		myDeadSmokeEffect = gameObject.transform.FindChild("devil dead effect").gameObject;		
		myGuardEffect = gameObject.transform.FindChild("devil_guard_effect").gameObject;	
		
		myMeshRenderer = transform.FindChild("ch02-a01").GetComponent<SkinnedMeshRenderer>();
		myTmpMeshRenderer = transform.FindChild("ch02-a01-tmp").GetComponent<SkinnedMeshRenderer>();
		myTmpMeshRenderer.gameObject.SetActive(false);
		
		// Only these six clips loop and every other clip plays once; runAnimation relies on this
		// to choose between a plain cross-fade and a play-once run with a callback.
		foreach (AnimationState state in gameObject.animation) {		
			if (state.name == ANIME_PIPE_IDLE || state.name == ANIME_RUN || state.name == ANIME_BATHING || state.name == ANIME_BOILING  || state.name == ANIME_SCARED || state.name == ANIME_MAGNET_IDLE) {
				state.wrapMode = WrapMode.Loop;
			} else {
				state.wrapMode = WrapMode.Once;
			}
			
			// At 0.4 speed ANIME_FALL takes 2.5 times its normal length.
			if (state.name == ANIME_FALL) {
				state.speed = 0.4f;
			}
		}
		
		// Random.Range with int arguments excludes the maximum, so this gives 1 to 5.
		myNextIdleCounter = UnityEngine.Random.Range(1, RAND_IDLE_NUM + 1);	
		
		if (isGoldMonster) {
			// A gold monster starts on material 4, the first face of the gold set.
			myMeshRenderer.material = myTmpMeshRenderer.materials[TOTAL_EMOTION];			
		}
		
	}
	
	public void setLoopIdleAnimation(bool flag) {
		myIsLoopIdleAnimation = flag;	
	}
	
	public void setIdleOnly(bool flag) {
		myIsIdleOnly = flag;	
	}	
	
	/// <summary>
	/// Starts animationName and, for play-once clips, arranges for callback to be sent to
	/// targetGameObject with this monster as argument when it ends. A looping clip is only
	/// cross-faded: delayTime is ignored, no callback follows, and isPlayingAnimation stays true
	/// afterwards.
	/// </summary>
	public void runAnimation(GameObject targetGameObject, string animationName, string callback = null, float delayTime = 0, bool playDefaultSound = true) {		
		myIsPlayingAnimation = true;
		WrapMode mode = WrapMode.Once;
		
		// A clip name that is not found leaves mode at Once, so the clip takes the
		// Util.runAnimation path.
		foreach (AnimationState state in gameObject.animation) {		
			if (state.name == animationName) {
				mode = state.wrapMode;
			}		
		}
		
		myTargetGameObject = targetGameObject;
		myCallback = callback;
		myDelayTime = delayTime;
	
		myCurrAnimationString = animationName;
		
		// Hit clips leave the idle-loop flag as it was, so a monster hit while idling goes back to
		// idling afterwards.
		if (animationName != ANIME_HIT && animationName != ANIME_HIT_SP) {
			setLoopIdleAnimation(false);
		}
		
		if (animationName == ANIME_DIE) {
			myDeadSmokeEffect.SetActive(false);
			// The delay is 0 here; dieAnimationDone adds myDelayTime to its own wait instead.
			Util.runAnimation(gameObject, gameObject.animation, animationName, "dieAnimationDone", 0);			
		} else if (animationName == ANIME_HIT_SP) {
			// ANIME_HIT_SP is never played by that name. A gold monster plays ANIME_HIT and other
			// monsters play ANIME_JUMP at double speed, and both continue with
			// showWaveEvilAnimation. animationName is swapped so that the face and sound below
			// follow ANIME_HIT_OOPS or ANIME_JUMP_SCARED.
			if (isGoldMonster) {
				animationName = ANIME_HIT_OOPS;
				Util.runAnimation(gameObject, gameObject.animation, ANIME_HIT, "showWaveEvilAnimation", 0);		
				showGuardEffect();						
			} else {		
				animationName = ANIME_JUMP_SCARED;	
				gameObject.animation[ANIME_JUMP].speed = 2;
				Util.runAnimation(gameObject, gameObject.animation, ANIME_JUMP, "showWaveEvilAnimation", 0);		
				showGuardEffect();
			}
		} else if (mode == WrapMode.Loop) {
			gameObject.animation.CrossFade(animationName);
		} else {
			Util.runAnimation(gameObject, gameObject.animation, animationName, "animationDone", delayTime);
		}	
		
		// Face and sound use the possibly swapped name; for example, a special hit on a normal
		// monster shows the scared face (offset 3) and plays one of the two screams.
		changeEmotion(animationName);
		
		if (playDefaultSound) {
			playEffSound(animationName);	
		}			
	}	
	
	/// <summary>
	/// After the die clip, the smoke and its sound start at once, the model and slash controller
	/// are hidden at 0.5 s, and animationDone runs at 1.2 s plus myDelayTime, e.g. 1.7 s for a
	/// delay of 0.5.
	/// </summary>
	void dieAnimationDone() {
		AudioManager.playEff(GlobalRes.EFF_DEVIL_DIE_SMOKE);
		myDeadSmokeEffect.SetActive(true);
		Util.delayCallback(gameObject, "hideMonster", 0.5f);
		Util.delayCallback(gameObject, "animationDone", 1.2f + myDelayTime);	
	}
	
	void showWaveEvilAnimation() {
		AudioManager.playEff(UnityEngine.Random.Range(0, 2) == 0 ? GlobalRes.EFF_DEVIL_LAUGH : GlobalRes.EFF_DEVIL_LAUGH_WAVE);
		
		// Jump speed is put back to 1 here because the special hit raised the shared ANIME_JUMP
		// state to 2.
		gameObject.animation[ANIME_JUMP].speed = 1;	
		Util.runAnimation(gameObject, gameObject.animation, ANIME_WAVE, "animationDone", myDelayTime);

		changeEmotion(ANIME_WAVE_EVIL);
	}
	
	void hideMonster() {
		myMonsterModel.SetActive(false);
		gameObject.transform.FindChild("SlashController").gameObject.SetActive(false);
	}	
	
	void animationDone() {
		myGuardEffect.SetActive(false);
		myIsPlayingAnimation = false;
		
		if (myIsLoopIdleAnimation) {
			changeEmotion(ANIME_IDLE);	
		}
		
		// A null, empty or whitespace-only callback sends nothing; DontRequireReceiver keeps
		// SendMessage from logging an error when the target has no such method.
		if (myCallback != null && !myCallback.Trim().Equals(string.Empty)) {
			myTargetGameObject.SendMessage(myCallback, this, SendMessageOptions.DontRequireReceiver);
		}
	}	
	
	void changeEmotion(string animeName){			
		// The renderers are looked up here too, because this can run before Start, for instance
		// when runAnimation is called on a freshly created monster.
		if (myMeshRenderer == null) {
			myMeshRenderer = transform.FindChild("ch02-a01").GetComponent<SkinnedMeshRenderer>();		
			myTmpMeshRenderer = transform.FindChild("ch02-a01-tmp").GetComponent<SkinnedMeshRenderer>();
			myTmpMeshRenderer.gameObject.SetActive(false);			
		}
		
		int materialIndex = isGoldMonster ? TOTAL_EMOTION : 0;
		
		if (myIsFaceFixed) {
			materialIndex += myFixedFaceId;
		} else {
			// Clips not listed, such as ANIME_BATHING, add nothing and so show the normal face of
			// the current set; gold plus ANIME_HIT gives 4 + 2 = 6.
			switch (animeName) {
				case ANIME_IDLE:
				case ANIME_JUMP:
				case ANIME_WAVE:
				case ANIME_RUN:	
				case ANIME_PIPE_IDLE:	
				case ANIME_PIPE_UP:
					materialIndex += EMOTION_NORMAL;
					break;
				case ANIME_LAND_TYPE1:
				case ANIME_LAND_TYPE2:
				case ANIME_LAND_TYPE3:
				case ANIME_LAND_TYPE4:
				case ANIME_WAVE_EVIL:
					materialIndex += EMOTION_EVIL;	
					break;	
				case ANIME_HIT:
				case ANIME_HIT_OOPS:
					materialIndex += EMOTION_OOPS;
					break;	
				case ANIME_DIE:
				case ANIME_DIE2:
				case ANIME_FALL:
				case ANIME_FALL2:
				case ANIME_PIPE_DOWN:
				case ANIME_JUMP_SCARED:		
				case ANIME_SCARED:
				case ANIME_MAGNET_UP:
				case ANIME_MAGNET_IDLE:
				case ANIME_BOILING:				
					materialIndex += EMOTION_SCARED;
					break;
			}
		}
			
		myMeshRenderer.material = myTmpMeshRenderer.materials[materialIndex];				
	}
	
	/// <summary>
	/// Only the die, fall, hit and scared-jump clips make a sound here; all other clips stay
	/// silent.
	/// </summary>
	void playEffSound(string animeName) {
		switch (animeName) {
			case ANIME_DIE:
			case ANIME_DIE2:
				AudioManager.playEff(GlobalRes.EFF_DEVIL_DIE);
				break;				 
			case ANIME_FALL:
			case ANIME_FALL2:
				AudioManager.playEff(GlobalRes.EFF_DEVIL_FALL);
				break;
			case ANIME_HIT:
			case ANIME_HIT_OOPS:
				AudioManager.playEff(UnityEngine.Random.Range(0, 2) == 0 ? GlobalRes.EFF_DEVIL_HIT_1 : GlobalRes.EFF_DEVIL_HIT_2);
				break;	
			case ANIME_JUMP_SCARED:
				AudioManager.playEff(UnityEngine.Random.Range(0, 2) == 0 ? GlobalRes.EFF_DEVIL_SCREAM_1 : GlobalRes.EFF_DEVIL_SCREAM_2);
				break;					
		}
	}		
	
	/// <summary>
	/// Unlike the string overload, this does not look up the renderers, so Start must already have
	/// run. emotionId is stored as the fixed face even when isFaceFixed is false, and it takes
	/// effect if setIsFaceFixed(true) is called later. An index outside the materials array throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void changeEmotion(int emotionId, bool isFaceFixed) {		
		myIsFaceFixed = isFaceFixed;
		myFixedFaceId = emotionId;
			
		int materialIndex = isGoldMonster ? TOTAL_EMOTION : 0;
		materialIndex += emotionId;
		
		myMeshRenderer.material = myTmpMeshRenderer.materials[materialIndex];		
	}
	
	public void setIsFaceFixed(bool flag) {		
		myIsFaceFixed = flag;		
	}
	
	public bool isPlayingAnimation() {
		return myIsPlayingAnimation;
	}
	
	public void showGuardEffect() {
		AudioManager.playEff(GlobalRes.EFF_SWORD_BLOCK);
		myGuardEffect.SetActive(true);	
	}
	
	// Update is called once per frame
	void Update () {
		// This only runs between clips: no requested clip is active, idle looping is on and the
		// Animation component is idle. Because each branch starts a new clip, the counter advances
		// once per finished idle play, not every frame.
		if (myCurrAnimationString != null && !myIsPlayingAnimation && myIsLoopIdleAnimation && !gameObject.animation.isPlaying) {
			myIdleCounter++;
			
			// Example: with myNextIdleCounter at 3, the cycle plays idle, idle, then a jump or
			// wave (plain idle if myIsIdleOnly), then idle, idle, and then resets.
			if (myIdleCounter == myNextIdleCounter) {						
				if (myIsIdleOnly) {
					gameObject.animation.CrossFade(ANIME_IDLE);
					changeEmotion(ANIME_IDLE);
				} else {
					int rand = UnityEngine.Random.Range(0, 2);

					if (rand == 0) {
						gameObject.animation.CrossFade(ANIME_JUMP);
						changeEmotion(ANIME_JUMP);
					} else {
						gameObject.animation.CrossFade(ANIME_WAVE);
						changeEmotion(ANIME_WAVE);
					}
				}
			} else {
				gameObject.animation.CrossFade(ANIME_IDLE);
				changeEmotion(ANIME_IDLE);
			}
						
			// The reset comes after the fifth play, so each cycle holds exactly one non-idle slot.
			if (myIdleCounter == RAND_IDLE_NUM) {
				myIdleCounter = 0;
				myNextIdleCounter =  UnityEngine.Random.Range(1, RAND_IDLE_NUM + 1);	
			}			
		}	
	}
}
