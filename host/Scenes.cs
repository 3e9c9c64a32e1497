using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The game's scenes, in build order (MainMenu 0, Game 1), as code that makes what the scene
/// files would hold. The small ones are here; MainMenu and Game have files of their own.
/// </summary>
public static partial class Scenes
{
    public const string MainMenu = "MainMenu";
    public const string Game = "Game";
    public const string IAPDemo = "IAPDemo";

    /// <summary>Longest wait for a loading screen to clear.</summary>
    const float LoadTimeout = 20f;

    public static void Register()
    {
        Engine.RegisterScene(MainMenu, 0, BuildMainMenu);
        Engine.RegisterScene(Game, 1, BuildGame);
        Engine.RegisterScene("EmptyUnloader", 2, () => Single<ResourceManager>("ResourceManager"));
        Engine.RegisterScene("CloudSync", 3, () => Single<CloudChecker>("CloudChecker"));
        Engine.RegisterScene("Quit", 4, () => Single<QuitScript>("QuitScript"));
        Engine.RegisterScene(IAPDemo, 5, BuildIAPDemo);
    }

    /// <summary>Runs frames until the loading overlay has gone and no scene change is pending.</summary>
    public static void RunUntilLoaded()
    {
        float waited = 0f;
        do
        {
            Engine.RunSeconds(0.5f);
            waited += 0.5f;
        }
        while (waited < LoadTimeout && !Engine.QuitRequested && LoadingManager.instance != null
               && LoadingManager.instance.gameObject.activeSelf);
    }

    /// <summary>A scene holding a camera and one script with no fields.</summary>
    static void Single<T>(string name) where T : Component
    {
        Wiring.Obj("Main Camera", null, typeof(Camera));
        Wiring.Obj(name, null, typeof(T));
    }

    /// <summary>A UI canvas with its raycaster.</summary>
    static Transform Canvas(string name)
    {
        GameObject canvas = Wiring.UI(name, null, typeof(Canvas), typeof(GraphicRaycaster));
        return canvas.transform;
    }

    /// <summary>
    /// The plug-in's demo screen (IAPDemoScript), in none of the five scenes: its inspector-bound
    /// buttons call the script's handlers.
    /// </summary>
    static void BuildIAPDemo()
    {
        Transform canvas = Canvas("IAPDemo");
        IAPDemoScript demo = Wiring.Add<IAPDemoScript>(canvas.gameObject);
        Wiring.UI<Button>("OnSetId", canvas).onClick.AddListener(demo.OnSetId);
        Wiring.UI<Button>("OnEmptyId", canvas).onClick.AddListener(demo.OnEmptyId);
        Wiring.UI<Button>("OnInitClicked", canvas).onClick.AddListener(demo.OnInitClicked);
        Wiring.UI<Button>("OnQueryInventoryClicked", canvas).onClick.AddListener(demo.OnQueryInventoryClicked);
        Wiring.UI<Button>("OnBuyItemClicked", canvas).onClick.AddListener(demo.OnBuyItemClicked);
        Wiring.UI<Button>("OnRestoreClicked", canvas).onClick.AddListener(demo.OnRestoreClicked);
        Wiring.UI<Button>("OnQuitClicked", canvas).onClick.AddListener(demo.OnQuitClicked);
    }
}
