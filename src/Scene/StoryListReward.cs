/*
 * Plays the reward-gain effect for a story section. Show blocks touch input and waits one second.
 * It then runs either a star animation from the item icon's position or a stardust-to-star-piece
 * animation. When either finishes, it unblocks input, runs the caller's callback and opens the
 * item-received dialog. For star rewards, the local player copy gets its free star count raised
 * before the callback. The nested Charageki class starts an episode's script scene additively, and
 * calls the callback directly when no episode is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Charageki.Data;
using UnityEngine;
using Reward = Minerel.Model.Section.Reward;
using Minerel.Model;

namespace Minerel.Scene
{
    /// <summary>
    /// ストーリーの報酬演出
    /// </summary>
    public class StoryListReward : MonoBehaviour
    {
        [SerializeField]
        CommonHeader commonHeader;

        [SerializeField]
        GameObject touchPrevent;

        /// <summary>
        /// A null reward returns at once: there is no input lock, no animation, and the callback is
        /// not run.
        /// </summary>
        public void Show(Reward reward, Vector3 itemIcon, Action callback)
        {
            if (reward == null)
            {
                return;
            }

            // 入力ロック開始
            touchPrevent.SetActive(true);

            // The lock stays on until the animation's completion handler turns it off.
            StartCoroutine(ShowReward(reward, itemIcon, callback));
        }

        private IEnumerator ShowReward(Reward reward,  Vector3 itemIcon, Action callback)
        {
            // 演出　アイテム生成まで少し待つ
            yield return new WaitForSeconds(1f);

            var header = commonHeader.StarCoin;
            var animator = header.GetComponent<HeaderStarAnimations>();

            if(reward.IsStar())
            {
                animator.StarGet(commonHeader.gameObject.transform, itemIcon, () =>
                    {
                        // The cached user is copied, changed and set back rather than edited in
                        // place; for example, freeStar 100 with quantity 5 stores 105.
                        var copay = Manager.Player.User.Get.user.Copy();
                        copay.freeStar += (int)reward.quantity;
                        Manager.Player.User.Set(new PlayerUser { user = copay });

                        // 演出終わったのでプレイヤーの入力抑止を解除
                        touchPrevent.SetActive(false);

                        if (!callback.IsNull())
                        {
                            callback();
                        }
                        ShowDialog(reward);
                    }
                    , true);   
            }
            else
            {
                // The flag stays true through both chained animations and is cleared only after
                // StarPieceConvert finishes.
                header.IsGetAfterAnimation = true;
                touchPrevent.SetActive(true);
                animator.StarDustGet(transform, transform.localPosition, () =>
                {
                    animator.StarPieceConvert(transform, () =>
                    {
                        // 演出終わったのでプレイヤーの入力抑止を解除
                        touchPrevent.SetActive(false);
                        header.IsGetAfterAnimation = false;
                        if (!callback.IsNull())
                        {
                            callback();
                        }
                        ShowDialog(reward);
                    });
                });
            }
        }

        // 各報酬の獲得演出
        private static void ShowDialog(Reward reward)
        {
            GiftableObjectIcon.Argument dialogArg = new GiftableObjectIcon.Argument()
            {
                type = reward.giftableType,
                id = (int) reward.giftableId,
                amount = (int)reward.quantity,
            };
            DialogBase<AcceptItemDialog, GiftableObjectIcon.Argument>.Open(dialogArg);
        }

        public static class Charageki
        {
            public static void Play(Model.Master.Episode episode, Action callback)
            {
                // Without an episode the callback runs at once, so the caller's flow continues.
                if (episode == null)
                {
                    callback();
                    return;
                }

                var charagekiArgument = new CharagekiParameter();
                charagekiArgument.File = episode.scriptName;
                charagekiArgument.Label = episode.startLabel;
                charagekiArgument.FinishCallback = callback;

                // Additive loading keeps the current scene loaded underneath, and the callback is
                // handed over as FinishCallback.
                SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(charagekiArgument, SceneOption.Additive);
            }

            public static void Play(uint episodeId, Action callback)
            {
                // The uint id is cast to int before the master lookup.
                Play((int) episodeId, callback);
            }

            public static void Play(int episodeId, Action callback)
            {
                var episode = Manager.Master.Episode.Get(episodeId);
                if (episode == null)
                {
                    // A missing episode is only logged; the null is passed on so that the callback
                    // still runs.
                    Debug.LogFormat("エピソードがありません。 episodeId = {0}", episodeId);
                }
                Play(episode, callback);
            }

            public static void PlayWithWhiteIn(int episodeId, Action callback)
            {
                var episode = Manager.Master.Episode.Get(episodeId);

                if (episode == null)
                {
                    UnityEngine.Debug.LogError("エピソードが設定されていません。 episodeId[" + episodeId + "]");
                    // Unlike Play, this checks the callback for null before running it.
                    if (callback != null) callback();
                    return;
                }

                var charagekiArgument = new CharagekiParameter();
                charagekiArgument.File = episode.scriptName;
                charagekiArgument.Label = episode.startLabel;
                charagekiArgument.FinishCallback = callback;
                // Same setup as Play, plus WhiteAtStart.
                charagekiArgument.WhiteAtStart = true;

                SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(charagekiArgument, SceneOption.Additive);
            }
        }
    }
}
