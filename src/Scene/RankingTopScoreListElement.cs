/*
 * Shows one row of the high score list: an ordinal heading from the slot number, then either the
 * score or a hyphen, followed by the localized score unit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

using Debug = UnityEngine.Debug;

namespace Minerel.Scene
{
    public class RankingTopScoreListElement : MonoBehaviour
    {
        #region Field
        [NotNull]
        [SerializeField]
        private Text headText;
        [NotNull]
        [SerializeField]
        private Text textScorePt;

        #endregion

        private void Start()
        {
            // Runs the project's serialized field test on this component when the row starts.
            SerializeFieldTest.NotNullTest(this);
        }

        public void SetParams(int headNum, int score)
        {
            try{
                // Exceptions are caught and logged here, so a failing row does not stop the
                // caller's loop.
                headText.text = RankingCommon.Ordinal(headNum);
                textScorePt.text = score.ToString()+Localize.I.Get("RankingScoreUnit");
            }catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            
        }
        
        public void SetParamHyphen(int headNum)
        {
            try{
                headText.text = RankingCommon.Ordinal(headNum);
                textScorePt.text = "- " + Localize.I.Get("RankingScoreUnit");
            }catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
