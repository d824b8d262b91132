/*
 * Animates one character's experience gain as a counter and progress bar that rise one point every
 * 0.03 seconds. Execute caches the character's growth data and target level;
 * StartExperienceCountup then sets a target for the current level and ShowCounter counts toward
 * it. At a level-up it raises the level, plays the level-up effect and starts counting for the
 * next level, until the gained experience is used up. Finish stops the counting and SkipAll jumps
 * straight to the final level, bar and labels. IsCompleted is set when either path ends, and the
 * deck component polls it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Character = Minerel.Model.Character;

namespace Minerel.Scene.MatchResult
{
    public class LevelupGuage : MonoBehaviour
    {
        [SerializeField] private ProgressBar progressBar = null;
        [SerializeField] private GameObject animationLevelUpLogo = null;
        [SerializeField] private GameObject animationLevelUpGuage = null;
        [SerializeField] private GameObject animationMaxLogo = null;
        [SerializeField] private Text textRemainingPrefix = null;
        [SerializeField] private Text textRemaining = null;
        [SerializeField] private Text textLevel = null;

        private Character character; // キャラクター情報
        private int countDelta; // 経験値足しのディクリメント値
        /// <summary>
        /// Experience value at which the current counting pass stops; GetNext sets it.
        /// </summary>
        private int nextCountShowing; // ディクリメント下限値（経験値）
        private bool isLevelup; // ディクリメント中のレベルアップフラグ
        private int growthType; // 成長モデルタイプ
        private int maxLevelOfRarity; // レアリティ種別の最大レベル
        private int countingExperience; // アニメーション開始時のキャラのExp
        private int gainedExperience; // ゲット経験値
        /// <summary>
        /// Level last written to the label; SkipAll compares it with the final level to decide
        /// whether to play the level-up effect.
        /// </summary>
        private int finishedWatchingAnimLevel; // アニメーションで表示してるレベル
        private int currentLevel;
        private int completedLevel; // 着地点レベル

        const int countValue = 1; // ディクリメント値
        const int progressBarMaxValue = 100; // プログレスバー MAX値
        const float waitOfExperienceCounting = 0.03f; // カウント進行間隔

        public bool IsCompleted { get; set; }

        private int currentValue; // プログレスバー: 現在の値

        private Coroutine animationLevelupCoroutine;
        private Coroutine mainLoopCoroutine;

        /// <summary>
        /// Must run before Execute: it clears IsCompleted, zeroes the bar on a 0 to 100 scale and
        /// hides every effect object.
        /// </summary>
        public void Initialize()
        {
            this.IsCompleted = false;
            this.currentValue = 0;
            this.animationLevelupCoroutine = null;
            this.progressBar.SetMaxValue(progressBarMaxValue);
            this.progressBar.SetCurrentValue(currentValue);
            this.animationLevelUpLogo.SetActive(false);
            this.animationLevelUpGuage.SetActive(false);
            this.animationMaxLogo.SetActive(false);
        }

        // deck, benchともに共通、キャラごとに呼び出す
        public void Execute(Character character, int experience)
        {
            SetCharacter(character, experience);
            // A character already at its rarity's max level skips counting and goes straight to
            // the final state.
            if (this.currentLevel >= this.maxLevelOfRarity)
            {
                // max
                Finish();
            }
            else
            {
                // start level count up
                StartExperienceCountup(true);
            }
        }

        /// <summary>
        /// Does nothing before a character is set. Stopping the main loop first keeps ShowCounter
        /// from changing values after SkipAll writes the final ones.
        /// </summary>
        public void Finish()
        {
            if (this.character == null)
            {
                return;
            }

            if (this.mainLoopCoroutine != null)
            {
                StopCoroutine(this.mainLoopCoroutine);
            }

            SkipAll();
        }

        private void SetCharacter(Character value, int experience)
        {
            if (value == null)
            {
                return;
            }

            this.character = value;
            this.growthType = (int)this.character.GrowthType;
            this.maxLevelOfRarity = this.character.GetMaxLevel();
            this.countingExperience = this.character.exp;
            this.gainedExperience = experience;
            this.currentLevel = this.character.level;
            UpdateIconLevel();

            // 着地点の計算(全経験値の取得順はcharactersのデータ順)
            this.completedLevel = Minerel.Manager.Master.GrowthType.GetLevelFromTotalExp(this.growthType, this.character.exp + this.gainedExperience);

            Debug.Log("growth type[" + this.growthType + "] character id[" + this.character.characterId + "]");
        }

        /// <summary>
        /// Chooses the next counting target. When completedLevel is above currentLevel it counts up
        /// to the next level's threshold; otherwise it counts what remains of the gain. Example:
        /// level 1 at 0 exp, threshold 100, gain 150 and completedLevel 2. The first call counts 0
        /// to 100, and after the level-up the second call counts 50 more, from 100 to 150.
        /// </summary>
        private bool StartExperienceCountup(bool isFirst) // 初回純正 true
        {
            int nextNeedExp = Minerel.Manager.Master.GrowthType.GetTotalExpLevelAt(this.growthType, this.currentLevel + 1); // 上限exp
            if (this.completedLevel - this.currentLevel > 0)
            {
                //become the continuing limit's max level
                if (this.currentLevel >= this.maxLevelOfRarity)
                {
                    return false;
                }

                if (this.countingExperience < nextNeedExp)
                {
                    AnimateGainedExperience(this.countingExperience, nextNeedExp - this.countingExperience, nextNeedExp);
                }
            }
            else
            {
                if (isFirst)
                {
                    AnimateGainedExperience(this.countingExperience, this.gainedExperience, nextNeedExp);
                }
                else
                {
                    int lastExperience = this.character.exp + this.gainedExperience - this.countingExperience; // 0始まりではない
                    AnimateGainedExperience(this.countingExperience, lastExperience, nextNeedExp);
                }
            }

            return true;
        }

        /// <summary>
        /// The parameters shadow the fields currentValue and countValue. isLevelup is true only
        /// when the target lands exactly on maxValue, the next level's threshold.
        /// </summary>
        private void AnimateGainedExperience(int currentValue, int countValue, int maxValue)
        {
            this.isLevelup = (currentValue + countValue == maxValue);
            this.nextCountShowing = 0;
            UpdateCountingExperience();
            GetNext(currentValue + countValue);
        }

        /// <summary>
        /// Each tick adds one point. A pass ends when the target is reached or all gained
        /// experience has been counted.
        /// </summary>
        private IEnumerator ShowCounter()
        {
            while (true)
            {
                this.countingExperience += countValue;
                if (IsCountingOverAtALevel())
                {
                    // Snaps to the next level's threshold, so the bar briefly reads full before
                    // the branch below sets the final value.
                    this.countingExperience = Minerel.Manager.Master.GrowthType.GetTotalExpLevelAt(this.growthType, this.currentLevel + 1); // 上限exp
                    UpdateCountingExperience();

                    if (ValidateLevelup())
                    {
                        if (this.isLevelup)
                        {
                            this.isLevelup = false; // 最初のlevleupフラグでの処理
                            this.currentLevel++; // ここからlevel++は発生しないように。
                            // Counting resumes from the target just reached, which equals the old
                            // threshold because isLevelup was set.
                            this.countingExperience = nextCountShowing;

                            // next count up
                            UpdateIconLevel();
                            ShowLevelupAnimation();

                            // validation for level up max
                            if (!ValidateLevelup())
                            {
                                Finish();
                                yield break;
                            }

                            // over even there is gain exp value?
                            if (IsExperienceRemained())
                            {
                                // Starts a new coroutine for the next level and ends this one;
                                // IsCompleted stays false until the last pass.
                                StartExperienceCountup(false);
                                yield break;
                            }
                            else
                            {
                                this.progressBar.SetCurrentValue(progressBarMaxValue);
                            }
                        }
                        else
                        {
                            // last exp remained 
                            this.countingExperience = this.character.exp + this.gainedExperience; // 0始まりではない
                            UpdateCountingExperience();
                        }
                    }

                    this.IsCompleted = true;
                    yield break; // here is end counting up.
                }
                else
                {
                    UpdateCountingExperience();
                }

                yield return new WaitForSeconds(waitOfExperienceCounting);
            }
        }

        /// <summary>
        /// The bar value is floor(100 * (exp - start) / (next - start)), where start is 0 at level
        /// 1 and otherwise the current level's threshold. Example: start 100, next 300 and exp 150
        /// give 25, and the remaining text reads 150.
        /// </summary>
        private void UpdateCountingExperience()
        {
            int barValue = 0;

            float levelupNeedExp = Minerel.Manager.Master.GrowthType.GetTotalExpLevelAt(this.growthType, this.currentLevel + 1);
            float experience = this.countingExperience;
            float levelNeedExpStart;
            if (this.currentLevel == 1)
            {
                levelNeedExpStart = 0;
            }
            else
            {
                levelNeedExpStart = Minerel.Manager.Master.GrowthType.GetTotalExpLevelAt(this.growthType, this.currentLevel);
            }

            barValue = (int)Mathf.Floor(progressBarMaxValue * (experience - levelNeedExpStart) / (levelupNeedExp - levelNeedExpStart));
            this.progressBar.SetCurrentValue(barValue);

            // 残Exp
            this.textRemaining.text = ((int)levelupNeedExp - experience).ToString();
        }

        private void GetNext(int next)
        {
            this.nextCountShowing = next;
            mainLoopCoroutine = StartCoroutine(ShowCounter());
        }

        private bool IsCountingOverAtALevel()
        {
            // gainedExperience >= next at level || ( current counting exp - before exp >= gainedExperience )
            return this.countingExperience >= nextCountShowing || (this.countingExperience - this.character.exp) >= gainedExperience;
        }

        private bool ValidateLevelup()
        {
            return this.currentLevel < this.maxLevelOfRarity;
        }

        private bool IsExperienceRemained()
        {
            int lastExperience = this.countingExperience - this.character.exp; // 0始まりではない
            return lastExperience < this.gainedExperience;
        }

        /// <summary>
        /// Keeps finishedWatchingAnimLevel in step with the label, so SkipAll does not replay the
        /// level-up effect for a level already shown.
        /// </summary>
        private void UpdateIconLevel()
        {
            this.finishedWatchingAnimLevel = this.currentLevel;
            this.textLevel.text = this.currentLevel.ToString();
        }

        private void ShowLevelupAnimation()
        {
            // Cancels a pending hide so a new level-up gets its full timing.
            if (animationLevelupCoroutine != null)
            {
                StopCoroutine(animationLevelupCoroutine);
            }

            // Animationは再生できるようになっている状態から再度表示する時に強制的にFalseにしてリセットする必要がある
            this.animationLevelUpLogo.SetActive(false);
            this.animationLevelUpGuage.SetActive(false);

            this.animationLevelUpLogo.SetActive(true);
            this.animationLevelUpGuage.SetActive(true);
            PersistentSingleton<AudioManager>.I.PlaySe("se_036");

            animationLevelupCoroutine = StartCoroutine(StopLevelupAnimation());
        }

        /// <summary>
        /// Hides the gauge effect after 0.4 seconds and clears the handle 1.2 seconds later; the
        /// logo stays active until Initialize hides it.
        /// </summary>
        private IEnumerator StopLevelupAnimation()
        {
            yield return new WaitForSeconds(0.4f);
            this.animationLevelUpGuage.SetActive(false);
            yield return new WaitForSeconds(1.2f);
            animationLevelupCoroutine = null;
        }

        /// <summary>
        /// Called only from SkipAll. The remaining-experience labels are blanked because no further
        /// level applies.
        /// </summary>
        private void ShowMaxAnimation()
        {
            this.animationMaxLogo.SetActive(true);
            this.textRemainingPrefix.text = string.Empty;
            this.textRemaining.text = string.Empty;
        }

        /// <summary>
        /// Computes the final level and total from character.exp plus the gain, then redraws the
        /// bar. It plays the level-up effect only if the label had not shown this level, and at max
        /// level shows the max logo with a full bar.
        /// </summary>
        private void SkipAll()
        {
            this.currentLevel = this.character.GetLevelFromTotalExp(this.character.exp + this.gainedExperience);
            this.textLevel.text = this.currentLevel.ToString();
            this.countingExperience = this.character.exp + this.gainedExperience; // 0始まりではない
            UpdateCountingExperience();

            if (this.finishedWatchingAnimLevel != this.currentLevel)
            {
                ShowLevelupAnimation();
            }

            if (this.currentLevel >= this.character.GetMaxLevel())
            {
                ShowMaxAnimation();
                this.progressBar.SetCurrentValue(progressBarMaxValue);
            }

            this.IsCompleted = true;
        }

    }
}
