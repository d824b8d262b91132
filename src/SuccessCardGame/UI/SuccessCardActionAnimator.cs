/*
 * Builds and plays, one after another, the card animations that follow playing an action card,
 * plus single animations for set-up, adding a card and resetting the deck. Each animation is
 * instantiated from a serialized prefab under this transform, waited on with WaitUntil until
 * IsNomalizedTimeOver reports true, then destroyed, so callers run these as coroutines and resume
 * only when the visuals have ended. PlayActionAnimation reads the action card's PositiveEffects,
 * queues shuffle and discard animations in effect order, and appends one bonds-evidence animation
 * last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardActionAnimator : MonoBehaviour
    {
        /// <summary>
        /// Prefab used for every discard animation; a single discard effect may instantiate it
        /// twice.
        /// </summary>
        [SerializeField]
        private CardImageAnimationController _disappearPrefab;
        [SerializeField]
        private CardImageAnimationController _setUpPrefab;
        [SerializeField]
        private SuccessCardAnimationController _shufflePrefab;
        /// <summary>
        /// The add-card and deck-reset prefabs are plain GameObjects; their controller component is
        /// fetched with GetComponent after instantiation.
        /// </summary>
        [SerializeField]
        private GameObject _addCardPrefab;
        [SerializeField]
        private GameObject _deckResetCardPrefab;
        [SerializeField]
        private GameObject _bondsEvidencePrefab;

        public IEnumerator PlayActionSetUpAnimation(SuccessPlanningCard card)
        {
            // The image is set before activation, so the first visible frame already shows the
            // card.
            var setUpAnimation = Instantiate(_setUpPrefab, transform, false);
            setUpAnimation.transform.localScale = Vector3.one;
            setUpAnimation.SetAllCardsToSameImage(card);
            setUpAnimation.gameObject.SetActive(true);

            yield return new WaitUntil(() => setUpAnimation.IsNomalizedTimeOver());

            Destroy(setUpAnimation.gameObject);
            yield return null;
        }

        #region Animation
        public IEnumerator PlayActionAnimation(List<SuccessPlanningCard> cardList)
        {
            // The action card is the first one whose TrainingCard flag is false; the target is
            // whatever sits second in the list, or null when the list has one card.
            SuccessPlanningCard actionCardModel = cardList.Find(card => !card.TrainingCard);
            SuccessPlanningCard targetCardModel = cardList.Skip(1).FirstOrDefault();

            // Every queued animation is created inactive and only switched on in the playback
            // loop, so they appear one at a time in queue order.
            var animations = new List<SuccessCardAnimationController>();

            // Bonds-evidence effects are not queued one by one but summed here, so several of them
            // yield a single evidence animation.
            var bondsScore = SuccessBondsEvidence.Zero;
            foreach (var effect in actionCardModel.PositiveEffects)
            {
                switch (effect.Effect)
                {
                    // 能力UP
                    case SuccessCardEffectEnum.PointUp:
                        break;
                    case SuccessCardEffectEnum.GetPointPower:
                        break;
                    case SuccessCardEffectEnum.GetPointTechnique:
                        break;
                    case SuccessCardEffectEnum.GetPointSpeed:
                        break;
                    // シャッフル
                    case SuccessCardEffectEnum.Shuffle:
                        {
                            // 影響が全体の為、表示しない
                            if (effect.value == 1)
                            {
                                // continue moves to the next effect without queueing anything;
                                // since nothing follows the switch inside this loop, it acts like
                                // break.
                                continue;
                            }

                            var shuffleAnimation = Instantiate(_shufflePrefab, transform, false);
                            shuffleAnimation.transform.localScale = Vector3.one;
                            shuffleAnimation.gameObject.SetActive(false);
                            animations.Add(shuffleAnimation);
                            break;
                        }
                    // 破棄
                    case SuccessCardEffectEnum.Discard:
                        {
                            // 交渉カードは表示しない
                            if (actionCardModel.TrialCard)
                            {
                                continue;
                            }

                            var discardAnimation = Instantiate(_disappearPrefab, transform, false);
                            discardAnimation.transform.localScale = Vector3.one;
                            discardAnimation.gameObject.SetActive(false);
                            animations.Add(discardAnimation);
                            // value picks what is discarded: 0 queues two animations, target card
                            // first and then the action card; 1 only the target; 2 only the action
                            // card; anything else throws.
                            switch (effect.value)
                            {
                                // 相手カードと使ったカードを捨てる
                                case 0:
                                    discardAnimation.SetAllCardsToSameImage(targetCardModel, Localize.I.Get("SuccessDiscardByAction"));
                                    var discardOriginAnimation = Instantiate(_disappearPrefab, transform, false);
                                    discardOriginAnimation.transform.localScale = Vector3.one;
                                    discardOriginAnimation.gameObject.SetActive(false);
                                    animations.Add(discardOriginAnimation);
                                    discardOriginAnimation.SetAllCardsToSameImage(actionCardModel, GetDiscardBySelfDiscription(actionCardModel));
                                    break;
                                // 相手カードを指定して捨てる
                                case 1:
                                    discardAnimation.SetAllCardsToSameImage(targetCardModel, Localize.I.Get("SuccessDiscardByAction"));
                                    break;
                                // 使ったカードを捨てる
                                case 2:
                                    discardAnimation.SetAllCardsToSameImage(actionCardModel, GetDiscardBySelfDiscription(actionCardModel));
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException($"「アクションカード効果エラー」不正の破棄対象", new Exception($"UnknowEffectValue"));
                            }

                            break;
                        }
                    // 経過時間を増加させない
                    case SuccessCardEffectEnum.NoTurnElapsed:
                        break;
                    // 親愛度
                    case SuccessCardEffectEnum.IntimacyUp:
                        break;
                    // 絆の力のパワーを増やす   : 絆カードに反映させるので表示しない
                    case SuccessCardEffectEnum.GetBondsEvidencePower:
                        bondsScore.Power += effect.value;
                        break;
                    // 絆の力のテクニックを増やす: 絆カードに反映させるので表示しない
                    case SuccessCardEffectEnum.GetBondsEvidenceTechnique:
                        bondsScore.Technique += effect.value;
                        break;
                    // 絆の力のスピードを増やす  : 絆カードに反映させるので表示しない
                    case SuccessCardEffectEnum.GetBondsEvidenceSpeed:
                        bondsScore.Speed += effect.value;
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
                        // Any effect kind not listed above throws, so a new effect enum member
                        // needs a case here.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // エビデンスカードが連動している場合
            if (bondsScore != SuccessBondsEvidence.Zero)
            {
                var bondsEvidenceAnimation = _bondsEvidencePrefab.InstantiateWith<SuccessEvidenceAnimationController>(transform);
                bondsEvidenceAnimation.transform.localScale = Vector3.one;
                bondsEvidenceAnimation.gameObject.SetActive(false);
                bondsEvidenceAnimation.Init(bondsScore);
                animations.Add(bondsEvidenceAnimation);
            }

            foreach (var anim in animations)
            {
                anim.gameObject.SetActive(true);

                // The lambda captures this local, and the object is destroyed before the next
                // animation is activated.
                var animationToPlay = anim;
                yield return new WaitUntil(() => animationToPlay.IsNomalizedTimeOver());

                Destroy(animationToPlay.gameObject);
            }

            // One extra frame passes before the coroutine finishes.
            yield return null;
        }

        public IEnumerator PlayAddCardAnimation(SuccessPlanningCard card)
        {
            // Unlike set-up, this animation is activated before its image is set.
            var addCardAnimation = Instantiate(_addCardPrefab, transform, false).GetComponent<CardImageAnimationController>();
            addCardAnimation.gameObject.SetActive(true);
            addCardAnimation.SetAllCardsToSameImage(card);
            yield return new WaitUntil(() => addCardAnimation.IsNomalizedTimeOver());
            Destroy(addCardAnimation.gameObject);
        }

        public IEnumerator PlayDeckResetAnimation()
        {
            // Deck reset shows no card image, so only activation and the wait are needed.
            var resetCardAnimation = Instantiate(_deckResetCardPrefab, transform, false).GetComponent<SuccessCardAnimationController>();
            resetCardAnimation.gameObject.SetActive(true);
            yield return new WaitUntil(() => resetCardAnimation.IsNomalizedTimeOver());
            Destroy(resetCardAnimation.gameObject);
        }

        /// <summary>
        /// Bomb cards get a bomb-specific localized text; other cards discarding themselves get the
        /// generic self-discard text.
        /// </summary>
        private static string GetDiscardBySelfDiscription(SuccessPlanningCard model)
        {
            var string_key = model.BombCard ? "SuccessDiscardBomb" : "SuccessDiscardBySelf";
            var description = Localize.I.Get(string_key);

            return description;
        }
        #endregion
    }
}
