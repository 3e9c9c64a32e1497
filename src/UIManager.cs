using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the scene UI managers: finds the scene's panels by type, opens them, remembers the
/// active one for the back key, and holds the flags the panels share.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    /// <summary>The scene's panels, each found by its panelType.</summary>
    public List<UIPanel> uiPanels = new List<UIPanel>();
    public PurchaseGoldUI purchaseGoldUI;

    public bool havePrompt, isTransitioning, isShowingPurchase, isBuyFromSmallStore;
    public bool canReturn = true;
    public Sequence curSeq;

    protected UIPanel _curActivePanel;
    UIPanel _prevActivePanel;

    public UIPanel curActivePanel
    {
        get { return _curActivePanel; }
        set { _curActivePanel = value; }
    }

    void Awake()
    {
        instance = this;
    }

    protected virtual void Start()
    {
    }

    public UIPanel GetUIPanel(UIPanelType type)
    {
        return uiPanels.Find(panel => panel.panelType == type);
    }

    /// <summary>
    /// Opens the panel over the current one, which stays open, and makes it the active panel.
    /// </summary>
    public void OpenPanel(UIPanelType type)
    {
        UIPanel panel = GetUIPanel(type);
        if (panel != _curActivePanel)
        {
            _prevActivePanel = _curActivePanel;
        }
        _curActivePanel = panel;
        panel.OpenPanel();
    }

    /// <summary>
    /// Closes the panel; with returnToPrevious, the panel that was active before it opened
    /// becomes active again.
    /// </summary>
    public void ClosePanel(UIPanelType type, bool returnToPrevious)
    {
        UIPanel panel = GetUIPanel(type);
        panel.ClosePanel();
        if (returnToPrevious && _curActivePanel == panel && _prevActivePanel != null)
        {
            _curActivePanel = _prevActivePanel;
        }
    }

    /// <summary>
    /// The back key on an open prompt: the same as the prompt's own back button.
    /// </summary>
    public void ClosePromptPanel()
    {
        ((PromptUIPanel)GetUIPanel(UIPanelType.NO_INTERNET_PROMPT)).OnClickBack();
    }
}
