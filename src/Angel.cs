/*
 * Drives one animated character: it plays named clips on its own Animation component, swaps the
 * face material to match an emotion, and plays a sound for some clips. Start sets the stun, fall
 * and drop clips to play once and every other clip to loop. runAnimation reads those wrap modes:
 * looping clips are cross-faded, and other clips go through Util.runAnimation with the method name
 * animationDone. animationDone sends the stored callback to the stored target. Face changes go
 * through StageManager.setMeshRenderer, and a face fixed by the public changeEmotion overrides the
 * face chosen for each animation.
 */
using UnityEngine;

public class Angel : MonoBehaviour
{
    public const string ANIME_IDLE = "ch01-idle01";
    public const string ANIME_EAT = "ch01-peanuts01";
    public const string ANIME_FLY = "ch01-fly01";
    public const string ANIME_STUN = "ch01-stun01";
    public const string ANIME_STUN2 = "ch01-stun02";
    public const string ANIME_FALL = "ch01-drop01";
    public const string ANIME_DROP = "ch01-drop02";
    public const string ANIME_DROP_AND_FLY = "drop_food";

    public const int TOTAL_EMOTION = 2;
    public const int EMOTION_NORMAL = 0;
    public const int EMOTION_OOPS = 1;

    private GameObject myAngelModel;
    private SkinnedMeshRenderer myMeshRenderer;

    private GameObject myTargetGameObject;
    private string myCallback;
    private float myDelayTime;
    private bool myIsPlayingAnimation;
    private bool myIsFaceFixed;
    private int myFixedFaceId;

    // Use this for initialization
    void Start()
    {
        // The skinned renderer on this child holds the face materials that changeEmotion swaps.
        myAngelModel = gameObject.transform.FindChild("ch01-mesh").gameObject;
        myMeshRenderer = myAngelModel.GetComponent<SkinnedMeshRenderer>();

        foreach (AnimationState state in gameObject.animation)
        {
            // runAnimation later reads these wrap modes to choose between a plain cross-fade and a
            // run that finishes with a callback.
            if (state.name == ANIME_STUN || state.name == ANIME_STUN2 ||
                state.name == ANIME_FALL || state.name == ANIME_DROP)
            {
                state.wrapMode = WrapMode.Once;
            }
            else
            {
                state.wrapMode = WrapMode.Loop;
            }
        }

        // runAnimation may already have been called before Start runs, so the idle cross-fade is
        // skipped to keep the requested clip playing.
        if (!myIsPlayingAnimation)
            gameObject.animation.CrossFade(ANIME_IDLE);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void runAnimation(GameObject targetGameObject, string animationName, string callback = null, float delayTime = 0)
    {
        myIsPlayingAnimation = true;

        myTargetGameObject = targetGameObject;
        myCallback = callback;
        myDelayTime = delayTime;

        // drop_food is not a clip name: it plays the stun clip and hands over to flyAway, which
        // ends with animationDone.
        if (animationName == ANIME_DROP_AND_FLY)
        {
            Util.runAnimation(gameObject, gameObject.animation, ANIME_STUN, "flyAway", delayTime);
        }
        else
        {
            // Once is the default, so a name matching no clip takes the callback path below.
            WrapMode myWrapMode = WrapMode.Once;

            foreach (AnimationState state in gameObject.animation)
            {
                if (state.name == animationName)
                {
                    myWrapMode = state.wrapMode;
                }
            }

            // Looping clips are not given animationDone, so no callback is sent for them.
            if (myWrapMode == WrapMode.Loop)
            {
                gameObject.animation.CrossFade(animationName);
            }
            else
            {
                Util.runAnimation(gameObject, gameObject.animation, animationName,"animationDone", delayTime);
            }
        }

        // The requested name, including drop_food, picks the face and the sound.
        changeEmotion(animationName);
        playEffSound(animationName);
    }

    void flyAway()
    {
        // The character moves 15 units along local z over 0.5 s, and the done callback waits the
        // stored delay plus those 0.5 s.
        MoveController.moveTo(gameObject, gameObject.transform.localPosition +
            new Vector3(0, 0, 15), 0.5f, true);

        Util.runAnimation(gameObject, gameObject.animation, ANIME_FLY);
        Util.delayCallback(gameObject, "animationDone", myDelayTime + 0.5f);
    }

    void animationDone()
    {
        myIsPlayingAnimation = false;

        // A null or whitespace-only callback means nothing is sent.
        if (myCallback != null && myCallback.Trim().Equals(string.Empty) == false)
        {
            // This component is passed as the argument, and DontRequireReceiver lets a target
            // without that method ignore the message.
            myTargetGameObject.SendMessage(myCallback, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    void changeEmotion(string animeName)
    {
        if (myMeshRenderer == null)
        {
            myMeshRenderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();
        }

        //set default 0
        int emotionId = 0;

        // A fixed face overrides the per-animation mapping; adding to 0 leaves exactly the fixed
        // id.
        if (myIsFaceFixed)
        {
            emotionId += myFixedFaceId;
        }
        else
        {
            switch (animeName)
            {
                case ANIME_IDLE:
                case ANIME_EAT:
                case ANIME_FLY:
                    emotionId = EMOTION_NORMAL;
                    break;
                case ANIME_STUN:
                case ANIME_STUN2:
                case ANIME_FALL:
                case ANIME_DROP:
                case ANIME_DROP_AND_FLY:
                    emotionId = EMOTION_OOPS;
                    break;
                default:
                    emotionId = 0;
                    break;
            }
        }

        // The id is the material index copied into the last material slot, so OOPS (1) shows
        // material 1.
        StageManager.getInstance().setMeshRenderer(myMeshRenderer, emotionId);
    }

    /// <summary>
    /// With isFaceFixed false the face is only set once, and the next runAnimation replaces it.
    /// </summary>
    public void changeEmotion(int emotionId, bool isFaceFixed)
    {
        myIsFaceFixed = isFaceFixed;
        myFixedFaceId = emotionId;

        StageManager.getInstance().setMeshRenderer(myMeshRenderer, emotionId);
    }

    public void setIsFaceFixed(bool flag)
    {
        myIsFaceFixed = flag;
    }

    void playEffSound(string animeName)
    {
        switch (animeName)
        {
            case ANIME_STUN:
            case ANIME_DROP_AND_FLY:
                // Only stun and drop_food play the surprise sound; stun02 and the fall clips are
                // silent.
                AudioManager.playEff(GlobalRes.EFF_ANGEL_SURPRISE);
                break;
            default:
                break;
        }
    }
}
