/*
 * Runs the asset download loading screen: a progress bar fed by the foreground asset bundle
 * downloader, and a cross-fading character image the player can page through with buttons or
 * swipes. Start wires the left and right buttons, a throttled tap that plays a wait voice for the
 * character on screen, and drag handlers that share onClickTime, clickPoint and isDrag. OnEnable
 * resets the bar and subscribes to the downloaded and total size streams, tying those
 * subscriptions to this GameObject's lifetime.
 */
using System;
using DG.Tweening;
using Minerel.Manager;
using Minerel.Scene.Title;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class AssetDownloadLoading : MonoBehaviour
    {
        [SerializeField] AssetDownloadProgressBar progressBar;

        [SerializeField] CrossFadeImageController fadeController;

        [SerializeField] Button rightButton;

        [SerializeField] Button leftButton;

        void Start()
        {
            progressBar.Reset();

            rightButton.OnOneClick(() =>
            {
                fadeController.FadeRight();
            });

            leftButton.OnOneClick(() =>
            {
                fadeController.FadeLeft();
            });

            var trigger = fadeController.gameObject.AddComponent<ObservableEventTrigger>();
            // ThrottleFirst drops taps that come within 1500 ms of the last accepted one; taps
            // made during a drag play nothing because of isDrag.
            trigger.OnPointerClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1500)).Subscribe(_ =>
            {
                if (!isDrag)
                {
                    var id = fadeController.CurrentCharacterProfileId;
                    RandomSystemVoiceUtil.PlayWaitAMoment(id);
                }
            });
            trigger.OnBeginDragAsObservable().Subscribe(data =>
            {
                onClickTime = DateTime.Now;
                clickPoint = data.position;
                isDrag = true;
            });
            trigger.OnEndDragAsObservable().Subscribe(data =>
            {
                // A swipe counts only if it is shorter than 250 ms and moves more than 50
                // horizontally. Example: starting at x 300 and ending at x 200 within 200 ms gives
                // 100, so the image fades right; slower drags change nothing.
                if ((DateTime.Now - onClickTime).TotalMilliseconds < thresholdMilisecond)
                {
                    if (clickPoint.x - data.position.x > thresholdPosition)
                    {
                        fadeController.FadeRight();
                    }
                    else if (clickPoint.x - data.position.x < -thresholdPosition)
                    {
                        fadeController.FadeLeft();
                    }
                }
                isDrag = false;
            });
        }

        public void OnEnable()
        {
            progressBar.Reset();

            // ダウンロード済みサイズ
            var totalDownloadSize = AssetBundleManager.Foreground.downloadedSize;
            // Each change refreshes all four bar values from the manager's MB properties, not from
            // the emitted value.
            totalDownloadSize.DistinctUntilChanged().Subscribe(x =>
            {
                progressBar.MaxValue = AssetBundleManager.Foreground.CurrentTotalDownloadSizeMB;
                progressBar.CurrentValue = AssetBundleManager.Foreground.CurrentDownloadedSizeMB;
                progressBar.CurrentDownloadedSizeValue = AssetBundleManager.Foreground.CurrentDownloadedSizeMB;
                progressBar.TotalFileSizeValue = AssetBundleManager.Foreground.CurrentTotalDownloadSizeMB;
            }).AddTo(this.gameObject);

            // 総ダウンロードサイズ
            var downloadSize = AssetBundleManager.Foreground.totalDownloadSize;
            // A change in total size updates only the maximum and the total label.
            downloadSize.DistinctUntilChanged().Subscribe(x =>
            {
                progressBar.MaxValue = AssetBundleManager.Foreground.CurrentTotalDownloadSizeMB;
                progressBar.TotalFileSizeValue = AssetBundleManager.Foreground.CurrentTotalDownloadSizeMB;
            }).AddTo(this.gameObject);
        }

        DateTime onClickTime;
        Vector2 clickPoint;
        /// <summary>
        /// Longest time, in milliseconds, that a drag may take and still count as a swipe.
        /// </summary>
        const int thresholdMilisecond = 250;
        const float thresholdPosition = 50;
        bool isDrag;
    }
}
