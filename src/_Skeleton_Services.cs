// TEMPORARY signature skeleton (issue 5); replaced by the real classes, then deleted.
using System;
using System.Collections.Generic;
using UnityEngine;
public class IAPAgent : MonoBehaviour {
  public static IAPAgent Instance;
  public static void CreateInstanceIfNeeded() {}
  public void setUserId(string id) {}
  public void clearUserId() {}
  public void init(Action<IAPCode, string> onInit) {}
  public void requestIAPProduct(string[] ids, Action<IAPCode, string, List<IAPProduct>, List<string>> cb) {}
  public void purchaseComsumableItem(string productId, Action<IAPCode, string, string, string, string[]> cb) {}
  public void purchaseNonConsumableItem(string productId, Action<IAPCode, string, string, string, string[]> cb) {}
  public void restorePurchases(Action<IAPCode, string, List<string>> cb) {}
  public void consumeConsumableItems(string productId, Action<IAPCode, string, string, string, string[]> cb) {}
}
public class IAPManager : MonoBehaviour {
  public static IAPManager instance;
  public static int[] playerGoldGain;
  public bool haveConsumableToConsume;
  public void OnPurchaseCallback(IAPCode result, string error, string productId, string transactionId, string[] validateData) {}
  public bool StillHaveConsumables() { return false; }
  public void ConsumeConsumables() {}
}
public class AnalyticsManager : MonoBehaviour {
  public static AnalyticsManager instance;
  public void ReportBirdShown() {}
  public void ReportBirdClicked() {}
  public void FirstCharPurchase(int playCount) {}
  public void FirstFragmentCharPurchase(int playCount) {}
  public void ReportTreasureCollected(int chestCount) {}
  public void EndGameReport(int gold, int levelReached, int hintsUsed, CharacterID character) {}
  public void ReportProgressLevel(int level) {}
  public void ReportReviveAt(int level) {}
  public void ReportPlayerQuit() {}
}
public class SSAgent : MonoBehaviour {
  public static SSAgent Instance;
  public static void createInstanceIfNeeded() {}
  public void showInterstitials(string placementId) {}
  public void showCrossPromotion() {}
  public bool showVideoAds(string placementId, Action<bool> onFinished) { return false; }
}
public class GameServicesManager : MonoBehaviour {
  public static GameServicesManager instance;
  public iCloudDataChanged changedData;
  public void OnUserChangeAccount() {}
  public void OnCloudDataChange() {}
  public void OnInitialSync() {}
}
public class GServiceAndroid : GServiceBase { }
public class ISec {
  public ISec(string key) {}
  public bool TryDecrypt(byte[] data, out string text) { text = null; return false; }
  public byte[] Encrypt(string text) { return null; }
}
public static class EvmevanUtils {
  public static string make64(string s) { return s; }
  public static string get64(string s64) { return s64; }
  public static bool ReadFromFile(string key, out byte[] data) { data = null; return false; }
  public static void SaveToFile(string key, byte[] data) {}
  public static void QuitApplication() {}
}
public class FacebookManager : MonoBehaviour {
  public static FacebookManager instance;
  public void ShareCharToFacebook(CharacterData character) {}
  public void ShareScoreToFacebook(int score, int level) {}
}
public class PluginAgent : MonoBehaviour {
  public static PluginAgent Instance;
  public void callDialogBox(string title, string message, string okLabel, string cancelLabel, Action<bool> onResult, bool b) {}
}
