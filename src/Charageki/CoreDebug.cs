/*
 * Static logging helpers that prefix each message with a marker wrapped in a Unity rich-text color
 * tag, plus a simple session tally of taps and elapsed time. InitStatistics starts the tally,
 * CountUpTapping adds one per tap, and ShowStatistics prints the start and end times, elapsed
 * seconds and tap count.
 */
using System;
using UnityEngine;
using Minerel.GUI;

namespace Minerel.Charageki
{
    public class CoreDebug
    {
        /// <summary>
        /// ユーザの入力回数
        /// </summary>
        private static int inputCount;

        /// <summary>
        /// スクリプト実行開始時間
        /// </summary>
        private static DateTime startDateTime;

        public CoreDebug() { }

        // デバッグLOG
        public static void Log(string msg, string msgColor = "cyan")
        {
            // msgColor goes into the tag exactly as given, so either a color name or a hex code
            // such as #ff0000 can be passed.
            UnityEngine.Debug.Log("<color=" + msgColor + ">(●) </color>" + msg);
        }
        public static void LogWarning(string msg, string msgColor = "yellow")
        {
            UnityEngine.Debug.LogWarning("<color=" + msgColor + ">(▲) </color>" + msg);
        }
        public static void LogError(string msg, string msgColor = "red")
        {
            UnityEngine.Debug.LogError("<color=" + msgColor + ">(✖) </color>" + msg);
        }

        // 統計取りメソッド
        public static void InitStatistics()
        {
            inputCount = 0;
            // Without this call startDateTime keeps its default DateTime.MinValue, and
            // ShowStatistics would count elapsed time from that value.
            startDateTime = DateTime.Now;
        }

        public static void CountUpTapping()
        {
            inputCount = inputCount + 1;
        }

        public static void ShowStatistics()
        {
            DateTime finishDateTime = DateTime.Now;
            TimeSpan span = finishDateTime - startDateTime;

            // Elapsed seconds are rounded to one decimal with halves going away from zero, e.g.
            // 12.25 s is shown as 12.3.
            string debugLog = "<color=green>" +
                "==============================================================" + "\n" +
                "開始: " + startDateTime.ToString("HH時mm分ss秒") + "\n" +
                "終了: " + finishDateTime.ToString("HH時mm分ss秒") + "\n" +
                "経過: " + Math.Round(span.TotalSeconds, 1, MidpointRounding.AwayFromZero) + "秒" + "\n" +
                "tap: " + inputCount.ToString() + "回" + "\n" +
                "==============================================================" +
                "</color>";
            UnityEngine.Debug.Log(debugLog);
        }
    }
}
