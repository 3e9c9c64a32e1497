/*
 * Drives one achievement row: SetUpAchievementPanel binds it to an asset, and RefreshUIPanel
 * redraws text, stars, progress bar and collect button from the asset and AchievementController. A
 * row counts as completed when all tiers are claimed, ready to collect when the reached tier is
 * ahead of the claimed one, and otherwise shows a fill bar. Claiming pays gold, advances the
 * claimed counter, flags the achievement panel for saving and redraws with a particle burst.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AchievementPanelScript : MonoBehaviour
{

    public TextMeshProUGUI labelText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI progressText;
    public TextMeshProUGUI rewardText;

    public GameObject progressBar;
    public Image progressImage;

    public AchievementLevelScript starLevel;
    public SCButton collectButton;

    private AchievementData _myData;
    [SerializeField]
    private string goldSpriteRichText;


    void Start()
    {
        collectButton.onClick.AddListener(() => {
            ClaimReward();
        });
    }

    #region Functions

    public void SetUpAchievementPanel(AchievementData data)
    {
        // Must run before any refresh, since RefreshUIPanel reads _myData.
        _myData = data;
		labelText.text = data.mTitle;
        RefreshUIPanel();
    }

    public void RefreshUIPanel(bool showParticle = false)
    {
        // The description is rebuilt first so both branches show the text for the current claimed
        // tier.
        _myData.UpdateDescription();

        if(_myData.FullyCompletedAchievement())
        {
            descriptionText.text = _myData.mDescription;
            starLevel.AdjustStarLevels(AchievementController.instance.GetAchievementCollectionState(_myData.mType), showParticle);

            collectButton.gameObject.SetActive(false);

            progressBar.SetActive(true);
            progressText.text = "COMPLETED";
            rewardText.text = string.Empty;
            progressImage.fillAmount = 1.0f;
        }
        else
        {
            float currentProgress = _myData.GetCurrentProgress();
            float currentRequirement = _myData.GetRequirement();

            descriptionText.text = _myData.mDescription;
            progressText.text = currentProgress + " / " + currentRequirement;
            starLevel.AdjustStarLevels(AchievementController.instance.GetAchievementCollectionState(_myData.mType), showParticle);
            rewardText.text = "REWARDS: " + goldSpriteRichText + " x " + _myData.GetRewards();

            if (AchievementReadyToCollect())
            {
                AchievementManager.instance.CompletedNewAchievement();

                progressBar.SetActive(false);
                collectButton.gameObject.SetActive(true);
            }
            else
            {
                collectButton.gameObject.SetActive(false);

                progressBar.SetActive(true);
                // Float division, then Lerp clamps to 0..1: progress 30 of 50 fills 0.6.
                progressImage.fillAmount = Mathf.Lerp(0.0f, 1.0f, (currentProgress / currentRequirement));
            }
        }
    }

    public void ClaimReward()
    {
        SoundManager.instance.PlaySFX(AudioID.EXTRA_COINS);
        // Rewards are read before the counter moves, so the gold paid is for the tier being
        // claimed.
        _myData.CollectRewards();

        int index = AchievementController.instance.GetAchievementCollectionState(_myData.mType);
        index++;
        AchievementController.instance.SetAchievementCollectionState(_myData, index);

        ((AchievementUIPanel)UIManager.instance.GetUIPanel(UIPanelType.ACHIEVEMENT)).needToSave = true;

        RefreshUIPanel(true);
    }

    private bool AchievementReadyToCollect()
    {
        // Example: 2 tiers reached and 1 claimed makes the row collectable.
        if(AchievementController.instance.GetAchievementCollectionState(_myData.mType) < AchievementController.instance.GetAchievementLevel(_myData.mType))
        {
            return true;
        }
        return false;
    }
    #endregion
}
