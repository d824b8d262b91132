/*
 * Shows a levelup campaign's exp bonus as a badge. The bonus, stored as a percentage from 150 in
 * steps of 50, is mapped to a sprite index. The object is hidden when no campaign is running.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class LevelupMagnificationDisplay : MonoBehaviour
    {
        const int MagnificationCenter = 150;
        const int MaginificationDiffer = 50;

        [SerializeField]
        Sprite[] levelupMagnificationSprites;
        [SerializeField]
        Image levelupMagnification;
        [SerializeField]
        Image levelupMagnificationAdditive;

        public void SetLevelupCampaignMagnification(PlayerLevelupCampaign campaign)
        {
            if (!campaign.IsDuringCampaign())
            {
                gameObject.SetActive(false);
                return;
            }
            // For example, an expBonus of 250 gives (250 - 150) / 50 = 2, the third sprite; 150
            // gives index 0.
            Magnifications magnification = (Magnifications)campaign.levelupCampaign.expBonus;
            int suffix = GetSuffix(magnification);
            // For an index past the sprite array, returns without changing the sprites or the
            // active state.
            if (IsOutOfRange(suffix))
            {
                return;
            }
            // Either image may be unassigned, so each one is set only if present.
            if (levelupMagnification != null)
            {
                levelupMagnification.sprite = levelupMagnificationSprites[suffix];
            }

            if (levelupMagnificationAdditive != null)
            {
                levelupMagnificationAdditive.sprite = levelupMagnificationSprites[suffix];
            }

            gameObject.SetActive(true);
        }

        bool IsOutOfRange(int suffix)
        {
            return levelupMagnificationSprites.Length <= suffix;
        }

        int GetSuffix(Magnifications m)
        {
            return ((int)m - MagnificationCenter) / MaginificationDiffer;
        }

        enum Magnifications
        {
            OnePointFive = 150,
            Two = 200,
            TwoPointFive = 250,
            Three = 300,
            ThreePointFive = 350,
            Four = 400,
            FourPointFive = 450,
            Five = 500
        }
    }
}
