// TEMPORARY signature skeleton (issue 3); replaced by the real classes, then deleted.
using System;
using UnityEngine;
using DG.Tweening;
public class UIPanel : MonoBehaviour {
  public UIPanelType panelType;
  protected Sequence mSeq;
  protected const float ANIMATION_DURATION = 0.5f;
  public virtual void OpenPanel() {}
  public virtual void ClosePanel(Action callback = null) {}
  protected void EnablePanel() {}
  protected void DisablePanel() {}
  protected void EnableInput() {}
  protected void DisableInput() {}
}
public class UIManager : MonoBehaviour {
  public static UIManager instance;
  protected UIPanel _curActivePanel;
  public UIPanel curActivePanel { get { return _curActivePanel; } set { _curActivePanel = value; } }
  public bool havePrompt, isTransitioning, isShowingPurchase, isBuyFromSmallStore;
  public bool canReturn = true;
  public PurchaseGoldUI purchaseGoldUI;
  public Sequence curSeq;
  protected virtual void Start() {}
  public UIPanel GetUIPanel(UIPanelType type) { return null; }
  public void OpenPanel(UIPanelType type) {}
  public void ClosePanel(UIPanelType type, bool b) {}
  public void ClosePromptPanel() {}
}
public class SettingUIPanel : UIPanel {
  public RectTransform mainPanelTransform;
  public GameObject followExtraImage;
  public void CloseExtraPanel() {}
}
public enum LanguageItemKeys { PLAY }
