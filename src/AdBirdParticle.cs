/*
 * Spawns one gold object per reward unit under this transform at random horizontal offsets, then
 * after half a second tweens each one toward a character button on a UI panel chosen by the active
 * scene. Each finished tween calls TurnObjOff, which hides objects in list order and destroys them
 * all once every spawned object has reported in. The coroutine runs under a fixed tag so OnDestroy
 * can stop it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using MovementEffects;

public class AdBirdParticle : MonoBehaviour {
	
    /// <summary>
    /// MEC tag shared by ShowLootAnimation and OnDestroy; killing by this tag stops a run in
    /// progress.
    /// </summary>
    const string _routineKey = "LootAnimKey";
    private int _storedRewards;
    /// <summary>
    /// Counts finished tweens and doubles as the index into spawnedObj, so objects are hidden in
    /// list order whichever tween actually finished.
    /// </summary>
    private int objectCounter = 0;
    List<GameObject> spawnedObj = new List<GameObject>();
    public GameObject goldPrefabs;
	
    void OnDestroy()
    {
        Timing.KillCoroutines(_routineKey);
    }

    public void ShowLootAnimation(int rewards)
    {
        // Resetting here keeps the completion count in TurnObjOff matched to this call's spawn
        // list.
        objectCounter = 0;
        spawnedObj.Clear();
        _storedRewards = rewards;
        Timing.RunCoroutine(LootAnimation(), _routineKey);
    }

    IEnumerator<float> LootAnimation()
    {
        for (int i = 0; i < _storedRewards; i++)
        {
            GameObject go = Instantiate(goldPrefabs);
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            Vector2 spawnPos = Vector2.zero;
            // Only x is randomized (-500 to 500); y stays 0, so a reward of 3 gives three objects
            // on one horizontal line.
            spawnPos.x = Random.Range(-500f, 500f);
            go.GetComponent<RectTransform>().anchoredPosition = spawnPos;
            spawnedObj.Add(go);
        }

        yield return Timing.WaitForSeconds(0.5f);

        // Build index 0 targets the MAIN panel's characterButton and 1 the GAME_OVER panel's
        // charButton; any other index starts no tween, so TurnObjOff never runs.
        int sceneIndex = SceneManager.GetActiveScene().buildIndex;

        for(int i =0; i < spawnedObj.Count; i++)
        {
            if (sceneIndex == 0)
            {
                spawnedObj[i].transform.DOMove(((MainUIPanel)UIManager.instance.GetUIPanel(UIPanelType.MAIN)).characterButton.transform.position, 0.7f).OnComplete(() => TurnObjOff());
            }
            else if(sceneIndex == 1)
            {

                spawnedObj[i].transform.DOMove(((GameOverUIPanel)UIManager.instance.GetUIPanel(UIPanelType.GAME_OVER)).charButton.transform.position, 0.7f).OnComplete(() => TurnObjOff());
            }
            // Staggers departures by 0.05 s: with 10 objects the last leaves 0.45 s after the
            // first and lands about 1.15 s after it.
            yield return Timing.WaitForSeconds(0.05f);
        }
    }

    void TurnObjOff()
    {
        SoundManager.instance.PlaySFX(AudioID.CHEST_GOLD_GET);
        spawnedObj[objectCounter].SetActive(false);
        objectCounter++;

        // Cleanup waits for the last completion, then destroys every object and empties the list.
        if (objectCounter >= spawnedObj.Count)
        {
            for (int i = 0; i < spawnedObj.Count; i++)
            {
                Destroy(spawnedObj[i]);
            }
            spawnedObj.Clear();
        }
    }
}
