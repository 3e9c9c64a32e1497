using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Gold packs through IAPManager and the store stand-in, and the boot's cloud compare.</summary>
public class ServicesTests : IDisposable
{
    const string Gold3 = "com.evmevan.caveboygo.gold3";
    readonly string saveDir = Path.Combine(Path.GetTempPath(), "servicestest-" + Guid.NewGuid().ToString("N"));

    public ServicesTests()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        PlayerPrefs.Reload();
        SaveDataManager.DestroyInstance();
        Engine.Reset();
        PlayerData.instance = new GameObject("PlayerData").AddComponent<PlayerData>();
        PlayerData.instance.playerGold = 100;
    }

    public void Dispose()
    {
        Engine.Reset();
        SaveDataManager.DestroyInstance();
        PlayerPrefs.Reload();
        if (Directory.Exists(saveDir))
        {
            Directory.Delete(saveDir, true);
        }
    }

    static T UI<T>(string name) where T : Component
    {
        return new GameObject(name, typeof(RectTransform)).AddComponent<T>();
    }

    /// <summary>The menu's UIManager with its gold animation panel, and the sound it plays.</summary>
    static UIManager Menu()
    {
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.audioDataList = ScriptableObject.CreateInstance<AudioDataList>();
        sound.audioDataList.sfxList = new List<AudioObject>();
        sound.bgmSource = sound.gameObject.AddComponent<AudioSource>();
        sound.sfxSource = sound.gameObject.AddComponent<AudioSource>();
        sound.sfxLoopSource = sound.gameObject.AddComponent<AudioSource>();

        PurchaseGoldUI gold = UI<PurchaseGoldUI>("PurchaseGoldUI");
        gold.mGRaycaster = gold.gameObject.AddComponent<GraphicRaycaster>();
        for (int i = 0; i < 5; i++)
        {
            gold.mGoldSprites.Add(new Sprite());
        }
        gold.goldImage = UI<Image>("goldImage");
        gold.spinRayImage = UI<Image>("spinRayImage");
        gold.goldText = UI<TextMeshProUGUI>("goldText");
        gold.goldPrefabs = new GameObject("goldPrefab", typeof(RectTransform));
        gold.goldUIPanel = UI<Image>("goldUIPanel").rectTransform;
        gold.goldUIText = UI<TextMeshProUGUI>("goldUIText");
        gold.goldUIRect = UI<Image>("goldUIRect").rectTransform;
        gold.mParticle = new GameObject("particle").AddComponent<ParticleSystem>();

        UIManager.instance = new GameObject("UIManager").AddComponent<UIManager>();
        UIManager.instance.purchaseGoldUI = gold;
        new GameObject("IAPManager").AddComponent<IAPManager>();
        Engine.Frame();
        return UIManager.instance;
    }

    [Fact]
    public void ARefusedPurchaseAddsNoGold()
    {
        UIManager ui = Menu();

        IAPAgent.Instance.purchaseComsumableItem(Gold3, IAPManager.instance.OnPurchaseCallback);
        Engine.RunSeconds(5f);

        Assert.Equal(100, (int)PlayerData.instance.playerGold);
        Assert.False(ui.isShowingPurchase);
    }

    [Fact]
    public void APaidPurchaseAddsThePacksGoldAndCountsItIn()
    {
        UIManager ui = Menu();

        Services.Store.ApproveNextPurchase();
        IAPAgent.Instance.purchaseComsumableItem(Gold3, IAPManager.instance.OnPurchaseCallback);

        int expected = 100 + IAPManager.playerGoldGain[3];
        Assert.Equal(expected, (int)PlayerData.instance.playerGold);
        Assert.True(ui.isShowingPurchase);
        // The pack's gold is saved with it.
        Assert.Contains("VERSION", SaveDataManager.Instance.GetSaveData());

        // The animation counts the ten coins into the gold counter and then lets go of the screen.
        Engine.RunSeconds(5f);
        Assert.Equal(expected.ToString(), ui.purchaseGoldUI.goldUIText.text);
        Assert.False(ui.isShowingPurchase);
    }

    [Fact]
    public void CloudSaveWinsWithMoreCharacters_ThenWithMoreGold()
    {
        MainManager main = new GameObject("MainManager").AddComponent<MainManager>();
        CharacterDataHandler.instance = new GameObject("CharacterDataHandler").AddComponent<CharacterDataHandler>();
        CharacterDataHandler.instance.mCharactersUnlocked = 3;
        PlayerData.instance.playerGold = 500;
        // What GameAgent.loadCloudData calls back with after a same-account login (MainManager.ConnectCallback).
        MethodInfo loadCloudCallback = typeof(MainManager).GetMethod("loadCloudCallback", BindingFlags.Instance | BindingFlags.NonPublic);

        Func<int, int, bool> cloudTaken = (characters, gold) =>
        {
            SaveDataManager.Instance.ClearSaveData();
            string cloud = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "Character_SaveData", JsonConvert.SerializeObject(new CharacterSaveData { mCharUnlocked = characters }) },
                { "Player_SaveData", JsonConvert.SerializeObject(new PlayerSaveData { mGold = gold }) }
            });
            loadCloudCallback.Invoke(main, new object[] { GSCode.SUCCESS, cloud });
            return SaveDataManager.Instance.GetSaveData() == cloud;
        };

        Assert.True(cloudTaken(4, 0));
        Assert.False(cloudTaken(2, 9999));
        Assert.True(cloudTaken(3, 501));
        Assert.False(cloudTaken(3, 500));
    }
}
