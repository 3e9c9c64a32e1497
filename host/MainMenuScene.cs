/*
 * Builds the MainMenu scene in code. First come the persistent managers, made anew on every menu
 * load. Then come a camera, a canvas with MainUIManager, the main, achievement and setting panels,
 * and the panels shared with the Game scene. Achievement assets are found by listing the json
 * files on disk and are then loaded by name through Resources. Menu labels are text objects whose
 * content comes from a language key.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    /// <summary>The achievement assets, one file each under data/Achievements.</summary>
    static List<AchievementData> Achievements()
    {
        List<AchievementData> list = new List<AchievementData>();
        // Directory.GetFiles throws when the Achievements folder is missing; only the file name,
        // without its extension, is used to load each asset.
        foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Achievements"), "*.json"))
        {
            list.Add(Resources.Load<AchievementData>("Achievements/" + Path.GetFileNameWithoutExtension(file)));
        }
        // Sorted by mType, so the result does not depend on the order the files are listed in.
        list.Sort((a, b) => a.mType.CompareTo(b.mType));
        return list;
    }

    /// <summary>
    /// The objects the first scene holds that keep themselves across scenes. Every load of the
    /// menu makes them again, and the copies remove themselves in Awake, as in Unity.
    /// </summary>
    static void Persistent()
    {
        // SoundManager gets its audio list right after it is created.
        SoundManager sound = Wiring.Add<SoundManager>(Wiring.Obj("SoundManager", null));
        sound.audioDataList = Resources.Load<AudioDataList>("AudioDataList");

        Transform loadingCanvas = Canvas("LoadingManager");
        Wiring.Add<LoadingManager>(loadingCanvas.gameObject);

        Wiring.Obj("AdManager", null, typeof(AdManager));

        CharacterManager characters = Wiring.Obj("CharacterManager", null).AddComponent<CharacterManager>();
        characters.charData = Resources.Load<CharacterDataList>("CharacterDataList");
        // Every character roster tile is copied from the cached CharPanel prefab.
        characters.charPanelPrefab = CharPanelPrefab();
        characters.characterCost = 200;
        Wiring.Set(characters, "normalCharacters", 21);

        Wiring.Obj("PlayerData", null, typeof(PlayerData));
        Wiring.Obj("CharacterDataHandler", null, typeof(CharacterDataHandler));
        AchievementController achievements = Wiring.Obj("AchievementController", null).AddComponent<AchievementController>();
        achievements.mDataList = Achievements();
        Wiring.Obj("TutorialDataHolder", null, typeof(TutorialDataHolder));
        Wiring.Obj("AnalyticsManager", null, typeof(AnalyticsManager));
        Wiring.Obj("FacebookManager", null, typeof(FacebookManager));
        Wiring.Obj("IAPManager", null, typeof(IAPManager));
        Wiring.Obj("GameServicesManager", null, typeof(GameServicesManager));
    }

    /// <summary>A label whose text comes from the language files.</summary>
    static void Label(Component parent, LanguageItemKeys key)
    {
        // The label object is named after its lowercased key, so LanguageItemKeys.PLAY gives
        // "play".
        GameObject label = Wiring.UI(key.ToString().ToLower(), parent.transform, typeof(TextMeshProUGUI));
        label.AddComponent<LanguageItem>().mKey = key;
    }

    /// <summary>The title menu and the panels reached from it.</summary>
    static void BuildMainMenu()
    {
        // The persistent objects are made before the rest of the scene.
        Persistent();
        Wiring.Obj("Main Camera", null, typeof(Camera));

        Transform canvas = Canvas("Canvas");
        MainUIManager manager = canvas.gameObject.AddComponent<MainUIManager>();
        // This sets up the same EventSystem and drag-threshold helper as the Game scene.
        Wiring.Obj("EventSystem", null, typeof(EventSystem)).AddComponent<DragThresholdAdjust>().myCanvas = canvas.GetComponent<Canvas>();

        BackgroundAnimator background = Wiring.Add<BackgroundAnimator>(Wiring.Obj("Background", null));
        background.durationModifier = 1f;

        MainUIPanel main = Panel<MainUIPanel>(canvas, UIPanelType.MAIN);
        Label(main.playButton, LanguageItemKeys.PLAY);
        Label(main.storeButton, LanguageItemKeys.STORE);
        Label(main.characterButton, LanguageItemKeys.CHARACTERS);
        Label(main.achievementButton, LanguageItemKeys.ACHIEVEMENTS);
        Label(main.settingButton, LanguageItemKeys.SETTINGS);
        // The shared panels are added to the manager's list after MAIN and before ACHIEVEMENT and
        // SETTING.
        SharedPanels(canvas);

        AchievementUIPanel achievement = Panel<AchievementUIPanel>(canvas, UIPanelType.ACHIEVEMENT);
        // The cast needs contentTransform to be a RectTransform; it throws otherwise.
        achievement.contentRect = (RectTransform)achievement.contentTransform;
        achievement.vLayoutGroup = achievement.contentTransform.gameObject.AddComponent<VerticalLayoutGroup>();

        SettingUIPanel setting = Panel<SettingUIPanel>(canvas, UIPanelType.SETTING);
        // These settings parts move under mainPanelTransform, so they show and hide together with
        // it.
        Under(setting.mainPanelTransform, setting.backButton, setting.bgmButton, setting.sfxButton, setting.creditButton,
            setting.followButton, setting.languageButton, setting.bgmText, setting.sfxText);
        Label(setting.mainPanelTransform, LanguageItemKeys.SETTINGS);
        Label(setting.creditButton, LanguageItemKeys.CREDITS);
        Label(setting.followButton, LanguageItemKeys.FOLLOW);
        Label(setting.languageButton, LanguageItemKeys.LANGUAGE);
        // Credit, follow and language panels sit on the canvas, not inside the settings panel, and
        // are reached through these references.
        setting.creditPanel = SubPanel<CreditUIPanel>(canvas);
        setting.followPanel = SubPanel<FollowUIPanel>(canvas);
        LanguageUIPanel language = SubPanel<LanguageUIPanel>(canvas);
        // The image list follows button order: English, Malay, Italian, then deutch.
        language.buttonImages = new List<Image>
        {
            language.englishButton.GetComponent<Image>(), language.malayButton.GetComponent<Image>(),
            language.italianButton.GetComponent<Image>(), language.deutchButton.GetComponent<Image>()
        };
        setting.languagePanel = language;

        // The menu's ad bird flies over the whole canvas.
        Wiring.Obj("MainManager", null).AddComponent<MainManager>().adBird = AdBird(canvas);
        Wiring.Obj("AchievementManager", null).AddComponent<AchievementManager>().achievementPanelPrefab = AchievementPanelPrefab();
        Wiring.Obj("LanguageManager", null, typeof(LanguageManager));
    }
}
