using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panels both the MainMenu and the Game scene hold, and the prefabs they make copies of.
/// Each panel starts hidden; its UIManager opens it.
/// </summary>
public static partial class Scenes
{
    /// <summary>Stars a character can show: one per power level.</summary>
    const int StarCount = 5;

    static GameObject charPanelPrefab, achievementPanelPrefab, coinUIPrefab;

    /// <summary>
    /// A panel of the given type under the canvas, hidden, and listed with its manager. Each panel
    /// has the raycaster of its own canvas, which DisableInput turns off.
    /// </summary>
    static T Panel<T>(Transform canvas, UIPanelType type) where T : UIPanel
    {
        T panel = Wiring.Add<T>(Wiring.UI(typeof(T).Name, canvas, typeof(GraphicRaycaster)));
        panel.panelType = type;
        panel.gameObject.SetActive(false);
        canvas.GetComponent<UIManager>().uiPanels.Add(panel);
        return panel;
    }

    /// <summary>A panel reached through a reference instead of a type, hidden, with its raycaster.</summary>
    static T SubPanel<T>(Transform parent) where T : UIPanel
    {
        T panel = Wiring.Add<T>(Wiring.UI(typeof(T).Name, parent, typeof(GraphicRaycaster)));
        panel.gameObject.SetActive(false);
        return panel;
    }

    /// <summary>Puts labels and buttons under the object their panel's code shows and hides them with.</summary>
    static void Under(Transform parent, params Component[] parts)
    {
        foreach (Component part in parts)
        {
            part.transform.SetParent(parent, false);
        }
    }

    static void SharedPanels(Transform canvas)
    {
        UIManager manager = canvas.GetComponent<UIManager>();

        CharacterUIPanel character = Panel<CharacterUIPanel>(canvas, UIPanelType.CHARACTER);
        character.mainCharPanel = Wiring.UI<CharMainPanel>("mainCharPanel", character.transform);
        // The roster's content is laid out and sized by the panel as one object.
        character.contentRect = character.charContent;
        character.layoutGroup = character.charContent.gameObject.AddComponent<GridLayoutGroup>();
        Wiring.Count(character.mainCharPanel, "starImageList", StarCount);
        Under(character.purchaseImage.transform, character.purchaseButton);

        GachaUIPanel gacha = Panel<GachaUIPanel>(canvas, UIPanelType.GACHA);
        Wiring.Count(gacha, "starImages", StarCount);
        Wiring.Count(gacha, "gachaSprites", 3);
        Under(gacha.charUnlockedPanel.transform, gacha.charName, gacha.abilityDescription, gacha.starText);
        Under(gacha.goldenGachaRect, gacha.goldenGachaButton);
        // The panel hides its back button through backButtonRect and shows it through backButton.
        gacha.backButtonRect = (RectTransform)gacha.backButton.transform;

        FragmentUnlockUIPanel fragment = Panel<FragmentUnlockUIPanel>(canvas, UIPanelType.FRAGMENT_UNLOCK);
        fragment.goldenIdolRect.gameObject.AddComponent<Image>();
        Under(fragment.charUnlockedPanel.transform, fragment.charName, fragment.abilityDescription, fragment.starText);
        Wiring.Count(fragment, "starImages", StarCount);
        Wiring.Count(fragment, "fragmentObjects", 5);
        foreach (RectTransform piece in fragment.fragmentObjects)
        {
            piece.gameObject.AddComponent<Image>();
            piece.gameObject.AddComponent<TrailRenderer>();
        }

        Panel<WatchAdPanel>(canvas, UIPanelType.WATCH_AD);
        PromptUIPanel prompt = Panel<PromptUIPanel>(canvas, UIPanelType.NO_INTERNET_PROMPT);
        Under(prompt.backButtonRect, prompt.backButton);
        Wiring.Count(Panel<StoreUIPanel>(canvas, UIPanelType.STORE), "packButtons", 5);
        StoreUIPanel small = Panel<StoreUIPanel>(canvas, UIPanelType.SMALL_STORE);
        small.name = "SmallStoreUIPanel";
        Wiring.Count(small, "packButtons", 5);

        PurchaseGoldUI purchase = SubPanel<PurchaseGoldUI>(canvas);
        Wiring.Count(purchase, "mGoldSprites", 5);
        purchase.goldPrefabs = CoinUIPrefab();
        manager.purchaseGoldUI = purchase;
    }

    /// <summary>The ad bird that flies over a panel and pays gold for an ad; hidden until it is sent off.</summary>
    static AdBirdScript AdBird(Transform parent)
    {
        GameObject bird = Wiring.UI("AdBird", parent, typeof(Image), typeof(SCButton));
        bird.SetActive(false);
        AdBirdScript script = bird.AddComponent<AdBirdScript>();
        script.myBirdRect = (RectTransform)bird.transform;
        script.adBirdParticle = Wiring.UI<AdBirdParticle>("adBirdParticle", bird.transform);
        script.adBirdParticle.goldPrefabs = CoinUIPrefab();
        Wiring.Count(script, "mSpriteList", 4);
        return Wiring.Fill(script);
    }

    /// <summary>A coin image that flies across the screen.</summary>
    static GameObject CoinUIPrefab()
    {
        if (coinUIPrefab == null)
        {
            coinUIPrefab = Wiring.Prefab("CoinUI", true);
            coinUIPrefab.AddComponent<Image>();
        }
        return coinUIPrefab;
    }

    /// <summary>A roster tile: the button the character panel holds for each character.</summary>
    static GameObject CharPanelPrefab()
    {
        if (charPanelPrefab == null)
        {
            charPanelPrefab = Wiring.Prefab("CharPanel", true);
            charPanelPrefab.AddComponent<Image>();
            charPanelPrefab.AddComponent<SCButton>();
            CharAvatarScript avatar = charPanelPrefab.AddComponent<CharAvatarScript>();
            avatar.fragmentInfoHolder = Wiring.UI<FragmentCharInfoPanel>("fragmentInfoHolder", charPanelPrefab.transform);
            Wiring.Fill(avatar);
        }
        return charPanelPrefab;
    }

    /// <summary>An achievement row: its texts, stars and collect button.</summary>
    static GameObject AchievementPanelPrefab()
    {
        if (achievementPanelPrefab == null)
        {
            achievementPanelPrefab = Wiring.Prefab("AchievementPanel", true);
            AchievementPanelScript row = achievementPanelPrefab.AddComponent<AchievementPanelScript>();
            row.starLevel = Wiring.UI<AchievementLevelScript>("starLevel", achievementPanelPrefab.transform);
            Wiring.Count(row.starLevel, "starImages", StarCount);
            Wiring.Set(row, "goldSpriteRichText", "<sprite=0>");
            Wiring.Fill(row);
        }
        return achievementPanelPrefab;
    }
}
