/*
 * Shows a pitcher's best pitch and up to two other breaking balls as titles from the BreakingBall
 * master, with "-" for any empty slot. Non-pitchers return before any text is changed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class BreakingBallDetail : MonoBehaviour
    {
        const string NoDataString = "-";

        [SerializeField]
        private Text specialBall;

        [SerializeField]
        private Text breakingBall1;

        [SerializeField]
        private Text breakingBall2;

        /// <summary>
        /// Holds the last character passed to Set, even for non-pitchers.
        /// </summary>
        public Character Model { get; set; }

        public void Set(Character charaModel)
        {
            Model = charaModel;
            if (Model.IsPitcher() == false)
            {
                return;
            }

            var sp = Model.GetBestPitch();
            if (sp == null )
            {
                SetBreakingBallText(null, specialBall);
            }
            SetBreakingBallText(sp, specialBall);

            var texts = new List<Text>() { breakingBall1, breakingBall2 };
            // Removes the best pitch so it is not listed twice. For balls A, B and C with best B,
            // the slots get A and C; with only one other ball, the second slot shows "-".
            var extractBreakingBalls = Model.BreakingBalls.Where(b => b != sp).ToList();
            for ( var i = 0; i < texts.Count; i++)
            {
                var breakingBall = (i < extractBreakingBalls.Count) ? extractBreakingBalls[i] : null;
                SetBreakingBallText(breakingBall, texts[i]);
            }
        }

        private void SetBreakingBallText(BreakingBall breakingBall, Text breakingBallTitle)
        {
            if (breakingBall == null)
            {
                breakingBallTitle.text = NoDataString;
                return;
            }

            // A ball whose id has no master row also shows "-".
            var breakingBallMaster = Manager.Master.BreakingBall.Get(breakingBall.breakingBallId);
            if (breakingBallMaster != null)
            {
                breakingBallTitle.text = breakingBallMaster.title;
            }
            else
            {
                breakingBallTitle.text = NoDataString;
            }
        }
    }
}
