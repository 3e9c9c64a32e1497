using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every panel: opening marks a UI transition (each open sequence clears the flag at its
/// end), and the callback given to ClosePanel runs once the close has ended, when DisablePanel
/// hides the panel.
/// </summary>
public class UIPanel : MonoBehaviour
{
    public UIPanelType panelType;

    protected Sequence mSeq;
    protected const float ANIMATION_DURATION = 1f;

    Action _closeCallback;

    public virtual void OpenPanel()
    {
        UIManager.instance.isTransitioning = true;
    }

    public virtual void ClosePanel(Action callback = null)
    {
        _closeCallback = callback;
    }

    protected void EnablePanel()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Every close sequence ends here, so the stored close callback runs now, once.
    /// </summary>
    protected void DisablePanel()
    {
        gameObject.SetActive(false);
        Action callback = _closeCallback;
        _closeCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    protected void EnableInput()
    {
        SetInput(true);
    }

    protected void DisableInput()
    {
        SetInput(false);
    }

    void SetInput(bool on)
    {
        GraphicRaycaster raycaster = GetComponent<GraphicRaycaster>();
        if (raycaster != null)
        {
            raycaster.enabled = on;
        }
    }
}
