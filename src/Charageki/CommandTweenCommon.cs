/*
 * Maps the easing and loop names written in scripts to DOTween values for the rotate and scale
 * commands. One shared instance is created on first request and then reused, and both lookups
 * return a fixed default instead of failing when a name is not in the table.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Minerel.Charageki
{
    public class CommandTweenCommon
    {
        /// <summary>
        /// Created lazily by GetInstance and kept for the rest of the program.
        /// </summary>
        private static CommandTweenCommon instance = null;

        /// <summary>
        /// Keys are case-sensitive; only these three spellings are recognised.
        /// </summary>
        private Dictionary<string, LoopType> loopTypeDictionary = new Dictionary<string, LoopType>
        {
            { "Restart", LoopType.Restart },
            { "Yoyo", LoopType.Yoyo },
            { "Incremental", LoopType.Incremental },
        };

        /// <summary>
        /// Holds the 31 supported names; each one is spelled exactly as its DOTween member, so a
        /// script writes, for example, "InOutBack".
        /// </summary>
        private Dictionary<string, Ease> easeDictionary = new Dictionary<string, Ease> {
            {"InSine", Ease.InSine },
            {"OutSine", Ease.OutSine },
            {"InOutSine", Ease.InOutSine },
            {"InQuad", Ease.InQuad },
            {"OutQuad", Ease.OutQuad },
            {"InOutQuad", Ease.InOutQuad },
            {"InCubic", Ease.InCubic },
            {"OutCubic", Ease.OutCubic },
            {"InOutCubic", Ease.InOutCubic },
            {"InQuart", Ease.InQuart },
            {"OutQuart", Ease.OutQuart },
            {"InOutQuart", Ease.InOutQuart },
            {"InQuint", Ease.InQuint },
            {"OutQuint", Ease.OutQuint },
            {"InOutQuint", Ease.InOutQuint },
            {"InExpo", Ease.InExpo },
            {"OutExpo", Ease.OutExpo },
            {"InOutExpo", Ease.InOutExpo },
            {"InCirc", Ease.InCirc },
            {"OutCirc", Ease.OutCirc },
            {"InOutCirc", Ease.InOutCirc },
            {"InBack", Ease.InBack },
            {"OutBack", Ease.OutBack },
            {"InOutBack", Ease.InOutBack },
            {"InElastic", Ease.InElastic },
            {"OutElastic", Ease.OutElastic },
            {"InOutElastic", Ease.InOutElastic },
            {"InBounce", Ease.InBounce },
            {"OutBounce", Ease.OutBounce },
            {"InOutBounce", Ease.InOutBounce },
            {"Linear", Ease.Linear },
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommandTweenCommon()
        {

        }

        /// <summary>
        /// The first call creates the instance and every later call returns that same object.
        /// </summary>
        public static CommandTweenCommon GetInstance()
        {
            if (instance == null)
            {
                instance = new CommandTweenCommon();
            }

            return instance;
        }

        /// <summary>
        /// ループタイプを取得
        /// </summary>
        /// <param name="value">スクリプト上のループタイプ</param>
        /// <returns>LoopType:ループタイプ</returns>
        public LoopType GetLoopType(string value)
        {
            // Restart is returned for any name not in the table, which matches the default the
            // commands use themselves.
            LoopType loopType = LoopType.Restart;

            // ContainsKey throws on a null key, so callers must pass a non-null string.
            if (loopTypeDictionary.ContainsKey(value) == true)
            {
                loopType = loopTypeDictionary[value];
            }

            return loopType;
        }

        /// <summary>
        /// 変移タイプを取得
        /// </summary>
        /// <param name="value">スクリプト上の変移タイプ</param>
        /// <returns>Ease:変移タイプ</returns>
        public Ease GetEase(string value)
        {
            // OutQuad is the fallback, so a misspelled "outelastic" gives OutQuad and not the
            // commands' own OutElastic default.
            Ease ease = Ease.OutQuad;

            if (easeDictionary.ContainsKey(value) == true)
            {
                ease = easeDictionary[value];
            }

            return ease;
        }
    }
}
