/*
 * Gold coin pickup that bobs with its shadow while idle. When picked up it flies to the in-game
 * gold counter, adds one gold and goes back to the ObjectPool instead of being destroyed.
 */
using UnityEngine;
using DG.Tweening;
using MovementEffects;

public class CoinScript : CollectableBase {
    //Assetions
    protected ReturnCallback callbackFunction;

    public delegate void ReturnCallback();

    public SpriteRenderer coinSpriteRend;
    public SpriteRenderer shadowSpriteRend;

    public Transform coinTransform;
    public Transform shadowTransform;

    Sequence mySeq;

    private void Start() {
        // One cycle takes 1 s. The coin rises to local y 0.25 while the shadow halves and fades to
        // 0.4 alpha, then drops to 0.1 as the shadow returns to full size and opacity.
        mySeq = DOTween.Sequence();

        mySeq.SetLoops(int.MaxValue);
        mySeq.SetEase(Ease.OutSine);
        mySeq.Append(coinTransform.DOLocalMoveY(0.25f, 0.5f));
        mySeq.Join(shadowTransform.DOScale(Vector3.one * 0.5f, 0.5F));
        mySeq.Join(shadowSpriteRend.DOFade(0.4f, 0.5f));
        mySeq.Append(coinTransform.DOLocalMoveY(0.1f, 0.5f));
        mySeq.Join(shadowTransform.DOScale(Vector3.one * 1f, 0.5F));
        mySeq.Join(shadowSpriteRend.DOFade(1f, 0.5f));
    }

    public override void NormalPickUp()
    {
        Vector3 newPos = transform.position;
        // Requires UIManager.instance to be an InGameUIManager. The coin's z starts 5 below the
        // counter's, and the tween then carries it to the counter's full position.
        newPos.z = ((InGameUIManager)UIManager.instance).goldUIImage.transform.position.z;
        newPos.z -= 5f;
        transform.position = newPos;

        transform.DOMove(((InGameUIManager)UIManager.instance).goldUIImage.transform.position, 0.5f).OnComplete(IncreaseAndDestroy).SetEase(Ease.InBack);
    }

    public override void OnPickUpEnd()
    {
    }

    public void IncreaseAndDestroy()
    {
        mySeq.Pause();
        LevelManager.instance.goldCoinsEarned++;

        ObjectPool.instance.PoolObject(gameObject);
    }

    public override void DestroyObject()
    {
        ObjectPool.instance.PoolObject(gameObject);
    }

    /// <summary>
    /// Restarts the idle loop, which IncreaseAndDestroy pauses before pooling.
    /// </summary>
    public void RestartAnimation()
    {
        mySeq.Restart();
        mySeq.PlayForward();
    }
}
