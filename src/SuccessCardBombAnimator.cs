/*
 * Plays one bomb card's explosion. It creates the bomb animation showing the card image and waits
 * until it is 80% done. It then totals the card's negative effects into a score and an intimacy
 * flag, and shows the point-down and intimacy-down overlays only where needed. Once the animation
 * reaches its end, it destroys everything it created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Minerel.Model;
using Minerel.Model.Master;
using SuccessPlanningCard = Minerel.Model.SuccessPlanningCard;
using Minerel.SuccessCardGame;
using Minerel.SuccessCardGame.UI;
using UnityEngine;

/// <summary>
/// ボムカードの爆発アニメーション再生
/// </summary>
public class SuccessCardBombAnimator : MonoBehaviour
{
    [SerializeField] private CardImageAnimationController _bombAnimationPrefab;
    [SerializeField] private CardScoreAnimationController _bombPointDownPrefab;
    [SerializeField] private GameObject _bombIntimacyDownPrefab;

    public IEnumerator PlayBombExplosionAnimation(SuccessPlanningCard bombCardModel)
    {
        var bombAnimation = Instantiate(_bombAnimationPrefab, transform, false);
        // Resets the instance's scale after it is placed under this transform.
        bombAnimation.transform.localScale = Vector3.one;
        // カードの画像
        bombAnimation.SetAllCardsToSameImage(bombCardModel);

        // 手札散る
        yield return new WaitUntil(() => bombAnimation.IsNomalizedTimeOver(0.8f));
        var minusScore = new SuccessCardScore();
        var intimacyDown = false;
        // Power, technique and speed values are summed, so GetPointPower effects of 10 and 5 give
        // Power 15. IntimacyUp only sets the flag, the other listed effects are ignored, and any
        // other value throws.
        foreach (var effect in bombCardModel.NegativeEffects)
            switch (effect.Effect)
            {
                case SuccessCardEffectEnum.GetPointPower: minusScore.Power += effect.value; break;
                case SuccessCardEffectEnum.GetPointTechnique: minusScore.Technique += effect.value; break;
                case SuccessCardEffectEnum.GetPointSpeed: minusScore.Speed += effect.value; break;
                case SuccessCardEffectEnum.IntimacyUp: intimacyDown = true; break;
                case SuccessCardEffectEnum.Shuffle:
                case SuccessCardEffectEnum.PointUp:
                case SuccessCardEffectEnum.Discard:
                case SuccessCardEffectEnum.NoTurnElapsed:
                case SuccessCardEffectEnum.GetBondsEvidencePower:
                case SuccessCardEffectEnum.GetBondsEvidenceTechnique:
                case SuccessCardEffectEnum.GetBondsEvidenceSpeed:
                case SuccessCardEffectEnum.WildGroup:
                case SuccessCardEffectEnum.IntimacyDuplationByGroup:
                case SuccessCardEffectEnum.DetainPartnerOneTurnByGroup:
                case SuccessCardEffectEnum.DetainPartnerTwoTurnsByGroup:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        // Both overlays are created up front and each one is destroyed at once if it has nothing
        // to show.
        var pointDownAnimation = Instantiate(_bombPointDownPrefab, transform, false);
        var intimacyDownAnimation = Instantiate(_bombIntimacyDownPrefab, transform, false);
        if (!minusScore.Empty)
        {
            pointDownAnimation.transform.localScale = Vector3.one;
            pointDownAnimation.SetAllScoreTextsToSameValue(minusScore);
        }
        else
            DestroyImmediate(pointDownAnimation.gameObject);

        if (!intimacyDown) DestroyImmediate(intimacyDownAnimation.gameObject);
        else intimacyDownAnimation.SetActive(true);

        // Overlays stay visible from 80% until the bomb animation is complete.
        yield return new WaitUntil(() => bombAnimation.IsNomalizedTimeOver(1f));
        // Destroys only the overlays that survived the earlier check.
        if (!minusScore.Empty) DestroyImmediate(pointDownAnimation.gameObject);
        if (intimacyDown) DestroyImmediate(intimacyDownAnimation);
        DestroyImmediate(bombAnimation.gameObject);
        yield return null;
    }
}
