/*
 * Builds one UI panel per achievement asset inside the achievement panel's content area and later
 * refreshes them all. PopulateAchievements starts a coroutine that waits a second, then on each
 * frame initializes one asset and instantiates its panel; once all exist it asks
 * AchievementController to update achievements. It also shows the main panel's new-achievement
 * marker at most once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

public class AchievementManager : MonoBehaviour {
    public static AchievementManager instance;

    public GameObject achievementPanelPrefab;
    [HideInInspector]
    public bool shownNew;

    private List<AchievementPanelScript> _aPanelScripts = new List<AchievementPanelScript>();

    #region UnityFunctions
    private void Awake()
    {
        // Singleton reference; the last instance to wake replaces any earlier one.
        instance = this;
    }
    #endregion

    #region Functions

    public void PopulateAchievements()
    {
        Timing.RunCoroutine(PopulateAchievementList(AchievementController.instance.mDataList));
    }

    IEnumerator<float> PopulateAchievementList(List<AchievementData> dataList)
    {
        yield return Timing.WaitForSeconds(1f);

        for (int i = 0; i < dataList.Count; i++)
        {
            // Yields a frame before each panel so the creation is spread across frames.
            yield return 0;
            dataList[i].InitializeAchievements();

            GameObject panelObj = Instantiate(achievementPanelPrefab);
            panelObj.transform.SetParent(((AchievementUIPanel)UIManager.instance.GetUIPanel(UIPanelType.ACHIEVEMENT)).contentTransform);
            panelObj.transform.localScale = Vector3.one;
            panelObj.transform.localPosition = Vector3.zero;

            var pScript = panelObj.GetComponent<AchievementPanelScript>();
            pScript.SetUpAchievementPanel(dataList[i]);

            _aPanelScripts.Add(pScript);
        }

        // Runs only after every panel is created and listed.
        AchievementController.instance.UpdateAchievements();
    }

    public void UpdateAchievementPanels()
    {
        for(int i = 0; i < _aPanelScripts.Count; i++)
        {
            _aPanelScripts[i].RefreshUIPanel();
        }
    }

    public void CompletedNewAchievement()
    {
        if(!shownNew) {
            shownNew = true;
            ((MainUIPanel)UIManager.instance.GetUIPanel(UIPanelType.MAIN)).newAchievement.SetActive(true);
        }
    }
    #endregion
}
