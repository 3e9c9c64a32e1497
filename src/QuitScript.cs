using UnityEngine;

public class QuitScript : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        // Runs as soon as the quit scene starts, so reaching that scene quits.
        EvmevanUtils.QuitApplication();
    }
}
