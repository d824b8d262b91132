/*
 * Shows the first-win rewards of a match result and closes when the player confirms. Show stores
 * the scene argument and calls SetFirstReward, which registers the button handler and hides the
 * notice and button. It then starts the ShowFirstReward coroutine. The coroutine opens the reward
 * container, waits, and then creates one reward item per first-win reward, pausing a fixed
 * interval after each one. It places the items into one of two slot layouts. The notice and the
 * button are activated only after the last icon is placed. The button closes the dialog with true,
 * and the back key closes it with false, both through ButtonClick.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Scene;
using Minerel.Scene.MatchResult;
using Minerel.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Character = Minerel.Model.Master.Character;
using CinderellaMatchPointReward = Minerel.Model.Master.CinderellaMatchPointReward;
using EventPointReward = Minerel.Model.Master.EventPointReward;

namespace Minerel.Dialog
{
    /// <summary>
    /// 試合リザルト初勝利リワードダイアログ
    /// </summary>
    public class MatchResultRewardFirstDialog : DialogBase<MatchResultRewardFirstDialog,MatchResultScene.Argument, bool>
    {
        /// <summary>
        /// ギフトダイアログアイコンのプレハブ
        /// </summary>
        [SerializeField]
        private GameObject prefabGiftableObjectIcon = null;

        /// <summary>
        /// 初勝率のコンテナーオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject gameObjectFirstReward = null;
        /// <summary>
        /// Prefab of the item created for each reward; the reward's icon is instantiated inside it
        /// and positioned relative to it.
        /// </summary>
        [SerializeField]
        private GameObject prefabFirstRewardItem = null;
        /// <summary>
        /// Parent used for new items when the even-count layout is chosen, paired with
        /// firstItem4RectTransforms.
        /// </summary>
        [SerializeField]
        private GameObject firstItem4ParentRectTransforms = null;
        /// <summary>
        /// Slots for the even-count layout; array order is the order in which slots are filled,
        /// starting after the centering offset.
        /// </summary>
        [SerializeField]
        private GameObject[] firstItem4RectTransforms = null;
        /// <summary>
        /// Parent used for new items when the odd-count or overflow layout is chosen, paired with
        /// firstItem5RectTransforms.
        /// </summary>
        [SerializeField]
        private GameObject firstItem5ParentRectTransforms = null;
        /// <summary>
        /// Slots for the odd-count or overflow layout; the number of icons shown in that layout is
        /// capped at this array's length.
        /// </summary>
        [SerializeField]
        private GameObject[] firstItem5RectTransforms = null;
        /// <summary>
        /// 初勝率のアイコンの表示まで待つ時間（秒）
        /// </summary>
        [SerializeField]
        [Range(0, 10)]
        private float waitSecondFirstRewardIconDisplay = 0;

        /// <summary>
        /// 初勝率のアイコンが出現するまでのインターバル（秒）
        /// </summary>
        [Range(0, 10)]
        [SerializeField]
        private float intervalSecondFirstRewardIconDisplay = 0;

        /// <summary>
        /// イエル理由のテキスト
        /// </summary>
        [SerializeField]
        private Text firstRewardNotice = null;

        /// <summary>
        /// イエルリワード送り/終了確定ボタン
        /// </summary>
        [SerializeField]
        private Button firstRewardButton = null;

        /// <summary>
        /// イエルリワード送り/終了確定ボタンテキスト
        /// </summary>
        [SerializeField]
        private Text firstRewardButtonText = null;

        /// <summary>
        /// リワード枠の倍率
        /// </summary>
        [Range(0, 10)]
        [SerializeField]
        float firstRewardIconContentScale = 0;

        /// <summary>
        /// 試合リザルトシーン変数
        /// </summary>
        MatchResultScene.Argument argument = null;

        /// <summary>
        /// ダイアログを開く時の引数
        /// </summary>
        /// <param name="arg"></param>
        public override void Show(MatchResultScene.Argument arg)
        {
            this.argument = arg;
            if (this.argument == null)
            {
                Debug.LogError("argument is null");
                return;
            }
            // Must run before the coroutine starts, because the coroutine re-activates the notice
            // and button that this call hides, and the button needs its handler first.
            SetFirstReward();
            // 初勝率リワードを表示する
            StartCoroutine(ShowFirstReward(true));
        }

        /// <summary>
        /// Android向けのバックキーが推された際の動作を記述する.
        /// </summary>
        public override void OnBackEvent()
        {
            if (firstRewardButton == null)
            {
                Debug.LogError("firstRewardButton is null");
                return;
            }
            // Acts only while the button is interactable; this path passes false, so the caller
            // can tell a back-key close from a button close, which passes true.
            if (firstRewardButton.interactable) ButtonClick(false);
        }

        /// <summary>
        /// 初勝率リワードを表示をする
        /// </summary>
        void ShowFirstRewardBase(bool value)
        {
            if (gameObjectFirstReward == null)
            {
                Debug.LogError("gameObjectFirstReward is null");
                return;
            }
            gameObjectFirstReward.SetActive(value);
        }
        /// <summary>
        /// Started from Show with value true. The total run time is the initial wait plus one
        /// interval per placed icon. For example, 4 rewards with a 0.5 s interval show the button
        /// about 2 s after the initial wait.
        /// </summary>
        IEnumerator ShowFirstReward(bool value)
        {
            ShowFirstRewardBase(value);
            yield return new WaitForSeconds(waitSecondFirstRewardIconDisplay);

            List<MatchReward> rewards = this.argument.result.firstWinRewards;// 初勝率リワード.

            GameObject[] iconRectTranformObjects = null;
            GameObject parent = null;
            // An odd count, or more rewards than the five-layout slots, picks the five-layout;
            // otherwise the four-layout is used. With a five-entry array, 3 rewards pick the
            // five-layout, 4 rewards pick the four-layout, and 6 rewards pick the five-layout,
            // which shows only 5.
            if (this.argument.result.firstWinRewards.Count % 2 != 0
                || this.firstItem5RectTransforms.Length < this.argument.result.firstWinRewards.Count)
            {
                iconRectTranformObjects = this.firstItem5RectTransforms;
                parent = this.firstItem5ParentRectTransforms;
            }
            else
            {
                iconRectTranformObjects = this.firstItem4RectTransforms;
                parent = this.firstItem4ParentRectTransforms;
            }
            // The first missing piece skips all icon creation, but execution still falls through
            // to showing the notice and the button below.
            if (rewards == null)
            {
                Debug.LogError("rewards is null");
            }
            else if (iconRectTranformObjects == null)
            {
                Debug.LogError("iconRectTranformObjects is null");
            }
            else if (parent == null)
            {
                Debug.LogError("parent is null");
            }
            else if (this.prefabGiftableObjectIcon == null)
            {
                Debug.LogError("prefabGiftableObjectIcon is null");
            }
            else if (this.prefabFirstRewardItem == null)
            {
                Debug.LogError("prefabFirstRewardItem is null");
            }
            else
            {
                int rewardCount = rewards.Count;                                            // リワードの数.
                int iconCount = iconRectTranformObjects.Length;                             // アイコン枠の種類.
                // Centers the rewards in the slot row. For example, 5 slots with 3 rewards give (5
                // - 3) / 2 = 1, and 4 slots with 2 rewards also give 1.
                int iconOffset = (iconCount - argument.result.firstWinRewards.Count) / 2;   // アイコンが中央寄へ寄るようにするオフセット.
                // More rewards than slots gives a negative offset, so it is clamped to start at
                // slot 0.
                if (iconOffset < 0) iconOffset = 0;                                         // オフセットの初期化.

                // i is advanced only at the end of the body, after the wait, so each pass places
                // one reward and then pauses.
                for (int i = 0; i < rewardCount;)
                {
                    // Rewards past the number of slots are dropped.
                    if (i >= iconCount) break;                                              // 初回判断処理. 

                    // i is always below rewardCount here, so the modulo leaves the index
                    // unchanged.
                    MatchReward reward = rewards[i % rewardCount];                          // 初勝リワードデータ取得.
                    // When the rewards fit, i + iconOffset stays below iconCount, so no wrap
                    // occurs; 3 rewards in 5 slots use slots 1, 2 and 3.
                    GameObject iconRectTranformObject = iconRectTranformObjects[(i + iconOffset) % iconCount];
                    // 初勝リスト表示する.
                    GameObject animationObject = GameObjectUtil.Instantiate(this.prefabFirstRewardItem, parent.transform);
                    // A failed instantiation skips only this reward; the wait below still runs,
                    // keeping the rhythm for the rest.
                    if (animationObject == null)
                    {
                        Debug.LogError("animationObject is null");
                    }
                    else
                    {
                        // localPosition is relative to each object's own parent, so the item lands
                        // on the slot only when the slot and the new item share the same
                        // coordinate space.
                        animationObject.transform.localPosition = iconRectTranformObject.transform.localPosition;
                        animationObject.SetActive(true);

                        GameObject icon = GameObjectUtil.Instantiate(prefabGiftableObjectIcon, animationObject.transform);
                        if (icon == null)
                        {
                            Debug.LogError("icon is null");
                        }
                        else
                        {
                            GiftableObjectIcon giftableObjectIcon = icon.GetComponent<GiftableObjectIcon>();
                            if (giftableObjectIcon == null)
                            {
                                Debug.LogError("giftableObjectIcon is null");
                            }
                            else
                            {
                                giftableObjectIcon.Set(reward.giftableType, reward.giftableId, reward.quantity, false);
                            }

                            // アイコンのポジション決め
                            RectTransform parentRectTransform = icon.gameObject.transform.parent.GetComponent<RectTransform>();
                            // The parent here is the new item's RectTransform.
                            float pivoty = 0.5f;    // 自身のアイコン位置の基準.　0.5が中央.
                            // Shifts the icon by height × (0.5 − pivot.y) of the item. For
                            // example, a 120-high item with pivot.y 0 moves the icon up 60, while
                            // pivot.y 0.5 leaves it in place.
                            Vector3 temp = new Vector3(icon.gameObject.transform.localPosition.x,
                                                       icon.gameObject.transform.localPosition.y + (parentRectTransform.rect.height * (pivoty - parentRectTransform.pivot.y)),
                                                       icon.gameObject.transform.localPosition.z);
                            icon.gameObject.transform.localPosition = temp;
                            // The scale field defaults to 0, so leaving it at 0 in the Inspector
                            // makes every icon invisible.
                            icon.gameObject.transform.localScale = new Vector3(firstRewardIconContentScale, firstRewardIconContentScale, firstRewardIconContentScale);
                            // UI children draw in hierarchy order, so the first sibling renders
                            // beneath the item's other children.
                            icon.gameObject.transform.SetAsFirstSibling();// リワード枠の位置調整.
                        }
                    }

                    yield return new WaitForSeconds(intervalSecondFirstRewardIconDisplay);

                    i++;
                }
            }

            if (firstRewardNotice == null)
            {
                Debug.LogError("firstRewardNotice is null");
            }
            else
            {
                // Reveals the notice that SetFirstReward hid, after all icons are placed.
                firstRewardNotice.gameObject.SetActive(value);
            }

            if (firstRewardButton == null)
            {
                Debug.LogError("firstRewardButton is null");
                yield break;
            }
            // Activated last, so confirmation is offered only after the whole reveal.
            firstRewardButton.gameObject.SetActive(value);
        }
        /// <summary>
        /// 勝利した側はイエル量とイエル理由のテキストを準備する
        /// </summary>
        void SetFirstReward()
        {
            if (firstRewardButton == null)
            {
                Debug.LogError("firstRewardButton is null");
                return;
            }
            // Registered once per Show; a press closes with true through ButtonClick.
            firstRewardButton.OnOneClick(() => ButtonClick(true));  // 初勝リワードのボタンにイベント登録。
            if (firstRewardNotice == null)
            {
                Debug.LogError("firstRewardNotice is null");
            }
            else
            {
                firstRewardNotice.text = string.Format(Localize.I.Get("MatchResultYellRewardNotice"));
                // Kept hidden until ShowFirstReward reveals it after the icons.
                firstRewardNotice.gameObject.SetActive(false);
            }
            if (firstRewardButtonText == null)
            {
                Debug.LogError("firstRewardButtonText is null");
                return;
            }
            firstRewardButtonText.text = string.Format(Localize.I.Get("MatchResultYellRewardButtonOk"));
            // Starts hidden; the coroutine activates it at the end.
            firstRewardButton.gameObject.SetActive(false);
        }
        /// <summary>
        /// ボタンクリック時
        /// </summary>
        void ButtonClick(bool isNext)
        {
            //ここに次の遷移先の登録をする事は無い
            Close(isNext);
        }
    }
}
