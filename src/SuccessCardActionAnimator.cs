/*
 * Plays card-effect animations as coroutines: each one instantiates a prefab controller under this
 * transform, waits until its current Animator state passes normalized time 1, and then destroys
 * it. Callers drive the sequence by yielding the returned enumerators. PlayActionAnimation walks
 * the action card's positive effects and builds a queue of inactive instances, but only for
 * Shuffle and Discard effects. It then activates them one at a time, so each plays only after the
 * previous instance has been destroyed. Discard captions come from the Localize singleton, and
 * GetDiscardBySelfDiscription picks the caption for the action card itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel;
using Minerel.Model;
using Minerel.GUI;
using Minerel.SuccessCardGame.UI;
using UnityEngine;

public class SuccessCardActionAnimator : MonoBehaviour
{
    /// <summary>
    /// Template for discard captions; a single Discard effect instantiates it once or twice,
    /// depending on the effect's value.
    /// </summary>
    [SerializeField]
    private CardImageAnimationController _disappearPrefab;

    [SerializeField]
    private CardImageAnimationController _setUpPrefab;

    [SerializeField]
    private SuccessCardAnimationController _shufflePrefab;

    /// <summary>
    /// Plain GameObject prefab whose CardImageAnimationController is fetched with GetComponent
    /// after it is instantiated.
    /// </summary>
    [SerializeField]
    private GameObject _addCardPrefab;

    [SerializeField]
    private GameObject _deckResetCardPrefab;

    /// <summary>
    /// Shows one set-up animation with every card image set to the given card, and finishes one
    /// frame after destroying the instance.
    /// </summary>
    public IEnumerator PlayActionSetUpAnimation(SuccessPlanningCard card)
    {
        var setUpAnimation = Instantiate(_setUpPrefab, transform, false);
        setUpAnimation.transform.localScale = Vector3.one;    //スケールが0則向けなので
        setUpAnimation.SetAllCardsToSameImage(card);
        setUpAnimation.gameObject.SetActive(true);

        // Polls every frame; a normalized time above 1 means the current state has run past its
        // full length.
        yield return new WaitUntil(() => setUpAnimation.IsNomalizedTimeOver(1f));

        Destroy(setUpAnimation.gameObject);
        yield return null;
    }

    /// <summary>
    /// アクションの効果に該当するアニメーションを実行する
    /// </summary>
    /// <param name="cardList"></param>
    /// <returns></returns>
    public IEnumerator PlayActionAnimation(List<SuccessPlanningCard> cardList)
    {
        // The action card is the first entry that is not a training card, and the target is
        // whatever sits second in the list, or null when the list has fewer than two entries.
        var actionCardModel = cardList.Find(card => !card.TrainingCard);
        var targetCardModel = cardList.Skip(1).FirstOrDefault();

        var animations = new List<SuccessCardAnimationController>();

        // Only Shuffle and Discard queue animations and every other listed effect is skipped; an
        // effect outside the listed cases throws before anything plays.
        foreach (var effect in actionCardModel.PositiveEffects)
        {
            switch (effect.Effect)
            {
                case SuccessCardEffectEnum.GetPointPower:
                case SuccessCardEffectEnum.GetPointTechnique:
                case SuccessCardEffectEnum.GetPointSpeed:
                    break;

                case SuccessCardEffectEnum.Shuffle:
                    // A shuffle with value 1 queues no animation.
                    if (effect.value == 1)
                    {
                        break;
                    }

                    var shuffleAnimation = Instantiate(_shufflePrefab, transform, false);
                    shuffleAnimation.transform.localScale = Vector3.one;    //スケールが0則向けなので
                    // Instances are created inactive so that none plays before its turn in the
                    // queue below.
                    shuffleAnimation.gameObject.SetActive(false);

                    animations.Add(shuffleAnimation);
                    break;

                case SuccessCardEffectEnum.PointUp:
                    break;

                case SuccessCardEffectEnum.Discard:
                    var discardAnimation = Instantiate(_disappearPrefab, transform, false);
                    discardAnimation.transform.localScale = Vector3.one;
                    discardAnimation.gameObject.SetActive(false);
                    animations.Add(discardAnimation);
                    // Value 0 queues two instances: first the target card with the by-action
                    // caption, then the action card with its own caption. Value 1 queues only the
                    // target, value 2 only the action card, and any other value throws.
                    switch (effect.value)
                    {
                        case 0:
                            discardAnimation.SetAllCardsToSameImage(targetCardModel, NonMonoSingleton<Localize>.I.Get("SuccessDiscardByAction"));
                            var discardOriginAnimation = Instantiate(_disappearPrefab, transform, false);
                            discardOriginAnimation.transform.localScale = Vector3.one;
                            discardOriginAnimation.gameObject.SetActive(false);
                            animations.Add(discardOriginAnimation);
                            discardOriginAnimation.SetAllCardsToSameImage(actionCardModel, GetDiscardBySelfDiscription(actionCardModel));
                            break;
                        case 1:
                            discardAnimation.SetAllCardsToSameImage(targetCardModel, NonMonoSingleton<Localize>.I.Get("SuccessDiscardByAction"));
                            break;
                        case 2:
                            discardAnimation.SetAllCardsToSameImage(actionCardModel, GetDiscardBySelfDiscription(actionCardModel));
                            break;
                        default: throw new ArgumentOutOfRangeException("「アクションカード効果エラー」不正の破棄対象", new Exception("UnknowEffectValue"));
                    }

                    break;
                case SuccessCardEffectEnum.NoTurnElapsed:
                    break;

                case SuccessCardEffectEnum.IntimacyUp:
                    break;

                case SuccessCardEffectEnum.GetBondsEvidencePower:
                    break;

                case SuccessCardEffectEnum.GetBondsEvidenceTechnique:
                    break;

                case SuccessCardEffectEnum.GetBondsEvidenceSpeed:
                    break;

                case SuccessCardEffectEnum.WildGroup:
                    break;

                case SuccessCardEffectEnum.IntimacyDuplationByGroup:
                    break;

                case SuccessCardEffectEnum.DetainPartnerOneTurnByGroup:
                    break;

                case SuccessCardEffectEnum.DetainPartnerTwoTurnsByGroup:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Plays the queue in insertion order; for example, a Shuffle followed by a Discard with
        // value 0 plays the shuffle, then the target discard, then the action-card discard.
        foreach (var anim in animations)
        {
            anim.gameObject.SetActive(true);
            var animationToPlay = anim;
            yield return new WaitUntil(() => animationToPlay.IsNomalizedTimeOver(1f));
            Destroy(animationToPlay.gameObject);
        }

        yield return null;
    }

    /// <summary>
    /// カード枚数が増えるときのアニメーションを再生
    /// </summary>
    /// <param name="card"></param>
    /// <returns></returns>
    public IEnumerator PlayAddCardAnimation(SuccessPlanningCard card)
    {
        // The card image is set right after activation, within the same frame.
        var addCardAnimation = Instantiate(_addCardPrefab, transform, false).GetComponent<CardImageAnimationController>();
        addCardAnimation.gameObject.SetActive(true);
        addCardAnimation.SetAllCardsToSameImage(card);

        yield return new WaitUntil(() => addCardAnimation.IsNomalizedTimeOver(1f));

        Destroy(addCardAnimation.gameObject);
    }

    public IEnumerator PlayDeckResetAnimation()
    {
        var resetCardAnimation = Instantiate(_deckResetCardPrefab, transform, false).GetComponent<SuccessCardAnimationController>();
        resetCardAnimation.gameObject.SetActive(true);

        yield return new WaitUntil(() => resetCardAnimation.IsNomalizedTimeOver(1f));
        Destroy(resetCardAnimation.gameObject);
    }

    /// <summary>
    /// Bomb is checked before lucky bomb, so a card with both flags gets the bomb caption, and a
    /// card with neither gets the generic self-discard caption.
    /// </summary>
    private string GetDiscardBySelfDiscription(SuccessPlanningCard model)
    {
        if (model.BombCard)
        {
            return NonMonoSingleton<Localize>.I.Get("SuccessDiscardBomb");
        }

        if (model.LuckyBombCard)
        {
            return NonMonoSingleton<Localize>.I.Get("SuccessDiscardLuckyBomb");
        }

        return NonMonoSingleton<Localize>.I.Get("SuccessDiscardBySelf");
    }
}
