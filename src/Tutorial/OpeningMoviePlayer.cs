/*
 * Treats each object in movieSet as one part of a split opening movie and shows or hides parts by
 * switching them active or inactive. Awake hides every part, Play shows only the first, and
 * outside code moves through parts with Show and Hide by index. Finish only notifies the
 * OnFinished listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace Minerel.Tutorial
{
    /// <summary>
    /// オープニングムービー再生クラス
    /// </summary><remarks>
    /// 動画は複数に分割したものを順番に再生する仕様
    /// </remarks>
    public class OpeningMoviePlayer : MonoBehaviour
    {
        /// <summary> オープニングムービーセット </summary>
        [SerializeField]
        List<GameObject> movieSet;

        /// <summary> 動画の終了時のリスナー </summary>
        public Action OnFinished { get; set; }

        // Use this for initialization
        private void Awake()
        {
            // 初期チュートリアルムービーを非表示状態に設定
            foreach (var movie in movieSet)
            {
                // Parts start hidden so that nothing appears until Play or Show is called.
                movie.SetActive(false);
            }
        }

        public void Play()
        {
            // Play expects at least one part in movieSet.
            var firstMovie = movieSet[0];
            firstMovie.SetActive(true);
        }

        /// <summary>
        /// 押下によりオープニングムービーを終了する
        /// </summary>
        public void Finish()
        {
            // With no listener set, Finish does nothing.
            if (OnFinished != null)
            {
                OnFinished();
            }
        }

        /// <summary>
        /// 指定番目のムービーを非表示にする
        /// </summary>
        public void Hide(int partIndex)
        {
            // Only the upper bound is checked. For example, with 3 parts, Hide(3) returns without
            // doing anything.
            if (movieSet.Count <= partIndex)
            {
                return;
            }

            var movie = movieSet[partIndex];
            // Empty slots in the list are skipped.
            if (movie != null)
            {
                movie.SetActive(false);
            }
        }

        /// <summary>
        /// 指定番目のムービーを表示にする
        /// </summary>
        public void Show(int partIndex)
        {
            // Same bound as Hide. With 3 parts, Show(2) shows the last part and Show(5) is
            // ignored.
            if (movieSet.Count <= partIndex)
            {
                return;
            }

            var movie = movieSet[partIndex];
            if (movie != null)
            {
                movie.SetActive(true);
            }
        }
    }
}
