/*
 * Shows a modal message panel with an optional back button, and has three ways to open it: a plain
 * prompt, a purchase "processing" prompt and a cloud-sync prompt. Each way enables the raycaster,
 * runs the UIPanel base open, sets UIManager.havePrompt and starts a DOTween sequence that
 * activates the panel and slides it in. The processing and sync variants attach follow-up work to
 * the end of their slide-in. Closing disables the raycaster and slides everything off-screen, and
 * the panel is deactivated when that tween ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PromptUIPanel : UIPanel
{
    public SCButton backButton;

    public Image raycastBlocker;

    //Panel
    public RectTransform mainPanelRect;
    public RectTransform backButtonRect;

    public TextMeshProUGUI promptText;

    public GraphicRaycaster mGRaycaster;

    private void Start() 
    {
        // SCButton keeps a single callback, so a later AddListenerForOnPointerDown on this button
        // would replace this one.
        backButton.AddListenerForOnPointerDown(()=>
        {
            OnClickBack();
        });    
    }

    public override void OpenPanel()
    {
        // The raycaster goes on before the base open so the panel can take input as soon as it
        // starts sliding in.
        mGRaycaster.enabled = true;
        base.OpenPanel();

        UIManager.instance.havePrompt = true;
        PlayOpenAnimation();
    }

    public override void ClosePanel(System.Action callback)
    {
        mGRaycaster.enabled = false;
        base.ClosePanel(callback);

        PlayCloseAnimation();
    }

    /// <summary>
    /// The text is set before opening so the message is already in place while the panel slides in;
    /// closable only toggles the back button and does not change how the panel opens.
    /// </summary>
    public void SetUpAndOpen(string msg, bool closable)
    {
        promptText.text = msg;
        OpenPanel();

        if(closable)
        {
            backButtonRect.gameObject.SetActive(true);
        }
        else
        {
            backButtonRect.gameObject.SetActive(false);
        }
    }

    //Other button callbacks
    public void OnClickBack(bool withSound = true)
    {
        if(withSound)
        {
            SoundManager.instance.PlaySFX(AudioID.CLICK_02);
        }

        mGRaycaster.enabled = false;
        // havePrompt is cleared here and not in ClosePanel, so closing through ClosePanel alone
        // leaves it set.
        UIManager.instance.havePrompt = false;

        PlayCloseAnimation();

        ClosePanel(null);
    }

    /// <summary>
    /// Calls base.OpenPanel directly instead of this class's OpenPanel, so the purchase-starting
    /// animation runs in place of the plain one.
    /// </summary>
    public void OpenProcessingPanel(string msg, bool closable, int packIndex)
    {       
        promptText.text = msg;

        mGRaycaster.enabled = true;
        base.OpenPanel();

        UIManager.instance.havePrompt = true;
        PlayProcessingOpenAnimation(packIndex);


        if(closable)
        {
            backButtonRect.gameObject.SetActive(true);
        }
        else
        {
            backButtonRect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The back button is always hidden here, so the player cannot dismiss this prompt; the cloud
    /// sync load starts once the slide-in finishes.
    /// </summary>
    public void OpenSyncPanel(string msg)
    {
        promptText.text = msg;

        mGRaycaster.enabled = true;
        base.OpenPanel();

        UIManager.instance.havePrompt = true;
        backButtonRect.gameObject.SetActive(false);
        PlaySyncOpenAnimation();
    }

    //ANIMATION
    private void PlayOpenAnimation()
    {
        // The ease applies to the whole sequence timeline. At time 0 the callback activates the
        // panel. Over the next 1 s the main panel and back button slide to y 0 and y 208, while
        // the blocker fades to 0.8 alpha in the first 0.5 s. isTransitioning is cleared at 1 s.
        Sequence seq = DOTween.Sequence();
        seq.SetEase(Ease.InOutCubic);
        seq.AppendCallback(() => {
            EnablePanel();
        });
        seq.Append(mainPanelRect.DOAnchorPosY(0, 1f));
        seq.Join(backButton.GetComponent<RectTransform>().DOAnchorPosY(208, 1f));
        seq.Join(raycastBlocker.DOFade(0.8f, 0.5f));
        seq.AppendCallback(() => {
            UIManager.instance.isTransitioning = false;
        });        
    }

    
    private void PlaySyncOpenAnimation()
    {
        Sequence seq = DOTween.Sequence();
        seq.SetEase(Ease.InOutCubic);
        seq.AppendCallback(() => {
            EnablePanel();
        });
        seq.Append(mainPanelRect.DOAnchorPosY(0, 1f));
        seq.Join(backButton.GetComponent<RectTransform>().DOAnchorPosY(208, 1f));
        seq.Join(raycastBlocker.DOFade(0.8f, 0.5f));
        // The sync load starts only after the 1 s slide-in has completed.
        seq.AppendCallback(() => {
            LoadingManager.instance.LoadToCloudSync();
        });     
    }

    private void PlayProcessingOpenAnimation(int packIndex)
    {
        Sequence seq = DOTween.Sequence();
        seq.SetEase(Ease.InOutCubic);
        seq.AppendCallback(() => {
            EnablePanel();
        });
        seq.Append(mainPanelRect.DOAnchorPosY(0, 1f));
        seq.Join(backButton.GetComponent<RectTransform>().DOAnchorPosY(208, 1f));
        seq.Join(raycastBlocker.DOFade(0.8f, 0.5f));
        // packIndex selects one of five gold products, and values outside 1 to 5 start no
        // purchase; the purchase result goes to IAPManager.OnPurchaseCallback.
        seq.AppendCallback(() => {
            UIManager.instance.isTransitioning = false;
            if(packIndex == 1)
            {
                IAPAgent.Instance.purchaseComsumableItem("com.evmevan.caveboygo.gold1", IAPManager.instance.OnPurchaseCallback);
            }
            else if(packIndex == 2)
            {
                IAPAgent.Instance.purchaseComsumableItem("com.evmevan.caveboygo.gold2", IAPManager.instance.OnPurchaseCallback);
            }
            else if(packIndex == 3)
            {
                IAPAgent.Instance.purchaseComsumableItem("com.evmevan.caveboygo.gold3", IAPManager.instance.OnPurchaseCallback);
            }
            else if(packIndex == 4)
            {
                IAPAgent.Instance.purchaseComsumableItem("com.evmevan.caveboygo.gold4", IAPManager.instance.OnPurchaseCallback);
            }
            else if(packIndex == 5)
            {
                IAPAgent.Instance.purchaseComsumableItem("com.evmevan.caveboygo.gold5", IAPManager.instance.OnPurchaseCallback);
            }
        });        
    }

    private void PlayCloseAnimation()
    {
        // The back button hops 100 units in place over 0.3 s while the main panel slides to y
        // -1920 over 1 s and the blocker fades out in 0.5 s. From 0.2 s to 1 s the back button
        // drops to y -1711, and after that the panel is deactivated.
        Sequence seq = DOTween.Sequence();
        seq.SetEase(Ease.InOutCubic);
        seq.Append(backButton.GetComponent<RectTransform>().DOJumpAnchorPos(backButton.GetComponent<RectTransform>().anchoredPosition, 100.0f, 1, 0.3f));
        seq.Join(mainPanelRect.DOAnchorPosY(-1920, 1f));
        seq.Join(raycastBlocker.DOFade(0, 0.5f));
        seq.Join(backButton.GetComponent<RectTransform>().DOAnchorPosY(-1711, 0.8f).SetDelay(0.2f));
        seq.AppendCallback(() => {
            DisablePanel();
            UIManager.instance.isTransitioning = false;
        });
    }
}
