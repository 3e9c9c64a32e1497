/*
 * Timer pickup. On pickup it hides its sprite and shadow and sends its particles toward the
 * in-game timer text, carrying the increment set through SetTimerWith.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MovementEffects;

public class ExtraTimerScript : CollectableBase {
    //Assetions
    protected ReturnCallback callbackFunction;
    public delegate void ReturnCallback();

    public TargetParticles mySpecialParticles;
    public GameObject myShadow;

    int _timerIncrement = 0;

    public Sprite fifteenExtraTimerSprite;
    public Sprite twentyExtraTimerSprite;

    public void SetTimerWith(int value)
    {
        _timerIncrement = value;
        // Only 15 selects the fifteen sprite; any other value, such as 20 or 30, shows the twenty
        // sprite.
        if (value == 15)
            GetComponent<SpriteRenderer>().sprite = fifteenExtraTimerSprite;
        else
            GetComponent<SpriteRenderer>().sprite = twentyExtraTimerSprite;
    }

    public override void NormalPickUp()
    {
        SoundManager.instance.PlaySFX(AudioID.PICK_UP_TIMER);

        myShadow.SetActive(false);
        GetComponent<SpriteRenderer>().enabled = false;
        mySpecialParticles.SetTargetAndMove(((InGameUIManager)UIManager.instance).timerText.transform, _timerIncrement);
    }

    public override void OnPickUpEnd()
    {
    }

    private void FadeOut()
    {
        GetComponent<SpriteRenderer>().DOFade(0.0f, 0.2f).OnComplete(DestroyObject);
    }

    /// <summary>
    /// Adds frame time until it reaches the length of the Animator's current state on layer 0, then
    /// invokes callbackFunction if one is set.
    /// </summary>
    IEnumerator<float> DestroyCoinAfterAnimation()
    {
        float time = 0;
        while(time < GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length)
        {
            yield return 0f;
            time += Time.deltaTime;
        }

        if (callbackFunction != null)
            callbackFunction();
    }
}
