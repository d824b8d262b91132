/*
 * Position vocabulary for the team model: enums for groups, positions, pitcher turns and extra
 * thumbnail numbers. Helpers map between them and fetch names, sprites and colours. Index values
 * double as sprite numbers in the path formats. PitcherTurn is a flag set whose bit positions line
 * up with pitcherTurnNames and GetPitcherTurnByIndex.
 */
using System;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.Model
{
    public static class Position
    {
        public enum Group
        {
            /// <summary>
            /// None and All sit outside the four real groups. GetGroup returns None for Bench, and
            /// All serves as the show-everything filter.
            /// </summary>
            None = -1,

            Pitcher,
            Catcher,
            Infielder,
            Outfielder,

            // 絞り込みの「すべて」
            All,
        }

        public enum Index
        {
            None = -1,

            /// <summary>
            /// Bench is 0, so Pitcher to Right run 1 to 9, and Starting, Receiver and Closer take
            /// 10 to 12.
            /// </summary>
            Bench = 0,
            Pitcher,
            Catcher,
            First,
            Second,
            Third,
            ShortStop,
            Left,
            Center,
            Right,
            //Pitcherと重複
            Starting,
            Receiver,
            Closer
        }

        /// <summary>
        /// Bit flags, so turns can combine: Starter | Relief is 3.
        /// </summary>
        [Flags]
        public enum PitcherTurn
        {
            None    = 0,
            Starter = 1,
            Relief  = 2,
            Stopper = 4,
        }
        public enum StuffIndex {
            /// <summary>
            /// StuffIndex continues the numbering after Closer (12), so these icons share the
            /// position sprite path format.
            /// </summary>
            LevelUp = 13,
            Awakening = 14,
            Sell = 15,
            Skill = 16
        }


        public const int BENCH_MEMBER_BATTING_ORDER = 10;
        private static readonly string[] pitcherTurnNames = new string[]{ "先発", "中継ぎ", "抑え" };

        /// <summary>
        /// The eight fielding positions, Catcher through Right; Bench and the pitcher positions are
        /// left out.
        /// </summary>
        public static readonly Position.Index[] FielderIndices = new Position.Index[]
        {
            Position.Index.Catcher, Position.Index.First,Position.Index.Second,Position.Index.Third,Position.Index.ShortStop,Position.Index.Left,Position.Index.Center,Position.Index.Right
        };

        #region 見た目

        private const string POSITION_SPRITE_PATH = "thum_special_position_icon{0}";
        private const string POSITIONLABEL_SPRITE_PATH = "Character/Position/Label{0}";

        public static string GetPositionName(Position.PitcherTurn pitherTurn)
        {
            for (int i = 0; i < pitcherTurnNames.Length; i++)
            {
                // Matches only single flags, where bit i selects name i, so Relief (1 << 1) gives
                // the second name. A combined value such as 3 matches none and returns an empty
                // string.
                if (pitherTurn == (PitcherTurn)(1 << i))
                    return pitcherTurnNames[i];
            }

            return string.Empty;
        }

        // カード見た目用
        public static Sprite GetPositionSprite(Position.Index position)
        {
            // Fills the number into the format, so Catcher (2) asks for
            // thum_special_position_icon2.
            return IconAtlasManager.I.GetCardThumbnailParts(string.Format(POSITION_SPRITE_PATH, (int)position));
        }
        public static Sprite GetStuffPositionSprite(Position.StuffIndex position) {
            return IconAtlasManager.I.GetCardThumbnailParts(string.Format(POSITION_SPRITE_PATH, (int)position));
        }
        /// <summary>
        /// マスタ画面ポジション選択用
        /// </summary>
        public static Sprite GetPositionLabelSprite(Position.Index position)
        {
            return ResourceManager.I.LoadObject<Sprite>(string.Format(POSITIONLABEL_SPRITE_PATH, (int)position));
        }

        /// <summary>
        /// ポジションの属性色をかえス.
        /// </summary>
        public static Color GetPositionColor(this Group group)
        {
            switch (group)
            {
                case Group.Pitcher: return new Color(1f, 0.2f, 0.2f, 1f);
                case Group.Catcher: return new Color(0f, 0.6f, 1f, 1f);
                case Group.Infielder: return new Color(1f, 0.8f, 0f, 1f);
                case Group.Outfielder: return new Color(0.211764708f, 0.8f, 0f, 1f);
            }

            return Color.white;
        }
        #endregion 見た目

        /// <summary>
        /// ポジションのカテゴリを取得.
        /// </summary>
        public static Position.Group GetGroup(this Position.Index index)
        {
            // Starting, Receiver and Closer belong to the Pitcher group along with Pitcher itself;
            // Bench, None and other values give Group.None.
            switch (index)
            {
                case Index.Starting:
                case Index.Receiver:
                case Index.Closer:
                case Index.Pitcher:     return Position.Group.Pitcher;
                case Index.Catcher:     return Position.Group.Catcher;
                case Index.First:
                case Index.Second:
                case Index.Third:
                case Index.ShortStop:   return Position.Group.Infielder;
                case Index.Left:
                case Index.Center:
                case Index.Right:       return Position.Group.Outfielder;
            }

            return Position.Group.None;
        }

        public static PitcherTurn GetPitcherTurnByIndex(int index)
        {
            // Indices 0, 1 and 2 give Starter, Relief and Stopper, matching the order of
            // pitcherTurnNames.
            return (PitcherTurn)(1 << index);
        }
        public static Index GetIndexByPitcherTurn(PitcherTurn pitcherturn)
        {
            // Checks bits in priority order Starter, Relief, Stopper, so Relief | Stopper (6) maps
            // to Receiver and None maps to plain Pitcher.
            if ((pitcherturn & PitcherTurn.Starter) > 0)
                return Index.Starting;
            else if ((pitcherturn & PitcherTurn.Relief) > 0)
                return Index.Receiver;
            else if ((pitcherturn & PitcherTurn.Stopper) > 0)
                return Index.Closer;
            else
                return Index.Pitcher;
        }
    }
}
