/*
 * Fills one ranking-board row from a Data record: the rank through RankNumber, the score, the
 * school name with a suffix from SharedConstants, the team grade and the captain thumbnail. It
 * also sets own-row colors through every child ColorSwitcher, a rank-based background sprite, and
 * either the detail button or the "you" icon. SetData stores the record first, so the long-press
 * handler added in Start opens OrderCompositionScene additively with whichever record was set
 * last. Exceptions while filling are logged, and the row may then be only partly updated.
 */
using System;
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Opponent = Minerel.Model.EnemyOrder;
using GUI = Minerel.GUI;

namespace Minerel.Scene.RankingBoard
{
    public class RankingBoardItem : MonoBehaviour
    {
        /// <summary>
        /// A plain per-row record built by RankingBoardScene. isOwn marks the current player's row
        /// and drives the colors, the "you" icon and the hiding of the detail button.
        /// </summary>
        public class Data
        {
            public ulong userId;
            public int rank;
            public int score;
            public int teamGradeScore;
            public string schoolName;
            public int schoolSuffix;
            public Character captainCharacter;
            public bool isOwn;
            public Opponent enemyOrder;
            
        }

        [SerializeField, NotNull]
        RankNumber rankNumber = null;
        [SerializeField, NotNull]
        Text scoreText = null;
        [SerializeField, NotNull]
        Text schoolNameText = null;
        [SerializeField, NotNull]
        TeamEvaluation teamEvaluation = null;
        [SerializeField, NotNull]
        PrefabPresenter thumbnailPresenter = null;
        [SerializeField, NotNull]
        GameObject youIconObject = null;
        [SerializeField, NotNull]
        UnityEngine.UI.Image rankNumberBGImage = null;
        [SerializeField, NotNull]
        UnityEngine.UI.Button detailButton = null;
        [SerializeField]
        Sprite[] rankNumberBGSprite;

        /// <summary>
        /// Holds the last record passed to SetData, which may be null. The long-press handler reads
        /// it when pressed rather than when the handler is registered.
        /// </summary>
        Data data;
        void Start()
        {
            SerializeFieldTest.NotNullTest(this);

            // The closure reads the data field at press time, so later SetData calls change which
            // enemy order it opens.
            detailButton.OnLongPress(() =>
            {
                var argument = new OrderCompositionScene.Argument
                {
                    enemyOrder = data.enemyOrder,
                    fromSceme = OrderCompositionScene.Argument.FromScene.MatchConfimation,
                };
                GUI.SceneBase<OrderCompositionScene, OrderCompositionScene.Argument>.ChangeScene(argument, GUI.SceneOption.Additive);
            });
        }
        public void SetData(Data data)
        {
            this.data = data;
            // A null record is still stored, but the previous visuals stay as they were.
            if (data == null)
            {
                return;
            }

            try
            {
                rankNumber.SetNumber(data.rank);
                // As with ranks, a score of zero or below shows as "- ".
                scoreText.text = data.score <= 0 ? "- " : data.score.ToString();
                // An out-of-range suffix index yields null, and string concatenation treats null
                // as empty, so only the name shows.
                schoolNameText.text = data.schoolName + GetSchoolSuffix(data.schoolSuffix);
                teamEvaluation.SetImage(data.teamGradeScore);
                var character = data.captainCharacter;
                thumbnailPresenter.GetContent<CharacterListItem>(t =>
                {
                    t.SetCharacter(character);
                    t.SetConditionActive(false);
                });
                var colorSwitchers = GetComponentsInChildren<ColorSwitcher>();

                foreach (var c in colorSwitchers)
                {
                    c.SetMode(data.isOwn);
                }

                // The override is cleared when no sprite exists because SetData can run again on
                // the same row with another rank. Without the clear, the old background would
                // remain.
                var numberBg = GetRankNumberBGSprite(data.rank);
                if (numberBg)
                {
                    rankNumberBGImage.overrideSprite = numberBg;
                }
                else
                {
                    rankNumberBGImage.overrideSprite = null;
                }

                detailButton.gameObject.SetActive(!data.isOwn);
                youIconObject.SetActive(data.isOwn);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        Sprite GetRankNumberBGSprite(int number)
        {
            // Rank 1 maps to index 0; ranks outside the sprite array return null and show the
            // default background.
            return number>0 && number -1 < rankNumberBGSprite.Length ? rankNumberBGSprite[number - 1] : null;
        }

        /// <summary>
        /// Looks up the suffix text in the shared list. A missing list, or a negative or too-large
        /// index, gives null.
        /// </summary>
        string GetSchoolSuffix(int suffixIndex)
        {
            List<string> schoolSuffixes = SharedConstants.I.schoolSuffixes;
            return schoolSuffixes != null && suffixIndex >= 0 && suffixIndex < schoolSuffixes.Count
                ? schoolSuffixes[suffixIndex]
                : null;
        }
    }
}
