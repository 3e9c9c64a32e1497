/*
 * A Button that runs one stored action on pointer down instead of on click, and skips both the
 * base press handling and that action while not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SCButton : Button
{
    private System.Action _storedCallback;

    public override void OnPointerDown(PointerEventData eventData)
    {
        if(!IsInteractable())
        {
            return;
        }

        base.OnPointerDown(eventData);

        if(_storedCallback != null)
        {
            _storedCallback();
        }
    }

    /// <summary>
    /// Keeps a single callback, so each call replaces the previous one rather than adding to it.
    /// </summary>
    public void AddListenerForOnPointerDown(System.Action callback)
    {
        _storedCallback = callback;
    }
}
