using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdAdjust : MonoBehaviour
{
    public Canvas myCanvas;

    // Use this for initialization
    void Start()
    {
        //if the drag threshold is not weighted it will always execute onDragBegin even if there's just a small positional offset from the initial click
        GetComponent<EventSystem>().pixelDragThreshold = (int)(100 * myCanvas.scaleFactor);
    }
}
