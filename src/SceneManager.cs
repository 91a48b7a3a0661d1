/*
 * Keeps the latest SceneManager as a static instance and loads scenes by build index
 * asynchronously through a coroutine. While a load is running, Update adds each frame's time to
 * myTimer, which loadScene resets to zero.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour {
	AsyncOperation async;
	
	static private SceneManager _instance;

    public float myTimer;

    void Awake() {
        _instance = this;
    }

    public static SceneManager getInstance()
    {
        return _instance;
    }

    public void Init() {
        _instance = this;
    }

    public void loadScene(int level) {

        myTimer = 0;
        StartCoroutine(startLoad(level));
    }

    IEnumerator startLoad(int level)
    {
        async = Application.LoadLevelAsync(level);
        yield return async;
    }

    public float getLoadingProcess()
    {
        // -1 means no load has been started yet.
        if (async == null)
            return -1;
        return async.progress;
    }

    void Update() {
        if (getLoadingProcess() != -1)
        {
            if (!async.isDone)
            {
                myTimer += Time.deltaTime;
            }
        }
    }
}
