/*
 * Builds the in-game UI pieces as components on its own object and uses the stage status to choose
 * which ones update and draw. init runs once: it adds loading, game, clear, slash and item-camera
 * UI components and passes the stage to those that need it. StageManager calls draw from OnGUI and
 * process from Update.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public LoadingUI myLoadingUI;
    public GameUI myGameUI;
    public GameClearUI myGameClearUI;
    public SlashUI mySlashUI;
    public ItemCameraUI myItemCameraUI;

    private StageManager myStageManager;

    private bool myInitFlag;
    private bool myPlayClearAnimationFlag;

    public void init(StageManager stageManager)
    {
        if (myInitFlag)
            return;

        myInitFlag = true;

        myStageManager = stageManager;

        myLoadingUI = gameObject.AddComponent<LoadingUI>();
        myLoadingUI.myIsInGameScene = true;
        myLoadingUI.init();

        if (Game.getInstance() != null)
        {
            // The loading image takes its rotation from Game when a Game instance exists.
            myLoadingUI.myLoadingImg.setRotation(Game.getInstance().myLoadingImgRotation);
        }

        myGameUI = gameObject.AddComponent<GameUI>();
        myGameUI.init(myStageManager);

        myGameClearUI = gameObject.AddComponent<GameClearUI>();

        mySlashUI = gameObject.AddComponent<SlashUI>();

        myItemCameraUI = gameObject.AddComponent<ItemCameraUI>();
        myItemCameraUI.init(myStageManager);
    }

    public void draw()
    {
        // After the end only the clear screen draws, and its animation starts on the first such
        // draw.
        if (myStageManager.getStatus() == StageManager.GAME_STATUS_IS_END_DONE)
        {
            if (!myPlayClearAnimationFlag)
            {
                myGameClearUI.playAnimation();
                myPlayClearAnimationFlag = true;
            }

            myGameClearUI.draw();
        }
        else
        {
            // IMGUI draws later calls on top: item camera, then game UI, then slash UI (only in
            // START or CAN_END when no item is zoomed), and loading last.
            if (myStageManager.myIsZoomItem)
            {
                myItemCameraUI.draw();
            }

            myGameUI.draw();

            if (!myStageManager.myIsZoomItem)
            {
                if (myStageManager.getStatus() == StageManager.GAME_STATUS_START ||
                    myStageManager.getStatus() == StageManager.GAME_STATUS_CAN_END)
                {
                    mySlashUI.draw();
                }
            }

            myLoadingUI.draw();
        }
    }

    public void process()
    {
        if (myStageManager.getStatus() == StageManager.GAME_STATUS_IS_END_DONE)
        {
            myGameClearUI.process();
        }
        else if (myStageManager.getStatus() == StageManager.GAME_STATUS_INIT)
        {
            myLoadingUI.process();
        }
        else
        {
            // During IS_END the slash and item-camera UIs stop updating, but the game UI still
            // runs, as it does in PAUSE.
            if (myStageManager.getStatus() != StageManager.GAME_STATUS_IS_END)
            {
                mySlashUI.process();
                myItemCameraUI.process();
            }

            myGameUI.process();
        }
    }

    public void setEnableMainMenu(bool flag)
    {
        myGameUI.setEnableMainMenu(flag);
    }
}
