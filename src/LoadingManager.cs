/*
 * Runs scene transitions behind a full-screen panel, as one instance that survives scene loads.
 * LoadScene remembers the target and fades the panel in, then loads an empty scene and starts a
 * dots animation and a character-frame animation. ResourceManager later calls LoadActualScene,
 * which loads the Game or MainMenu scene from the stored target. DoneLoading stops the animations,
 * fades the character and then the panel out, runs an optional callback and deactivates the object
 * until the next transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using P31RestKit;
using UnityEngine.UI;
using DG.Tweening;
using MovementEffects;

public class LoadingManager : MonoBehaviour {

    /// <summary>
    /// Set by the first instance's Awake; every other class reaches the manager through it.
    /// </summary>
    public static LoadingManager instance;

    const string gameScene = "Game";
    const string mainMenuScene = "MainMenu";
    const string emptyScene = "EmptyUnloader";
    const string cloudSyncScene = "CloudSync";
    const string quitScene = "Quit";

	public Image transitionPanel;
    public TextMeshProUGUI loadingText;

    public delegate void ReturnCallback();
    protected ReturnCallback callbackFunction;

    const string loadingRoutine = "loadRoutine";
    const string charDanceRoutine = "danceRoutine";

    Timing myOwnTimer;

    public Image loadingCharImage;
    List<Sprite> charImageList = new List<Sprite>();

    SceneType _sceneToLoad;

    public bool needToSave = true;

    void Awake()
    {
        // A second copy, such as one in a reloaded scene, destroys itself so only the first
        // manager persists.
        if(instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        GameObject.DontDestroyOnLoad(gameObject);

        // The panel lets input through until a transition begins.
        transitionPanel.raycastTarget = false;

        // A private Timing instance lets DoneLoading kill just this manager's two routines with
        // KillAllCoroutinesOnInstance.
        myOwnTimer = gameObject.AddComponent<Timing>();
    }
	
    public void LoadScene(SceneType type, bool saveGame)
    {
        // CallStoredCallback deactivates the object after each transition, so it must be switched
        // back on here.
        gameObject.SetActive(true);
        // Blocking raycasts stops taps on the scene underneath while the screen fades.
        transitionPanel.raycastTarget = true;

        transitionPanel.DOFade(1, 1f).OnComplete(LoadToEmptyScene);

        _sceneToLoad = type;

        charImageList.Clear();
        // The list must be non-empty: index 0 and the dance routine both read from it.
        charImageList.AddRange(CharacterManager.instance.GetRightViewSpriteList());
        loadingCharImage.sprite = charImageList[0];

        // ResourceManager reads this flag to decide whether to save to the cloud.
        needToSave = saveGame;
    }

    public void LoadToCloudSync()
    {
        gameObject.SetActive(true);
        transitionPanel.raycastTarget = true;

        transitionPanel.DOFade(1, 1f).OnComplete(() =>
            {
                SceneManager.LoadScene(cloudSyncScene);

                loadingText.text = "Syncing...";
            }
        );

        // No dance routine starts on this path, so the list is only emptied.
        charImageList.Clear();
    }

    public void GoToQuit()
    {
        gameObject.SetActive(true);
        transitionPanel.raycastTarget = true;

        transitionPanel.DOFade(1, 1f).OnComplete(LoadToQuitScene);
    }

    public void InstantLoadScene(SceneType type)
    {
        // Only MAIN_MENU is handled; any other type loads nothing.
        switch(type)
        {
            case SceneType.MAIN_MENU:
                SceneManager.LoadScene(mainMenuScene);
                break;
        }
    }

    void LoadToQuitScene()
    {
        loadingText.text = string.Empty;
        SceneManager.LoadScene(quitScene);
    }

    /// <summary>
    /// Runs once the panel is fully opaque, so the switch to the empty scene is hidden.
    /// </summary>
    void LoadToEmptyScene()
    {
        loadingCharImage.DOFade(1, 0.4f);

        loadingText.text = "Loading...";

        SceneManager.LoadScene(emptyScene);

        // The names match the routine tags, and both routines run until DoneLoading kills them.
        myOwnTimer.RunCoroutineOnInstance(_ShowLoadingText(), Segment.Update, loadingRoutine);
        myOwnTimer.RunCoroutineOnInstance(_DanceLoadingChar(), Segment.Update, charDanceRoutine);
    }

    /// <summary>
    /// Cycles the dots every half second: 0 to 0.5 one dot, to 1 two, to 1.5 three; past 1.5 the
    /// timer resets, however long the frame.
    /// </summary>
    IEnumerator<float> _ShowLoadingText()
    {
        float timer = 0;

        while(true)
        {
            yield return 0;

            timer += Time.deltaTime;

            if(timer < 0.5f)
            {
                loadingText.text = "Loading.";
            }
            else if(timer < 1f)
            {
                loadingText.text = "Loading..";
            }
            else if(timer < 1.5f)
            {
                loadingText.text = "Loading...";
            }
            else
            {
                timer = 0;
            }
        }
    }

    public void ShowLoadingLoading()
    {
        loadingText.text = "Loading...";

        myOwnTimer.RunCoroutineOnInstance(_ShowLoadingText(), Segment.Update, loadingRoutine);
    }

    public void DoneLoading(ReturnCallback callback = null)
    {
        // Stops both the dots and the dance routine, since both run on myOwnTimer.
        myOwnTimer.KillAllCoroutinesOnInstance();

        callbackFunction = callback;

        loadingText.text = string.Empty;

        // Character fades in 0.4 s, then the panel in 0.8 s, so the callback fires about 1.2 s
        // later.
        loadingCharImage.DOFade(0f, 0.4f).OnComplete(()=>
            {
                loadingText.text = string.Empty;
                transitionPanel.DOFade(0, 0.8f).OnComplete(CallStoredCallback);
            }
        );

        // Input is released at once, before the fades finish.
        transitionPanel.raycastTarget = false;
    }

    void CallStoredCallback()
    {
        if(callbackFunction != null)
        {
            callbackFunction();
        }

        // Clearing the callback means it runs once per DoneLoading.
        callbackFunction = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Steps through the sprites every 0.08 s and wraps: with 4 sprites it shows 0, 1, 2, 3, 0, and
    /// so on.
    /// </summary>
    IEnumerator<float> _DanceLoadingChar()
    {
        int counter = 0;

        while(true)
        {
            loadingCharImage.sprite = charImageList[counter];
            counter++;
            if(counter >= charImageList.Count)
            {
                counter = 0;
            }

            yield return myOwnTimer.WaitForSecondsOnInstance(0.08f);
        }
    }

    public void LoadActualScene()
    {
        // Any target other than GAME goes to the main menu.
        if(_sceneToLoad == SceneType.GAME)
        {
            SceneManager.LoadScene(gameScene, LoadSceneMode.Single);
        }
        else
        {
            SceneManager.LoadScene(mainMenuScene, LoadSceneMode.Single);
        }
    }

    public SceneType GetTargetScene()
    {
        return _sceneToLoad;
    }
}
