/*
 * Treasure chest pickup. On pickup it moves to a fixed depth, plays the chest sound and runs a MEC
 * coroutine that lifts and wobbles it. It then flies upward and is counted in LevelManager before
 * it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MovementEffects;

public class BigTressureScript : CollectableBase {

    //Assetions
    protected ReturnCallback callbackFunction;
    public delegate void ReturnCallback();

    public Sprite openTressure;
    public GameObject coinPrefab;
    public GameObject elixirPrefab;
    public GameObject tressureParticle;

    /// <summary>
    /// Decremented once per WaitForAllAndDestroy call; it is also the index hidden on that call,
    /// going from 4 down to 0.
    /// </summary>
    int _spawnCounter = 5;

    List<GameObject> spawnedObject = new List<GameObject>();
    List<bool> toggleSwitched = new List<bool>();

    public override void NormalPickUp()
    {
        Vector3 newPos = transform.position;
        newPos.z = -0.5f;
        transform.position = newPos;

        SoundManager.instance.PlaySFX(AudioID.CHEST_PICKUP);

        Timing.RunCoroutine(_TressureRoutine());
    }

    public override void OnPickUpEnd()
    {
    }

    IEnumerator<float> _TressureRoutine()
    {
        yield return 0;

        Sequence mSeq = DOTween.Sequence();
        mSeq.Append(transform.DOMove(transform.position + Vector3.up, 0.5f));
        mSeq.Join(transform.DOPunchRotation(Vector3.forward * 90f, 0.6f, 10, 1f));
        yield return Timing.WaitForSeconds(0.5f);
        // transform.position is read after the first 0.5 s lift, so this target is 10 units above
        // the raised spot.
        transform.DOMove(transform.position + (Vector3.up * 10f), 0.5f).OnComplete(CollectTreasure);
    }

    void CollectTreasure()
    {
        LevelManager.instance.chestCollected++;

        DestroyObject();
    }

    void WaitForAllAndDestroy()
    {
        _spawnCounter -= 1;

        spawnedObject[_spawnCounter].SetActive(false);

        if (_spawnCounter <= 0)
        {
            // After the fifth call each entry is tallied: switched entries give 2 gold and the
            // others give 1 hint. Both lists need at least five aligned entries.
            for (int i = 0; i < spawnedObject.Count; i++)
            {
                if (toggleSwitched[i])
                    LevelManager.instance.goldCoinsEarned += 2;
                else
                    LevelManager.instance.curHint += 1;

                Destroy(spawnedObject[i]);
            }

            spawnedObject.Clear();

            DestroyObject();
        }
    }
}
