/*
 * Shows how many tiers are claimed as filled stars, punching each filled star and optionally
 * bursting particles at the newest one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class AchievementLevelScript : MonoBehaviour {
    public List<Image> starImages = new List<Image>();
    public Sprite starSprite;
    public ParticleSystem breakParticle;

    public void AdjustStarLevels(int completedLevel, bool showParticle)
    {
        for (int i = 0; i < completedLevel; i++) {
            starImages[i].sprite = starSprite;
            // Finishing any running tween first keeps repeated refreshes from stacking punch
            // scales.
            starImages[i].transform.DOComplete();
            starImages[i].transform.DOPunchScale(Vector3.one* 0.7f, 0.2f, 1, 1f);
        }

       if(showParticle) {
            // The newest filled star is at index completedLevel minus one.
            int index = completedLevel - 1;
            breakParticle.transform.position = starImages[index].transform.position;
            breakParticle.Emit(15);
        }
    }	
}
