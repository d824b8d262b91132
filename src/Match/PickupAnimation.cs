/*
 * Builds and plays the cut-scene sequence for one at-bat. SetUp fills the situation display from
 * the pre-play state, draws a random AnimationPattern for the given AnimationScene and queues
 * prefabs in order: the intro cut, the ball-flight cuts, then the run and point cuts when the
 * player's turn scores. Each prefab is instantiated as a child, and only instances carrying
 * PickupAnimationCut go into cutQueue. PlayAnimation then plays that queue one cut at a time, with
 * each cut's completion callback starting the next and destroying the finished one. SetUp must run
 * first; otherwise cutQueue is empty and PlayAnimation finishes at once.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Match.Data;
using UnityEngine;

namespace Minerel.Match
{
    public class PickupAnimation : MonoBehaviour
    {
        /// <summary>
        /// Set by Initialize and never cleared, so the object is activated from there only on the
        /// first SetUp.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// Each value maps, through the switch in GenerateAnimationQueue, to zero or more
        /// ball-flight prefabs queued after the intro cut.
        /// </summary>
        public enum AnimationPattern
        {
            /// <summary>
            /// SelectPattern returns this for any scene it has no case for, which gives an
            /// intro-only sequence plus any scoring cuts.
            /// </summary>
            None,
            /// <summary> （アウト）三振 </summary>
            OutStruckOut,
            /// <summary> （アウト）ネイル </summary>
            OutNail,
            /// <summary> （アウト）内野ゴロ </summary>
            OutInfieldGround,
            /// <summary> （アウト）内野ライナー </summary>
            OutInfieldLinner,
            /// <summary> （アウト）外野フライ </summary>
            OutOutFieldFly,
            /// <summary> （アウト）外野フライ超 </summary>
            OutOutFieldBigFly,
            /// <summary> （アウト）外野ライナー </summary>
            OutOutFieldLinner,
            /// <summary> シングルヒット内野 </summary>
            SingleInfield,
            /// <summary> シングルヒット外野 </summary>
            SingleOutField,
            /// <summary> ツーベースヒット外野 フライ系 </summary>
            DoubleOutFieldFly,
            /// <summary> ツーベースヒット外野 ライナー系 </summary>
            DoubleOutFieldLinner,
            /// <summary> スリーベースヒット外野 フライ系 </summary>
            TripleOutFieldFly,
            /// <summary> スリーベースヒット外野 ライナー系 </summary>
            TripleOutFieldLinner,
            /// <summary> ホームラン ホップフライ </summary>
            HomeRunFly,
            /// <summary> ホームラン 超ホップフライ </summary>
            HomeRunBigFly,
            /// <summary> ホームラン ヒット </summary>
            HomeRunLinner,
        }

        /// <summary> ホームランパターン </summary>
        private readonly AnimationPattern[] HomeRunPatterns = { AnimationPattern.HomeRunFly, AnimationPattern.HomeRunBigFly, AnimationPattern.HomeRunLinner };
        /// <summary> スリーベースパターン </summary>
        private readonly AnimationPattern[] TriplePatterns = { AnimationPattern.TripleOutFieldFly, AnimationPattern.TripleOutFieldLinner, };
        /// <summary> ツーベースパターン </summary>
        private readonly AnimationPattern[] DoublePatterns = { AnimationPattern.DoubleOutFieldFly, AnimationPattern.DoubleOutFieldLinner };
        /// <summary> ヒットパターン </summary>
        private readonly AnimationPattern[] SinglePatterns = { AnimationPattern.SingleInfield, AnimationPattern.SingleOutField };
        /// <summary> アウトパターン </summary>
        private readonly AnimationPattern[] OutPatterns = { AnimationPattern.OutStruckOut, AnimationPattern.OutInfieldGround, AnimationPattern.OutInfieldLinner, AnimationPattern.OutOutFieldFly, AnimationPattern.OutOutFieldBigFly, AnimationPattern.OutOutFieldLinner };

        /// <summary> アニメーションに使用する カット </summary>
        private Queue<PickupAnimationCut> cutQueue = new Queue<PickupAnimationCut>();

        /// <summary> ミートシーンの共通 プレファブ </summary>
        private GameObject PreMatchMainBattingAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchBattingSceneIntro_Skill");

        /// <summary> ミートシーンの共通 ピッチング用 プレファブ </summary>
        private GameObject PreMatchMainPitchingAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchPitchingSceneIntro_Skill");

        /// <summary> 内野ゴロ </summary>
        private GameObject PreMatchInfieldGoroBallAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchInfieldGoroBallAnimation");

        /// <summary> 内野ライナー </summary>
        private GameObject PreMatchInfieldLinnerBallAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchInfieldLinnerBallAnimation");

        /// <summary> 外野ライナー→フライ </summary>
        private GameObject PreMatchOutfieldLinnerFlyBallAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchOutfieldLinnerFlyBallAnimation");

        /// <summary> 外野ライナー→ライナー </summary>
        private GameObject PreMatchOutfieldLinnerBallAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchOutfieldLinnerBallAnimation");

        /// <summary> 外野フライ </summary>
        private GameObject PreMatchOutfieldFlyBallAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchOutfieldFlyBallAnimation");

        /// <summary> フライアウト </summary>
        private GameObject PreMatchOutfieldFlyBallDropAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchOutfieldFlyBallDropAnimation");

        /// <summary> ヒットした結果1B </summary>
        private GameObject PreMatchFirstBaseResultAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchFirstBaseResultAnimation");

        /// <summary> ホームラン </summary>
        private GameObject PreMatchHomeRunAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchHomeRunAnimation");

        /// <summary> ポイントゲット時の走るアニメーション </summary>
        private GameObject PreMatchRunningAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchPointGetSceneRunAndStepAnimation");

        /// <summary> ポイントタイトル</summary>
        private GameObject PreMatchPointGetAnimation()
            => PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchPointGetScenePointAddAnimation_font");

        #region Animation System ( PickupTimeLine )

        /// <summary> 一度だけ初期化してオブジェクトをアクティブにします </summary>
        private void Initialize()
        {
            // Guard keeps later SetUp calls from activating the object again.
            if (isInitialized)
            {
                return;
            }

            // Activates this object so the cut instances created afterwards under it sit in an
            // active hierarchy.
            this.gameObject.SetActive(true);

            isInitialized = true;
        }

        private void Start()
        {
            Debug.Log("[PickupAnimation] Start");
        }

        /// <summary> アニメーションのセットアップ （ ゲームシーンをアクティブにしない） </summary>
        /// <param name="animationScene"></param>
        /// <param name="atBat"></param>
        public void SetUp(AnimationScene animationScene, AtBat atBat)
        {
            // The situation display is filled from beforeGameSituation before the queue is built,
            // and the new queue replaces the field's previous contents.
            Debug.Log("[PickupAnimation] SetUp");
            // 常駐コンポーネント初期化
            Initialize();
            // シーンの状態 フレームでのステータスは外部から補充してもらう
            Context.UIParts.GameSituationLarge.SetGameSituation(atBat.beforeGameSituation);
            // 各演出パターンを生成
            cutQueue = GenerateAnimationQueue(animationScene, atBat);
        }

        /// <summary> アニメーションを再生します </summary>
        public void PlayAnimation(Action callback = null)
        {
            Debug.Log("[PickupAnimation] PlayAnimation");
            // The situation display stays shown for the whole sequence; AnimationInternal hides it
            // again when the last cut ends or when nothing is queued.
            Context.UIParts.GameSituationLarge.SetActive(true);
            AnimationInternal(callback);
        }

        /// <summary> タイムラインの再生 ( 同じフレーム依存であれば使い回せる部分なので、内包させとこうと思う ) </summary>
        /// <param name="finishCallback"></param>
        private void AnimationInternal(Action finishCallback = null)
        {
            // Plays the head of cutQueue and chains the rest through completion callbacks instead
            // of a loop, so each cut starts only after the previous one reports it is done.
            Debug.Log("[PickupAnimation] AnimationInternal");

            // アニメーションがもう存在しない
            if (!cutQueue.Any())
            {
                // Reached when nothing is queued, for example when SetUp never ran; the caller's
                // callback still fires so the caller is notified either way.
                Context.UIParts.GameSituationLarge.SetActive(false);
                finishCallback?.Invoke();
                return;
            }

            // Dequeued before playing, so the recursive call sees only the remaining cuts.
            var cut = cutQueue.Dequeue();
            cut.PlayAnimation(() =>
            {
                // 残っていたら 再帰呼び出しで 順次 アニメーションを再生するように
                if (cutQueue.Any())
                {
                    // Starts the next cut before the finished one is destroyed below. With three
                    // cuts the chain runs cut 1, then cut 2, then cut 3, then finishCallback.
                    AnimationInternal(finishCallback);
                }
                else
                {
                    // The last cut has finished: hide the situation display and notify the caller,
                    // all before that cut is destroyed.
                    Context.UIParts.GameSituationLarge.SetActive(false);
                    finishCallback?.Invoke();
                }
                // Each played cut is destroyed only after the next step has been started or the
                // caller notified.
                Destroy(cut.gameObject);
            });
        }
        #endregion

        /// <summary>
        /// Result order: intro cut (batting on the player's turn, pitching otherwise), pattern
        /// cuts, then run and point cuts on a scoring player turn. Example: player turn, Single
        /// scene, SingleInfield drawn, IsScored true gives batting intro, infield grounder,
        /// first-base result, run, point, which is five prefabs.
        /// </summary>
        public Queue<PickupAnimationCut> GenerateAnimationQueue(AnimationScene animationScene, AtBat atBat)
        {
            // The draw is random on every call, so the same AtBat can produce different sequences.
            var pattern = SelectPattern(animationScene);
            // On the opponent's turn a HomeRunFly draw becomes HomeRunBigFly, which below queues
            // the fly-drop prefab instead of the home-run prefab.
            if (!atBat.beforeGameSituation.isPlayerTurn && pattern == AnimationPattern.HomeRunFly)
            {
                // 相手の攻撃時はホームランの演出を変更してます
                pattern = AnimationPattern.HomeRunBigFly;
            }

            // アニメーションだけを積むキュー
            var prefabQueue = new Queue<GameObject>();

            // 打席シーンはどんな打撃でも始まりはここから
            if (atBat.beforeGameSituation.isPlayerTurn)
            {
                // 打席シーンの導入
                EnqueuePickUpAnimation(prefabQueue, PreMatchMainBattingAnimation());
            }
            else
            {
                // ピッチングシーンの導入
                EnqueuePickUpAnimation(prefabQueue, PreMatchMainPitchingAnimation());
            }

            // OutStruckOut queues nothing here, leaving only the intro cut plus any scoring cuts.
            switch (pattern)
            {
                // アウトの時
                case AnimationPattern.OutStruckOut:

                    // （アウト）三振
                    break;

                case AnimationPattern.OutNail:
                    // （アウト）ネイル

                    // 内野ゴロ
                    EnqueuePickUpAnimation(prefabQueue, PreMatchInfieldGoroBallAnimation());

                    // 一塁結果
                    EnqueuePickUpAnimation(prefabQueue, PreMatchFirstBaseResultAnimation());
                    break;

                // Queues the same two prefabs as SingleInfield; within this method only the
                // pattern handed to each cut in CreateQueue tells the two apart.
                case AnimationPattern.OutInfieldGround:
                    // (アウト）内野ゴロ

                    // 内野ゴロ
                    EnqueuePickUpAnimation(prefabQueue, PreMatchInfieldGoroBallAnimation());

                    // 一塁結果
                    EnqueuePickUpAnimation(prefabQueue, PreMatchFirstBaseResultAnimation());
                    break;

                case AnimationPattern.OutInfieldLinner:
                    // (アウト）内野ライナー

                    // 内野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchInfieldLinnerBallAnimation());
                    break;

                // Fly-type outs, doubles and triples all queue the same linner-to-fly plus fly
                // pair; only the pattern given to the cuts differs.
                case AnimationPattern.OutOutFieldFly:
                    // (アウト）外野フライ

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerFlyBallAnimation());

                    // 外野フライ
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldFlyBallAnimation());
                    break;

                // Queues only the fly-drop prefab, the same prefab HomeRunBigFly uses.
                case AnimationPattern.OutOutFieldBigFly:
                    // (アウト）外野フライ超

                    // フライアウト
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldFlyBallDropAnimation());
                    break;

                // Linner-type outs, doubles, triples and HomeRunLinner all share the linner-to-fly
                // plus linner pair.
                case AnimationPattern.OutOutFieldLinner:
                    // (アウト）外野ライナー

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerFlyBallAnimation());

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerBallAnimation());
                    break;

                case AnimationPattern.SingleInfield:
                    // シングルヒット内野

                    // 内野ゴロ
                    EnqueuePickUpAnimation(prefabQueue, PreMatchInfieldGoroBallAnimation());

                    // 一塁結果
                    EnqueuePickUpAnimation(prefabQueue, PreMatchFirstBaseResultAnimation());
                    break;

                // SingleOutField reuses the infield linner prefab on its own.
                case AnimationPattern.SingleOutField:
                    // シングルヒット外野

                    // 内野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchInfieldLinnerBallAnimation());
                    break;

                case AnimationPattern.DoubleOutFieldFly:
                    // ツーベースヒット外野フライ系

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerFlyBallAnimation());

                    // 外野フライ
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldFlyBallAnimation());
                    break;

                case AnimationPattern.DoubleOutFieldLinner:
                    // ツーベースヒット外野 ライナー系

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerFlyBallAnimation());

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerBallAnimation());
                    break;

                case AnimationPattern.TripleOutFieldFly:
                    // スリーベースヒット外野 フライ系

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerFlyBallAnimation());

                    // 外野フライ
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldFlyBallAnimation());
                    break;

                case AnimationPattern.TripleOutFieldLinner:
                    // スリーベースヒット外野 ライナー系

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerFlyBallAnimation());

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerBallAnimation());
                    break;

                // Only HomeRunFly uses the dedicated home-run prefab, and on the opponent's turn
                // it has already been replaced above.
                case AnimationPattern.HomeRunFly:
                    // ホームラン ホップフライ

                    // ホームランのアニメーション
                    EnqueuePickUpAnimation(prefabQueue, PreMatchHomeRunAnimation());
                    break;

                case AnimationPattern.HomeRunBigFly:
                    // ホームラン 超ホップフライ

                    // フライアウトの演出
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldFlyBallDropAnimation());
                    break;

                case AnimationPattern.HomeRunLinner:
                    // ホームラン ヒット

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerFlyBallAnimation());

                    // 外野ライナー
                    EnqueuePickUpAnimation(prefabQueue, PreMatchOutfieldLinnerBallAnimation());
                    break;

                // None, and any value without a case, adds no ball-flight cut.
                default:
                    break;
            }

            // 得点演出のゾーンなので、上記以外に付与されてる演出
            if (atBat.beforeGameSituation.isPlayerTurn)
            {
                // Scoring cuts are added only on the player's own turn, so a score by the opponent
                // shows no run or point cut.
                if (atBat.IsScored)
                {
                    // 先に走るアニメーション
                    if (pattern != AnimationPattern.HomeRunFly && pattern != AnimationPattern.HomeRunBigFly && pattern != AnimationPattern.HomeRunLinner) // ホームランの時は走る演出無しにしました
                    {
                        // Skipped for all three home-run patterns, so a scoring home run gets the
                        // point cut alone.
                        EnqueuePickUpAnimation(prefabQueue, PreMatchRunningAnimation());
                    }

                    // 得点演出
                    EnqueuePickUpAnimation(prefabQueue, PreMatchPointGetAnimation());
                }
            }

            // Prefabs that failed to load were already left out by EnqueuePickUpAnimation.
            return CreateQueue(prefabQueue, pattern, atBat);
        }

        /// <summary> nullチェック付きのQueue </summary>
        private void EnqueuePickUpAnimation(Queue<GameObject> queue, GameObject anim)
        {
            // A null load result is skipped rather than queued, so a missing prefab shortens the
            // sequence by one cut.
            if (anim != null)
            {
                queue.Enqueue(anim);
            }
        }

        /// <summary> PrefabQueue から実際に表示するキューを生成 </summary>
        private Queue<PickupAnimationCut> CreateQueue(Queue<GameObject> prefabQueue, AnimationPattern pattern, AtBat atBat)
        {
            // This local queue shadows the field; SetUp assigns the returned queue to the field.
            var cutQueue = new Queue<PickupAnimationCut>();

            while (prefabQueue.Any())
            {
                GameObject prefab = prefabQueue.Dequeue();
                if (prefab != null)
                {
                    // Every prefab is instantiated now, under this object, so all cuts exist
                    // before the first one plays.
                    GameObject cutObject = GameObjectUtil.Instantiate(prefab, base.gameObject.transform);

                    PickupAnimationCut animation = cutObject.GetComponent<PickupAnimationCut>();
                    // An instance without PickupAnimationCut is not queued, so AnimationInternal
                    // never plays it.
                    if (animation != null)
                    {
                        // All cuts of one sequence receive the same pattern and AtBat.
                        animation.SetUp(pattern, atBat);
                        cutQueue.Enqueue(animation);
                    }
                }
            }

            return cutQueue;
        }

        #region AnimationPattern の分岐

        /// <summary> 演出パターンをランダムに選択 </summary>
        /// <param name="animationScene"></param>
        /// <returns></returns>
        private AnimationPattern SelectPattern(AnimationScene animationScene)
        {
            // Maps the scene to one of the pattern arrays; any scene outside these five gives
            // None.
            switch (animationScene)
            {
                case AnimationScene.HomeRun:
                    return SelectRandomHomeRunPattern();

                case AnimationScene.Triple:
                    return SelectRandomTriplePattern();

                case AnimationScene.Double:
                    return SelectRandomDoublePattern();

                case AnimationScene.Single:
                    return SelectRandomSinglePattern();

                case AnimationScene.Out:
                    return SelectRandomOutPattern();

                default:
                    return AnimationPattern.None;
            }
        }

        /// <summary> ホームランパターンをランダムに </summary>
        private AnimationPattern SelectRandomHomeRunPattern()
        {
            // Random.Range with int bounds excludes the upper bound, so the index is 0 to
            // Length-1; here 0, 1 or 2, each with equal chance.
            return HomeRunPatterns[UnityEngine.Random.Range(0, HomeRunPatterns.Length)];
        }

        /// <summary> スリーベースパターンをランダムに </summary>
        private AnimationPattern SelectRandomTriplePattern()
        {
            // Two entries, so index 0 or 1, each with a one-in-two chance.
            return TriplePatterns[UnityEngine.Random.Range(0, TriplePatterns.Length)];
        }

        /// <summary> ツーベースパターンをランダムに </summary>
        private AnimationPattern SelectRandomDoublePattern()
        {
            // Two entries, drawn with equal chance.
            return DoublePatterns[UnityEngine.Random.Range(0, DoublePatterns.Length)];
        }

        /// <summary> シングルパターンをランダムに </summary>
        private AnimationPattern SelectRandomSinglePattern()
        {
            // Two entries, drawn with equal chance.
            return SinglePatterns[UnityEngine.Random.Range(0, SinglePatterns.Length)];
        }

        /// <summary> アウトパターンをランダムに </summary>
        private AnimationPattern SelectRandomOutPattern()
        {
            // Six entries, each drawn with a one-in-six chance.
            return OutPatterns[UnityEngine.Random.Range(0, OutPatterns.Length)];
        }

        #endregion
    }
}
