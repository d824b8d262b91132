/*
 * Polls every registered TweenMonitor once per frame and records whether any of them still reports
 * change. Monitors add and remove themselves through the static methods, which do nothing while no
 * manager exists. Other code can then ask IsTweening whether anything moved in the last frame, or
 * skip every watched object at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Minerel.Charageki
{
    /// <summary>
    /// 	//全体のTweenを管理する
    /// </summary>
    public class TweenManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it points to whichever manager woke last.
        /// </summary>
        public static TweenManager s_Instance;
        /// <summary>
        /// 	=== Var
        /// </summary>
        public List<TweenMonitor> listTween = new List<TweenMonitor>();	//全体のTween
        bool m_bIsTweening = false;

        public void Awake()
        {
            s_Instance = this;
        }

        public void OnDestroy()
        {
            s_Instance = null;
        }
        /// <summary>
        /// 	Update
        /// </summary>
        public void Update()
        {
            // Iterating a copy lets a monitor's update add or remove entries in listTween without
            // breaking this loop.
            List<TweenMonitor> listCopyTween = new List<TweenMonitor>();
            foreach (TweenMonitor pTween in this.listTween)
            {
                listCopyTween.Add(pTween);
            }
            // Cleared before polling, so the flag reflects only this frame: one monitor that still
            // reports change is enough to keep it true.
            m_bIsTweening = false;
            for (int a = 0; a < listCopyTween.Count; a++)
            {
                // A destroyed monitor compares equal to null in Unity and is skipped until its
                // OnDestroy removes it.
                if (listCopyTween[a] != null)
                {
                    listCopyTween[a].MainUpdate();

                    if (listCopyTween[a].IsTweening() == true)
                        m_bIsTweening = true;
                }
            }
            listCopyTween.Clear();
        }

        /// <summary>
        ///  Tween管理クラスに登録
        ///  登録されていない場合追加する。
        /// </summary>
        /// <param name="pMonitor"></param>
        public static void RegisterToManager(TweenMonitor pMonitor)
        {
            if (s_Instance != null)
            {
                // The Contains check keeps each monitor in the list once, even if registration is
                // repeated.
                if (!s_Instance.listTween.Contains(pMonitor))
                {
                    s_Instance.listTween.Add(pMonitor);
                }
            }
        }


        /// <summary>
        ///    Tween管理クラスから削除
        ///    登録されている場合削除する。
        /// </summary>
        /// <param name="pMonitor"></param>
        public static void UnregisterToManager(TweenMonitor pMonitor)
        {
            if (s_Instance != null)
            {
                if (s_Instance.listTween.Contains(pMonitor))
                {
                    s_Instance.listTween.Remove(pMonitor);
                }
            }
        }

        /// <summary>
        /// Iterates the live list; a monitor that destroys its game object during SkipTween stays
        /// listed until Unity runs the deferred destruction, so the list is unchanged while this
        /// loop runs.
        /// </summary>
        public static void SkipsAllTweenMonitors()
        {
            if (s_Instance != null)
            {
                for (int a = 0; a < s_Instance.listTween.Count; a++)
                {
                    s_Instance.listTween[a].SkipTween();
                }
            }
        }

        /// <summary>
        /// Returns the value from the last Update, so it lags by up to one frame and is false when
        /// no manager exists.
        /// </summary>
        public static bool IsTweening()
        {
            if (s_Instance == null)
                return false;

            return s_Instance.m_bIsTweening;
        }
    }
}
