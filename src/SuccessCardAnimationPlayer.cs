/*
 * Plays the card-training animations as coroutines that callers yield on. Most public methods show
 * a shared mask image while an animation runs. The code reads the current elapsed state from the
 * SuccessCardManager singleton to pick cards, partners, bombs and added cards. It then either
 * delegates to the serialized sub-animators or loads a prefab through ResourceManager, creates an
 * instance and waits for its Animator to finish. PlayExecutionAnimation is the main path: an
 * optional setup for action or bomb cards, the card execution running alongside, a training or
 * special-practice scene, and finally the action animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using static Minerel.Model.Master.Episode;
using static Minerel.Scene.SuccessCardScene;
using Minerel.SuccessCardGame;
using Minerel.SuccessCardGame.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// 成功体験育成のアニメーション再生
/// </summary>
public class SuccessCardAnimationPlayer : MonoBehaviour
{
    /// <summary>
    /// Used by PlayTrainingAnimation when more than one hand index was played.
    /// </summary>
    private const string TrainingFullAnimationTrigger = "TrainingFull";

    /// <summary>
    /// Used by PlayTrainingAnimation when a single hand index was played.
    /// </summary>
    private const string TrainingNomalAnimationTrigger = "TrainingNomal";

    /// <summary>
    /// Starts hidden in Awake; each playback method turns it on for the length of its animation and
    /// off afterwards, checking for null first.
    /// </summary>
    [SerializeField] private Image _animationMask;
    [SerializeField] private SuccessCardStartAnimationController _startAnimation;
    [SerializeField] private SuccessCardBombAnimator _bombAnimator;

    [SerializeField] private SuccessCardActionAnimator _actionAnimator;

    [SerializeField] private SuccessCardExecutionAnimator _executionAnimator;
    [SerializeField] private SuccessCardSpecialPracticeAnimator _specialPracticeAnimator;

    /// <summary>
    /// Advanced by GetSpAnimationCount on every special-practice training animation, so that
    /// successive calls cycle through prefab variants 0, 1 and 2.
    /// </summary>
    private int _spAnimationCount;

    private void Awake()
    {
        // The mask stays hidden until a playback method turns it on.
        _animationMask.enabled = false;
    }

    /// <summary>
    /// カード使用のアニメーション再生
    /// </summary>
    /// <param name="handIndexs">使用するカードのインデックスのList。複数の場合はハンド全体</param>
    public IEnumerator PlayExecutionAnimation(List<int> handIndexs)
    {
        // An empty list ends the coroutine before the mask is shown, and it also keeps the later
        // selectedHand[0] lookups in range.
        if (!handIndexs.Any()) yield break;

        if (_animationMask != null)
            _animationMask.enabled = true;

        var elaspedState = PersistentSingleton<SuccessCardManager>.I.GetElapsedState();
        // Maps the hand indexes to card models in the caller's order, so selectedHand[0] is the
        // card that decides the setup and action branches.
        var selectedHand = handIndexs.Select(index => elaspedState.OriginHand[index]).ToList();
        // Action, bomb and lucky bomb cards get a setup animation that finishes before the
        // execution animation starts.
        if (selectedHand[0].ActionCard || selectedHand[0].BombCard || selectedHand[0].LuckyBombCard)
        {
            yield return _actionAnimator.PlayActionSetUpAnimation(selectedHand[0]);
        }

        // StartCoroutine runs the execution animation in parallel, and yielding the returned
        // Coroutine later waits for it; when neither branch below applies, it is left running
        // unwaited.
        var useHandeAnimation = StartCoroutine(_executionAnimator.PlayExecutionCardAnimation(handIndexs));
        // トレーニング
        if (selectedHand.Count(card => card.TrainingCard) > 0)
        {
            // ハンド全体の中で、最もレアリティの高いカードのイラストから、Animationを再生する
            var animationId = selectedHand.OrderByDescending(c => c.rarity).First(c => c.TrainingCard).imageId / 10;

            // パートナーを特別練習の対象として、イナズマストーリーを優先して選出する
            List<ISpecialPractice> partners = elaspedState.OriginPractices.FindAll(p => p.CardGroup == handIndexs.Where(index => elaspedState.OriginHand[index].TrainingCard).Select(index => elaspedState.OriginHand[index].cardGroup).FirstOrDefault());

            // Example: if the rarest training card has imageId 1234, prefab Pre_Training123_2D is
            // used. The animation is full when more than one index was played. The partner id is
            // the profile of the first practice whose CardGroup matches the first training card's
            // group; it is 0 when none match, which skips the voice override.
            yield return PlayTrainingAnimation(animationId, handIndexs.Count > 1, partners.Count == 0 ? 0 : partners.First().Model.characterProfileId);

            // Waits for the parallel execution animation only after the training scene ends.
            yield return useHandeAnimation;
        }
        // 特別練習
        else if (elaspedState.SpecialPractice != null)
        {
            var profileIdList = new List<int>();
            profileIdList.Add(elaspedState.SpecialPractice.Model.characterProfileId);
            // The list starts with the special-practice partner's profile id, followed by one id
            // per selected card, looked up from the card's imageId; two selected cards give three
            // ids.
            profileIdList.AddRange(selectedHand.Select(a => Minerel.Manager.Master.Character.Get(a.imageId).characterProfileId));

            yield return PlaySpecialPracticeTrainingAnimation(profileIdList);

            yield return useHandeAnimation;
        }

        // ボーナスベース
        if (selectedHand[0].ActionCard || selectedHand[0].BombCard || selectedHand[0].LuckyBombCard)
        {
            // For action-type cards this runs after any training or special-practice scene, so
            // those cards get both a setup animation and an action animation.
            yield return PlayActionAnimation(selectedHand);
        }

        if (_animationMask != null)
            _animationMask.enabled = false;
    }

    /// <summary>
    /// 抽選ボタンを押した後、カードの出現に合わせたアニメーションをだす
    /// </summary>
    public IEnumerator PlayEventEncount(EpisodeCategoryEnum episodeCategory)
    {
        Debug.Log(episodeCategory);
        // Only SuccessStory and SuccessRandom play an animation, the other listed categories end
        // at once, and any unlisted value throws.
        switch (episodeCategory)
        {
            case EpisodeCategoryEnum.Unknown:
            case EpisodeCategoryEnum.Tutorial:
            case EpisodeCategoryEnum.MainStory:
            case EpisodeCategoryEnum.EventStory:
            case EpisodeCategoryEnum.Card:
            case EpisodeCategoryEnum.Awake:
            case EpisodeCategoryEnum.SpecialPractice:
                yield break;
            case EpisodeCategoryEnum.SuccessStory:
                // The prefab is loaded on every call; Play creates an instance under this object
                // and destroys it when the animation completes.
                var storyOccurAnimation = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(
                    "AnimationPrefabs/Success/Pre_Success_Episode_Occur");
                yield return Play(storyOccurAnimation, transform);
                break;
            case EpisodeCategoryEnum.SuccessRandom:
                var randomOccur =
                    PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(
                        "AnimationPrefabs/Success/Pre_Success_RandomEvent_Occur");
                yield return Play(randomOccur, transform);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(episodeCategory), episodeCategory, "不正なEpisodeCategory");
        }
    }

    /// <summary>
    /// カレンダー変更時のアニメーション
    /// </summary>
    public IEnumerator PlayCalendarChangeAnimation(int month)
    {
        var animationPrefab =
            PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Success/Pre_SuccessCalendar");
        // The month is set on the loaded prefab's component before Play creates the instance;
        // without that component nothing plays.
        var calendar = animationPrefab.GetComponent<CalendarAnimationController>();
        if (!calendar) yield break;
        calendar.SetMonth(month);
        yield return Play(animationPrefab, transform);
    }

    /// <summary>
    /// 抽選ボタンを押した後、爆発アニメーション再生
    /// </summary>
    public IEnumerator PlayBombExplosionAnimation()
    {
        var bombList = PersistentSingleton<SuccessCardManager>.I.GetElapsedState().BombExplosion;

        if (_animationMask != null)
            _animationMask.enabled = true;

        // Unity runs a yielded IEnumerator as a nested coroutine, so each bomb's explosion
        // coroutine runs to completion in turn. A null list skips playback, but the mask is still
        // toggled.
        if (bombList != null) yield return bombList.Select(bomb => _bombAnimator.PlayBombExplosionAnimation(bomb)).GetEnumerator();

        if (_animationMask != null)
            _animationMask.enabled = false;
    }

    public IEnumerator PlaySpecialPracticeEntryAnimation(List<SuccessPlanningCard> spDeckList, Supporter support = null)
    {
        if (_animationMask != null)
            _animationMask.enabled = true;

        // The supporter is optional and is passed straight to the special-practice start
        // animation.
        yield return _specialPracticeAnimator.PlaySpecialPracticeStartAnimation(spDeckList, support);

        if (_animationMask != null)
            _animationMask.enabled = false;
    }

    public IEnumerator PlayAddCardAnimation()
    {
        var card = PersistentSingleton<SuccessCardManager>.I.GetElapsedState().AdditionalCard;
        // With no added card the coroutine ends without touching the mask.
        if (card == null) yield break;

        if (_animationMask != null)
            _animationMask.enabled = true;

        yield return _actionAnimator.PlayAddCardAnimation(card);

        if (_animationMask != null)
            _animationMask.enabled = false;
    }

    public IEnumerator PlayDeckResetAnimation()
    {
        if (_animationMask != null)
            _animationMask.enabled = true;

        yield return _actionAnimator.PlayDeckResetAnimation();

        if (_animationMask != null)
            _animationMask.enabled = false;
    }

    public IEnumerator PlaySpecialPracticeFinishAnimation(SpecialPracticePartner practicePartner)
    {
        // Plays the clear animation from the partner's model and clear status; unlike the other
        // methods, it does not show the mask.
        yield return _specialPracticeAnimator.PlaySpecialPracticeClearAnimation(practicePartner.GetModel(), practicePartner.GetClearStatus());
    }

    public IEnumerator PlayGameStartAnimation(Supporter support = null)
    {
        var animationObj = Instantiate(_startAnimation, transform, false);
        // The order is the team's starting members' characters, with the supporter's captain
        // appended last when a supporter is given.
        var order = Player.Team.Get.order.GetStartingMembers().Select(c => c.Character).ToList();
        if (support != null) order.Add(support.captainCharacter);
        animationObj.Init(order);
        // Waits for the instance to reach its Finish state, destroys it, and then yields one more
        // frame.
        yield return animationObj.WaitForStateByName("Finish");
        Destroy(animationObj.gameObject);
        yield return null;
    }

    private IEnumerator PlayTrainingAnimation(int id, bool fullAnimation, int characterId)
    {
        var animationPrefab =
            PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>($"AnimationPrefabs/Training/Pre_Training{id}_2D");
        // A missing prefab ends the coroutine without playing anything.
        if (animationPrefab == null) yield break;
        var obj = animationPrefab.Instantiate(transform);
        if (characterId > 0) {
            // Passing true includes inactive children, so voice players are overridden before the
            // object is activated on the next line.
            var voicePlayers = obj.GetComponentsInChildren<InOrderCharacterVoicePlayer>(true);
            foreach (var voicePlayer in voicePlayers) {
                voicePlayer.OverrideProfileId(characterId);
            }
        }
        obj.SetActive(true);
        var animationController = obj.GetComponent<SdCharacterAnimationController>();
        // Without the controller the coroutine stops and the instance is not destroyed.
        if (animationController == null) yield break;
        animationController.SetAllCharacterHeadToSame(characterId);
        animationController.SetTrigger(fullAnimation ? TrainingFullAnimationTrigger : TrainingNomalAnimationTrigger);
        // Waits until the controller reports that the trigger's animation has run its full length,
        // and then removes the instance.
        yield return new WaitUntil(() => animationController.IsNomalizedTimeOver());
        Destroy(obj);
    }

    private IEnumerator PlaySpecialPracticeTrainingAnimation(List<int> profileIdList)
    {
        var animationPrefab =
            PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(
                $"AnimationPrefabs/Training/Pre_Training_Special{GetSpAnimationCount()}_2D").GetComponent<SdCharacterAnimationController>();
        // Heads are set on the loaded prefab's component before Play creates the instance.
        animationPrefab.SetCharacterHeads(profileIdList);
        yield return Play(animationPrefab.gameObject, transform);
    }

    private IEnumerator PlayActionAnimation(List<SuccessPlanningCard> cardList)
    {
        yield return _actionAnimator.PlayActionAnimation(cardList);
    }

    private static IEnumerator Play(GameObject animationPrefab, Transform parent = null)
    {
        var animation = animationPrefab.Instantiate(parent);
        animation.SetActive(true);
        // Polls the first Animator found in the children, on layer 0, until its normalizedTime
        // reaches 1, meaning one full pass of the current state.
        yield return new WaitUntil(() => animation.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
        Destroy(animation);
        // One extra frame passes after the destroy before the caller resumes.
        yield return null;
    }

    private int GetSpAnimationCount()
    {
        // Post-increment returns the old value modulo 3, so the counter grows without bound while
        // the result stays in the range 0 to 2.
        return _spAnimationCount++ % 3;
    }
}
