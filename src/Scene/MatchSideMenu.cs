/*
 * Side menu with three tab buttons (Cinderella match, event and ranking) that passes each tap to a
 * public Action field filled in by the owning screen. InitMenu registers the taps and can hide the
 * ranking button. Each tap runs its action, if one is set, and then blocks raycasts on this
 * object's CanvasGroup for ProcessableInterval seconds, so quick repeated taps anywhere on the
 * menu are ignored. SetCursor and SetNewIcon only change visuals and do not depend on InitMenu
 * having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Minerel.Match;
using Minerel.Model;
using Minerel.GUI;

namespace Minerel.Scene
{
    /// <summary>
    /// マッチサイドメニューの処理を行います。
    /// </summary>
    public class MatchSideMenu : MonoBehaviour
    {
        /// <summary>
        /// Seconds the whole menu ignores taps after any tab is tapped.
        /// </summary>
        private const double ProcessableInterval = 0.5;

        /// <summary>
        /// シンデレラ杯ボタン
        /// </summary>
        [SerializeField]
        Button matchTopButton;
        /// <summary>
        /// イベントボタン
        /// </summary>
        [SerializeField]
        Button eventListButton;
        /// <summary>
        /// ランキングボタン
        /// </summary>
        [SerializeField]
        Button rankingButton;
        /// <summary>
        /// 選択カーソル
        /// </summary>
        [SerializeField]
        GameObject selectCursorMatch;
        /// <summary>
        /// 選択カーソル（イベント）
        /// </summary>
        [SerializeField]
        GameObject selectCursorEvent;
        /// <summary>
        /// 選択カーソル(ランキング)
        /// </summary>
        [SerializeField]
        GameObject selectCursorRanking;
        /// <summary>
        /// 新着アイコン（イベント）
        /// </summary>
        [SerializeField]
        MatchEventTabNewicon newIcon;

        /// <summary>
        /// シンデレラ杯ボタンタップ アクション
        /// </summary>
        public Action matchTopButtonAction;
        /// <summary>
        /// イベントボタンタップ アクション
        /// </summary>
        public Action eventListButtonAction;
        /// <summary>
        /// ランキングボタンタップ アクション
        /// </summary>
        public Action rankingButtonAction;
        /// <summary>
        /// イベントランキングを利用するか否か
        /// </summary>
        bool withEventRanking;

        /// <summary>
        /// 選択しているメニュー
        /// </summary>
        public enum SelectButtonType
        {
            /// <summary>
            /// シンデレラ杯
            /// </summary>
            CinderellaMatch,
            /// <summary>
            /// イベント
            /// </summary>
            EventMatch,
            /// <summary>
            /// ランキング
            /// </summary>
            Ranking
        }

        /// <summary>
        /// メニューの初期化を行います。
        /// </summary>
        /// <param name="withRanking">ランキングボタンを表示するか否か</param>
        public void InitMenu(bool withRanking = true)
        {
            // The stored flag is used only to set the ranking button's visibility below.
            withEventRanking = withRanking;
            // シンデレラ杯ボタン
            if (matchTopButton == null)
            {
                Debug.LogError("matchTopButton is null");
            }
            else
            {
                matchTopButton.OnOneClick(() =>
                {
                        // The action is read when the tap happens, so it may be assigned after
                        // InitMenu. If it is null the tap does nothing, but the tap lock below
                        // still applies.
                        if (matchTopButtonAction != null)
                        {
                            matchTopButtonAction();
                        }
                        SetInterval();
                });
            }
            //イベントボタン
            if (eventListButton == null)
            {
                Debug.LogError("eventListButton is null");
            }
            else
            {
                eventListButton.OnOneClick(() =>
                {
                        if (eventListButtonAction != null)
                        {
                            eventListButtonAction();
                        }
                        SetInterval();
                });
            }
            // ランキングボタン
            if (rankingButton == null)
            {
                Debug.LogError("rankingButton is null");
            }
            else
            {
                // When withRanking is false the button is hidden, but its listener is still
                // registered, so it reacts if something shows it again.
                rankingButton.gameObject.SetActive(withEventRanking);
                rankingButton.OnOneClick(() =>
                {
                        if (rankingButtonAction != null)
                        {
                            rankingButtonAction();
                        }
                        SetInterval();
                });

            }
        }

        /// <summary>
        /// クリック時の処理を停止させる間隔を設定します。
        /// </summary>
        void SetInterval()
        {
            // The CanvasGroup must sit on this same GameObject. Without one, the error is logged
            // and taps are not throttled.
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                Debug.LogError("canvasGroup is null");
                return;
            }
            // Blocking raycasts on the group disables all three buttons at once rather than only
            // the one tapped.
            canvasGroup.blocksRaycasts = false;
            // AddTo(this) ties the timer to this component, so it is disposed if the component is
            // destroyed before the interval ends.
            Observable.Timer(TimeSpan.FromSeconds(ProcessableInterval)).Subscribe(_ =>
            {
                    canvasGroup.blocksRaycasts = true;
            }).AddTo(this);
        }
        
        /// <summary>
        /// 指定したカーソルの表示します。
        /// </summary>
        /// <param name="type">表示させるカーソルの種類</param>
        public void SetCursor(SelectButtonType type)
        {
            if (selectCursorMatch == null)
            {
                Debug.LogError("selectCursorMatch is null");
            }
            else
            {
                // Each cursor is active only when the type matches it, so at most one is visible.
                // A missing cursor is logged, and the others are still updated.
                selectCursorMatch.SetActive(type == SelectButtonType.CinderellaMatch);
            }

            if (selectCursorEvent == null)
            {
                Debug.LogError("selectCursorEvent is null");
            }
            else
            {
                selectCursorEvent.SetActive(type == SelectButtonType.EventMatch);
            }

            if (selectCursorRanking == null)
            {
                Debug.LogError("selectCursorRanking is null");
            }
            else
            {
                selectCursorRanking.SetActive(type == SelectButtonType.Ranking);
            }
	    }

        /// <summary>
        /// サイドメニューのNEWを表示する
        /// </summary>
        /// <param name="eventMatches">イベント一覧</param>
        public void SetNewIcon (List<EventMatch> eventMatches)
        {
            if (newIcon == null)
            {
                Debug.LogError("newIcon is null");
                return;
            }

            // The event list is passed straight on, and the new-icon component decides from it
            // whether to show itself.
            newIcon.SetActive(eventMatches);
        }
    }
}
