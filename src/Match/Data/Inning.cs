/*
 * Holds one half-inning of a match as an ordered list of at-bats, derives score and lead state
 * from the first and last at-bats, and picks one at-bat plus an animation scene to show for it.
 * With atBats filled, SelectAnimationAtBat branches on whose turn it is and on the lead at the
 * first at-bat, then writes animationAtBat and animationScene. CanPickup, CanCutin and
 * CanAnnouncement read those two fields together with animationType. PointAtSequence reports the
 * runs to display for the current sequence step.
 */
using System.Collections.Generic;
using System.Linq;

namespace Minerel.Match.Data
{
    /// <summary>
    /// Every property below is recomputed from the public fields on each read; nothing derived is
    /// cached.
    /// </summary>
    [System.Serializable]
    public class Inning
    {
        /// <summary>
        /// Inning number; IsWalkOff compares it with 9 and IsCalledGame passes it to
        /// MatchCommon.IsCalledGame.
        /// </summary>
        public int number;
        /// <summary>
        /// Runs for the inning as PointAtEnd reports them; the constructor sets it to zero and
        /// nothing in this class changes it afterwards.
        /// </summary>
        public int point;
        /// <summary>
        /// True for the top half; false marks the bottom half, which IsNoAfter and IsWalkOff test
        /// for.
        /// </summary>
        public bool topFlag;
        /// <summary>
        /// Chooses between the offense and defense selection rules in SelectAnimationAtBat, and
        /// changes which scenes CanCutin accepts.
        /// </summary>
        public bool isPlayerTurn;
        /// <summary>
        /// At-bats in play order. Order matters: the first one's before-situation is
        /// StartSituation, the last one's after-situation is EndSituation, and the selectors pick
        /// either the earliest or the latest match depending on the branch.
        /// </summary>
        public List<AtBat> atBats = new List<AtBat>();
        /// <summary>
        /// Must equal Announce for CanPickup, CanCutin or CanAnnouncement to return true; nothing
        /// in this class sets it.
        /// </summary>
        public AnimationType animationType;
        /// <summary>
        /// Set by SelectAnimationAtBat, which never clears it first: some paths assign only
        /// animationAtBat, or nothing at all, and then the scene from an earlier call stays.
        /// </summary>
        public AnimationScene animationScene;
        /// <summary>
        /// The at-bat the animation is built around; PointAtBeforeAnimation and
        /// PointAtAfterAnimation measure runs up to it and report 0 while it is null.
        /// </summary>
        public AtBat animationAtBat;
        /// <summary>
        /// Step that PointAtSequence switches on.
        /// </summary>
        public Sequence sequence;

        /// <summary>
        /// Starts at zero runs with an empty at-bat list; the animation fields keep their defaults
        /// until SelectAnimationAtBat runs.
        /// </summary>
        public Inning(int num, bool isTop, bool isPlayer)
        {
            this.number = num;
            point = 0;
            this.topFlag = isTop;
            this.isPlayerTurn = isPlayer;
        }

        public bool IsTop { get { return topFlag; } }

        public bool IsPlayerTurn { get { return isPlayerTurn; } }

        /// <summary>
        /// 回裏が始まっていない状態かどうか
        /// </summary>
        public bool IsNoAfter { get { return !topFlag && atBats.Count == 0; } }

        /// <summary>
        /// True only for the bottom of the 9th when the last at-bat ended with fewer than three
        /// outs. An inning numbered 10 or more never counts, because the test is equality with 9.
        /// </summary>
        public bool IsWalkOff { get { return number == 9 && !topFlag && EndSituation.outCount < 3; } }

        /// <summary>
        /// Delegates to MatchCommon.IsCalledGame with the inning number and both scores taken from
        /// the last at-bat's after-situation.
        /// </summary>
        public bool IsCalledGame { get { return MatchCommon.IsCalledGame(number, EndSituation.playerScore, EndSituation.rivalScore); } }

        /// <summary>
        /// Runs to display for the current step: 0 at Start, runs up to the chosen at-bat before
        /// and after its animation, and the stored point at End; an undefined sequence value falls
        /// back to End.
        /// </summary>
        public int PointAtSequence
        {
            get
            {
                switch (sequence)
                {
                    case Sequence.Start: return PointAtStart;
                    case Sequence.BeforeAnimation: return PointAtBeforeAnimation;
                    case Sequence.AfterAnimation: return PointAtAfterAnimation;
                    case Sequence.End: return PointAtEnd;
                    default: return PointAtEnd;
                }
            }
        }

        public int PointAtStart { get { return 0; } }

        /// <summary>
        /// Runs gained from the inning's start up to the moment the chosen at-bat began. Example:
        /// StartSituation.Score 3 and the at-bat's before-situation Score 5 give 2.
        /// </summary>
        public int PointAtBeforeAnimation { get { return animationAtBat == null ? 0 : animationAtBat.beforeGameSituation.Score - StartSituation.Score; } }

        /// <summary>
        /// Same measure taken after the chosen at-bat, so its own runs are included: start 3,
        /// before 5, after 7 gives 4 here against 2 above.
        /// </summary>
        public int PointAtAfterAnimation { get { return animationAtBat == null ? 0 : animationAtBat.afterGameSituation.Score - StartSituation.Score; } }

        /// <summary>
        /// Unlike the two properties above, this reads the stored point field instead of comparing
        /// situations.
        /// </summary>
        public int PointAtEnd { get { return point; } }

        /// <summary>
        /// Situation before the first at-bat, or null when no at-bat has been added; every AtStart
        /// property below treats null as not winning, not losing, not drawing and a difference of
        /// 0.
        /// </summary>
        public GameSituation StartSituation
        {
            get
            {
                AtBat atBat = atBats.FirstOrDefault();
                return atBat == null ? null : atBat.beforeGameSituation;
            }
        }

        /// <summary>
        /// Situation after the last at-bat, or null for an empty list, with the same null handling
        /// in the AtEnd properties.
        /// </summary>
        public GameSituation EndSituation
        {
            get
            {
                AtBat atBat = atBats.LastOrDefault();
                return atBat == null ? null : atBat.afterGameSituation;
            }
        }

        public bool IsPlayerWinningAtStart { get { return StartSituation != null && StartSituation.IsPlayerWinning; } }

        public bool IsPlayerLosingAtStart { get { return StartSituation != null && StartSituation.IsPlayerLosing; } }

        public bool IsPlayerDrawingAtStart { get { return StartSituation != null && StartSituation.IsPlayerDrawing; } }

        /// <summary>
        /// Returns 0 both for an empty inning and for a start whose PointDiff is 0, so this value
        /// alone cannot tell those apart.
        /// </summary>
        public int PointDiffAtStart { get { return StartSituation == null ? 0 : StartSituation.PointDiff; } }

        public bool IsPlayerWinningAtEnd { get { return EndSituation != null && EndSituation.IsPlayerWinning; } }

        public bool IsPlayerLosingAtEnd { get { return EndSituation != null && EndSituation.IsPlayerLosing; } }

        public bool IsPlayerDrawingAtEnd { get { return EndSituation != null && EndSituation.IsPlayerDrawing; } }

        public int PointDiffAtEnd { get { return EndSituation == null ? 0 : EndSituation.PointDiff; } }

        /// <summary>
        /// False on an empty list; otherwise compares only the overall Score before the first and
        /// after the last at-bat, without looking at the at-bats in between.
        /// </summary>
        public bool IsScored { get { return StartSituation != null && EndSituation != null && EndSituation.Score > StartSituation.Score; } }

        /// <summary>
        /// 追い付いたかどうか
        /// </summary>
        public bool IsEqualized { get { return IsPlayerLosingAtStart && IsPlayerDrawingAtEnd; } }

        /// <summary>
        /// 逆転したかどうか
        /// </summary>
        public bool IsReversed { get { return IsPlayerLosingAtStart && IsPlayerWinningAtEnd; } }

        /// <summary>
        /// 凡退のみかどうか
        /// </summary>
        public bool IsRetired {
            get
            {
                // An inning with no at-bats counts as retired, since the count is then 0; any
                // single hit or walk makes it false.
                var counterHit = atBats.Where(a => (a.IsHit || a.IsWalk)).Count();
                return counterHit == 0;
            }
        }

        /// <summary>
        /// Results reflect only the at-bats present when it is called, since every rule reads
        /// atBats and the start and end situations.
        /// </summary>
        public void SelectAnimationAtBat()
        {
            if (isPlayerTurn)
            {
                SelectOffenseAnimationAtBat();
            }
            else
            {
                SelectDefenseAnimationAtBat();
            }
        }

        /// <summary>
        /// Offense rules. An at-bat flagged as the first point wins over everything; otherwise the
        /// branch is chosen by the lead at the first at-bat.
        /// </summary>
        private void SelectOffenseAnimationAtBat()
        {
            // A returned true ends selection even when the first-point at-bat matched no hit type
            // and the scene was left unchanged.
            if (SetFirstPointAnimationAtBat())
                return;

            // With a lead, the earliest qualifying at-bat is used: home run, then scoring triple,
            // then scoring double, then the first scoring at-bat. A scoring single has no scene of
            // its own here and falls through to Score.
            if (IsPlayerWinningAtStart) // 勝ってる時
            {
                if (IsScored) // 追加得点した時
                {
                    var targetAtBat = atBats.FirstOrDefault((a) => a.IsHomeRun);
                    if (targetAtBat != null)
                    {
                        animationAtBat = targetAtBat;
                        animationScene = AnimationScene.HomeRun;
                        return;
                    }

                    targetAtBat = atBats.FirstOrDefault((a) => a.IsScored && a.IsTriple);
                    if (targetAtBat != null)
                    {
                        animationAtBat = targetAtBat;
                        animationScene = AnimationScene.Triple;
                        return;
                    }

                    targetAtBat = atBats.FirstOrDefault((a) => a.IsScored && a.IsDouble);
                    if (targetAtBat != null)
                    {
                        animationAtBat = targetAtBat;
                        animationScene = AnimationScene.Double;
                        return;
                    }

                    animationAtBat = atBats.FirstOrDefault((a) => a.IsScored);
                    animationScene = AnimationScene.Score;
                }
                else // 得点なし
                {
                    // No added run: the last at-bat in the list is shown with the Retire scene.
                    animationAtBat = atBats.LastOrDefault();
                    if (animationAtBat != null)
                    {
                        animationScene = AnimationScene.Retire;
                    }
                }
            }
            else if (IsPlayerDrawingAtStart || PointDiffAtStart == 1) // 同点か１点差の時
            {
                // Reached only when the player was not winning at start, so a tie or a start with
                // PointDiffAtStart equal to 1 lands here. Tying or go-ahead runs take priority
                // over any other scoring.
                if (SetEqualizedOrReversedAnimationAtBat())
                    return;

                if (IsScored) // 得点した時
                {
                    // Unlike the leading case, the latest qualifying at-bat is used, and a scoring
                    // single gets its own scene before the Score fallback.
                    AtBat targetAtBat = atBats.LastOrDefault((a) => a.IsHomeRun);
                    if (targetAtBat != null)
                    {
                        animationAtBat = targetAtBat;
                        animationScene = AnimationScene.HomeRun;
                        return;
                    }

                    targetAtBat = atBats.LastOrDefault((a) => a.IsScored && a.IsTriple);
                    if (targetAtBat != null)
                    {
                        animationAtBat = targetAtBat;
                        animationScene = AnimationScene.Triple;
                        return;
                    }

                    targetAtBat = atBats.LastOrDefault((a) => a.IsScored && a.IsDouble);
                    if (targetAtBat != null)
                    {
                        animationAtBat = targetAtBat;
                        animationScene = AnimationScene.Double;
                        return;
                    }

                    targetAtBat = atBats.LastOrDefault((a) => a.IsScored && a.IsSingle);
                    if (targetAtBat != null)
                    {
                        animationAtBat = targetAtBat;
                        animationScene = AnimationScene.Single;
                        return;
                    }

                    // Reached when no scoring at-bat is a home run, triple, double or single.
                    animationAtBat = atBats.LastOrDefault((a) => a.IsScored);
                    animationScene = AnimationScene.Score;
                }
                else // 得点なし
                {
                    // No runs: with runners left on base at the end the last at-bat is shown as
                    // Out, otherwise as Retire.
                    if (EndSituation != null && EndSituation.NumOfBaseRunner > 0)
                    {
                        animationAtBat = atBats.LastOrDefault();
                        animationScene = AnimationScene.Out;
                    }
                    else
                    {
                        animationAtBat = atBats.LastOrDefault();
                        if (animationAtBat != null)
                        {
                            animationScene = AnimationScene.Retire;
                        }
                    }
                }
            }
            else if (PointDiffAtStart >= 2 && PointDiffAtStart <= 4) // 負けてて２点以上，４点以内の差の時
            {
                // PointDiffAtStart from 2 to 4 while neither winning nor tied at start: tying or
                // go-ahead runs come first.
                if (SetEqualizedOrReversedAnimationAtBat())
                    return;

                // Next, the earliest out made when the situation before it offered a tying or
                // go-ahead chance, then the first scoring at-bat, then the last at-bat as Retire.
                var targetAtBat = atBats.FirstOrDefault((a) => (a.beforeGameSituation.IsEqualChance || a.beforeGameSituation.IsReversalChance) && a.IsOut);
                if (targetAtBat != null)
                {
                    animationAtBat = targetAtBat;
                    animationScene = AnimationScene.Out;
                }
                else if (IsScored)
                {
                    animationAtBat = atBats.FirstOrDefault((a) => a.IsScored);
                    animationScene = AnimationScene.Score;
                }
                else
                {
                    animationAtBat = atBats.LastOrDefault();
                    if (animationAtBat != null)
                    {
                        animationScene = AnimationScene.Retire;
                    }
                }
            }
            else
            {
                // Any other start, such as a difference of 5 or more or an empty at-bat list,
                // follows the same steps as the two-to-four branch. With no at-bats every search
                // returns null, so animationAtBat ends null and the scene is unchanged.
                if (SetEqualizedOrReversedAnimationAtBat())
                    return;

                var targetAtBat = atBats.FirstOrDefault((a) => (a.beforeGameSituation.IsEqualChance || a.beforeGameSituation.IsReversalChance) && a.IsOut);
                if (targetAtBat != null)
                {
                    animationAtBat = targetAtBat;
                    animationScene = AnimationScene.Out;
                }
                else if (IsScored)
                {
                    animationAtBat = atBats.FirstOrDefault((a) => a.IsScored);
                    animationScene = AnimationScene.Score;
                }
                else
                {
                    animationAtBat = atBats.LastOrDefault();
                    if (animationAtBat != null)
                    {
                        animationScene = AnimationScene.Retire;
                    }
                }
            }
        }

        /// <summary>
        /// Defense rules, chosen by the lead at the start. With no at-bats none of the three lead
        /// checks holds, so nothing after the first-point check is assigned.
        /// </summary>
        private void SelectDefenseAnimationAtBat()
        {
            if (SetFirstPointAnimationAtBat())
                return;

            if (IsPlayerDrawingAtStart) // 同点時
            {
                // A tie and a one-run lead share the same helper.
                SetDefenseAnimationDrawingOrWinningOnePointDiff();
            }
            else if (IsPlayerWinningAtStart) // 勝ってる時
            {
                if (PointDiffAtStart == 1)
                {
                    SetDefenseAnimationDrawingOrWinningOnePointDiff();
                }
                else if (PointDiffAtStart >= 2 && PointDiffAtStart <= 4)
                {
                    // Lead of two to four: same chance-out and scoring steps as the offense, but a
                    // half with no runs and no such out is shown as Retire or None with equal
                    // odds.
                    if (SetEqualizedOrReversedAnimationAtBat())
                        return;

                    var targetAtBat = atBats.FirstOrDefault((a) => (a.beforeGameSituation.IsEqualChance || a.beforeGameSituation.IsReversalChance) && a.IsOut);
                    if (targetAtBat != null)
                    {
                        animationAtBat = targetAtBat;
                        animationScene = AnimationScene.Out;
                    }
                    else if (IsScored)
                    {
                        animationAtBat = atBats.FirstOrDefault((a) => a.IsScored);
                        animationScene = AnimationScene.Score;
                    }
                    else
                    {
                        animationAtBat = atBats.LastOrDefault();
                        if (animationAtBat != null)
                        {
                            // Range with integer arguments excludes the upper bound, so it returns
                            // 0 or 1 and each scene is picked half the time.
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                animationScene = AnimationScene.Retire;
                            }
                            else
                            {
                                animationScene = AnimationScene.None;
                            }
                        }
                    }
                }
                else
                {
                    // Any larger lead, such as five or more runs: same steps, except a half with
                    // no runs and no chance-out always gets None.
                    if (SetEqualizedOrReversedAnimationAtBat())
                        return;

                    var targetAtBat = atBats.FirstOrDefault((a) => (a.beforeGameSituation.IsEqualChance || a.beforeGameSituation.IsReversalChance) && a.IsOut);
                    if (targetAtBat != null)
                    {
                        animationAtBat = targetAtBat;
                        animationScene = AnimationScene.Out;
                    }
                    else if (IsScored)
                    {
                        animationAtBat = atBats.FirstOrDefault((a) => a.IsScored);
                        animationScene = AnimationScene.Score;
                    }
                    else
                    {
                        animationAtBat = atBats.LastOrDefault();
                        if (animationAtBat != null)
                        {
                            animationScene = AnimationScene.None;
                        }
                    }
                }
            }
            else if (IsPlayerLosingAtStart) // 負けてる時
            {
                // Behind by one or two: the earliest home run, scoring triple, scoring double or
                // scoring at-bat, with a scoring single again falling to Score; no runs gives
                // Retire.
                if (PointDiffAtStart == 1 || PointDiffAtStart == 2)
                {
                    if (IsScored) // 得点した時
                    {
                        var targetAtBat = atBats.FirstOrDefault((a) => a.IsHomeRun);
                        if (targetAtBat != null)
                        {
                            animationAtBat = targetAtBat;
                            animationScene = AnimationScene.HomeRun;
                            return;
                        }

                        targetAtBat = atBats.FirstOrDefault((a) => a.IsScored && a.IsTriple);
                        if (targetAtBat != null)
                        {
                            animationAtBat = targetAtBat;
                            animationScene = AnimationScene.Triple;
                            return;
                        }

                        targetAtBat = atBats.FirstOrDefault((a) => a.IsScored && a.IsDouble);
                        if (targetAtBat != null)
                        {
                            animationAtBat = targetAtBat;
                            animationScene = AnimationScene.Double;
                            return;
                        }

                        animationAtBat = atBats.FirstOrDefault((a) => a.IsScored);
                        animationScene = AnimationScene.Score;
                    }
                    else // 得点なし
                    {
                        animationAtBat = atBats.LastOrDefault();
                        if (animationAtBat != null)
                        {
                            animationScene = AnimationScene.Retire;
                        }
                    }
                }
                else
                {
                    // Larger deficit: the latest qualifying at-bat is used instead, and with no
                    // runs the last at-bat gets None.
                    if (IsScored)
                    {
                        AtBat targetAtBat = atBats.LastOrDefault((a) => a.IsHomeRun);
                        if (targetAtBat != null)
                        {
                            animationAtBat = targetAtBat;
                            animationScene = AnimationScene.HomeRun;
                            return;
                        }

                        targetAtBat = atBats.LastOrDefault((a) => a.IsScored && a.IsTriple);
                        if (targetAtBat != null)
                        {
                            animationAtBat = targetAtBat;
                            animationScene = AnimationScene.Triple;
                            return;
                        }

                        targetAtBat = atBats.LastOrDefault((a) => a.IsScored && a.IsDouble);
                        if (targetAtBat != null)
                        {
                            animationAtBat = targetAtBat;
                            animationScene = AnimationScene.Double;
                            return;
                        }

                        animationAtBat = atBats.LastOrDefault((a) => a.IsScored);
                        animationScene = AnimationScene.Score;
                    }
                    else
                    {
                        animationAtBat = atBats.LastOrDefault();
                        animationScene = AnimationScene.None;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the earliest at-bat flagged IsFirstPoint and returns true whenever one exists; the
        /// scene is set for a home run or a scoring triple, double, single or plain scoring play.
        /// </summary>
        private bool SetFirstPointAnimationAtBat()
        {
            var targetAtBat = atBats.FirstOrDefault((a) => a.IsFirstPoint);
            if (targetAtBat != null)
            {
                animationAtBat = targetAtBat;
                if (targetAtBat.IsHomeRun)
                {
                    animationScene = AnimationScene.HomeRun;
                    return true;
                }
                else if (targetAtBat.IsScored && targetAtBat.IsTriple)
                {
                    animationScene = AnimationScene.Triple;
                    return true;
                }
                else if (targetAtBat.IsScored && targetAtBat.IsDouble)
                {
                    animationScene = AnimationScene.Double;
                    return true;
                }
                else if (targetAtBat.IsScored && targetAtBat.IsSingle)
                {
                    animationScene = AnimationScene.Single;
                }
                else if (targetAtBat.IsScored)
                {
                    animationScene = AnimationScene.Score;
                }
                // Reached for a single, a plain scoring play or no scoring type at all; in the
                // last case animationAtBat is changed but animationScene keeps its prior value.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shared by the defense tie and one-run-lead cases: tying or go-ahead runs first, then the
        /// latest home run, scoring triple, double, single or scoring at-bat; without runs, Out if
        /// runners remain on base, else Retire.
        /// </summary>
        private void SetDefenseAnimationDrawingOrWinningOnePointDiff()
        {
            if (SetEqualizedOrReversedAnimationAtBat())
                return;

            if (IsScored) // 失点した時
            {
                AtBat targetAtBat = atBats.LastOrDefault((a) => a.IsHomeRun);
                if (targetAtBat != null)
                {
                    animationAtBat = targetAtBat;
                    animationScene = AnimationScene.HomeRun;
                    return;
                }

                targetAtBat = atBats.LastOrDefault((a) => a.IsScored && a.IsTriple);
                if (targetAtBat != null)
                {
                    animationAtBat = targetAtBat;
                    animationScene = AnimationScene.Triple;
                    return;
                }

                targetAtBat = atBats.LastOrDefault((a) => a.IsScored && a.IsDouble);
                if (targetAtBat != null)
                {
                    animationAtBat = targetAtBat;
                    animationScene = AnimationScene.Double;
                    return;
                }

                targetAtBat = atBats.LastOrDefault((a) => a.IsScored && a.IsSingle);
                if (targetAtBat != null)
                {
                    animationAtBat = targetAtBat;
                    animationScene = AnimationScene.Single;
                    return;
                }

                animationAtBat = atBats.LastOrDefault((a) => a.IsScored);
                animationScene = AnimationScene.Score;
            }
            else // 失点なし
            {
                if (EndSituation != null && EndSituation.NumOfBaseRunner > 0)
                {
                    animationAtBat = atBats.LastOrDefault();
                    animationScene = AnimationScene.Out;
                }
                else
                {
                    animationAtBat = atBats.LastOrDefault();
                    if (animationAtBat != null)
                    {
                        animationScene = AnimationScene.Retire;
                    }
                }
            }
        }

        /// <summary>
        /// Gated on IsScored so no search runs when the inning's score did not rise; then takes the
        /// earliest at-bat marked IsEqualized or IsReversed and sets its scene with the same ladder
        /// as the first-point helper, returning true even when no scoring type matched.
        /// </summary>
        private bool SetEqualizedOrReversedAnimationAtBat()
        {
            if (!IsScored)
                return false;

            var targetAtBat = atBats.FirstOrDefault((a) => a.IsEqualized || a.IsReversed);
            if (targetAtBat != null)
            {
                animationAtBat = targetAtBat;
                if (targetAtBat.IsHomeRun)
                {
                    animationScene = AnimationScene.HomeRun;
                    return true;
                }
                else if (targetAtBat.IsScored && targetAtBat.IsTriple)
                {
                    animationScene = AnimationScene.Triple;
                    return true;
                }
                else if (targetAtBat.IsScored && targetAtBat.IsDouble)
                {
                    animationScene = AnimationScene.Double;
                    return true;
                }
                else if (targetAtBat.IsScored && targetAtBat.IsSingle)
                {
                    animationScene = AnimationScene.Single;
                }
                else if (targetAtBat.IsScored)
                {
                    animationScene = AnimationScene.Score;
                }
                return true;
            }
            return false;
        }

        //========== Pickup関係 ==========
        public bool CanPickup
        {
            get
            {
                // All three Can properties require the Announce type before looking at the scene.
                if (animationType != AnimationType.Announce)
                {
                    return false;
                }

                // Both sides accept the same five scenes, so whose turn it is does not change the
                // result; Score, Retire and None never qualify.
                if (IsPlayerTurn)
                {
                    return animationScene == AnimationScene.HomeRun ||
                            animationScene == AnimationScene.Triple ||
                            animationScene == AnimationScene.Double ||
                            animationScene == AnimationScene.Single ||
                            animationScene == AnimationScene.Out;
                }
                else
                {
                    return animationScene == AnimationScene.HomeRun ||
                            animationScene == AnimationScene.Triple ||
                            animationScene == AnimationScene.Double ||
                            animationScene == AnimationScene.Single ||
                            animationScene == AnimationScene.Out;
                }
            }
        }

        //========== Cutin関係 ==========
        public bool CanCutin
        {
            get
            {
                if (animationType != AnimationType.Announce)
                {
                    return false;
                }

                // Offense allows a cut-in only for the four hit scenes, defense only for Retire.
                if (IsPlayerTurn)
                {
                    return animationScene == AnimationScene.HomeRun ||
                            animationScene == AnimationScene.Triple ||
                            animationScene == AnimationScene.Double ||
                            animationScene == AnimationScene.Single;
                }
                else
                {
                    return animationScene == AnimationScene.Retire;
                }
            }
        }

        //========== Announcement関係 ==========
        public bool CanAnnouncement
        {
            get
            {
                if (animationType != AnimationType.Announce)
                {
                    return false;
                }

                // Same six scenes for both sides; Out and None are excluded.
                if (IsPlayerTurn)
                {
                    return animationScene == AnimationScene.HomeRun ||
                            animationScene == AnimationScene.Triple ||
                            animationScene == AnimationScene.Double ||
                            animationScene == AnimationScene.Single ||
                            animationScene == AnimationScene.Score ||
                            animationScene == AnimationScene.Retire;
                }
                else
                {
                    return animationScene == AnimationScene.HomeRun ||
                            animationScene == AnimationScene.Triple ||
                            animationScene == AnimationScene.Double ||
                            animationScene == AnimationScene.Single ||
                            animationScene == AnimationScene.Score ||
                            animationScene == AnimationScene.Retire;
                }
            }
        }

        /// <summary>
        /// Steps of the inning display that PointAtSequence maps to a run count; the explicit
        /// values 0 to 3 follow that order.
        /// </summary>
        public enum Sequence
        {
            Start = 0,
            BeforeAnimation = 1,
            AfterAnimation = 2,
            End = 3
        }
    }
}
