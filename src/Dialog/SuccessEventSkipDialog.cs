/*
 * Dialog that asks whether to play or skip an episode. It takes an episode id and returns true for
 * play and false for skip or back. Show looks up the episode to label its category and fill the
 * title and description. It then builds a SuccessScore from the same id and shows the item rewards
 * (bonds evidence and treasure boxes) and the card score points. Messages take the place of reward
 * parts that are missing.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;
using Minerel.Success.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    public class SuccessEventSkipDialog : DialogBase<SuccessEventSkipDialog, int, bool>
    {
        [SerializeField]
        private Text _category;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _description;

        [SerializeField]
        private Button _playButton;
        [SerializeField]
        private Button _skipButton;

        /// <summary>
        /// 報酬アイテム表示エリア
        /// </summary>
        [SerializeField]
        private BondsEvidenceRewardIcon _bondsEvidencePower;
        [SerializeField]
        private BondsEvidenceRewardIcon _bondsEvidenceSpeed;
        [SerializeField]
        private BondsEvidenceRewardIcon _bondsEvidenceTechnique;
        [SerializeField]
        private TreasureBoxRewardIcon _treasureBoxBronze;
        [SerializeField]
        private TreasureBoxRewardIcon _treasureBoxSilver;
        [SerializeField]
        private TreasureBoxRewardIcon _treasureBoxGlod;
        [SerializeField]
        private GameObject _itemBase;

        /// <summary>
        /// 報酬ポイント表示エリア
        /// </summary>
        [SerializeField]
        private GameObject _scoreBase;

        [SerializeField]
        private Text _powerPoint;
        [SerializeField]
        private Text _speedPoint;
        [SerializeField]
        private Text _techniquePoint;

        [SerializeField]
        private GameObject _noRewardMessage;
        [SerializeField]
        private GameObject _noItemMessage;

        private void Awake()
        {
            // Play closes with true and skip closes with false.
            _playButton.OnOneClick(() => Close(true));
            _skipButton.OnOneClick(() => Close(false));
        }

        public override void OnBackEvent()
        {
            // The back action counts as skip and returns false.
            Close(false);
        }

        public override void Show(int episodeId)
        {
            var episode = Manager.Master.Episode.Get(episodeId);
            // The SuccessScore built from the episode id supplies every reward value shown below.
            var score = new SuccessScore(episodeId);

            // エピソードカテゴリに応じて、エピソードカテゴリ説明文を変更
            switch (episode.EpisodeCategory)
            {
                // These categories share the generic label. A category value not listed in this
                // switch throws ArgumentOutOfRangeException naming episodeId, so each new category
                // must be given a case here.
                case Episode.EpisodeCategoryEnum.Unknown:
                case Episode.EpisodeCategoryEnum.Tutorial:
                case Episode.EpisodeCategoryEnum.MainStory:
                case Episode.EpisodeCategoryEnum.EventStory:
                case Episode.EpisodeCategoryEnum.Card:
                case Episode.EpisodeCategoryEnum.Awake:
                case Episode.EpisodeCategoryEnum.SuccessStory:
                    _category.text = "エピソード";
                    break;
                case Episode.EpisodeCategoryEnum.SuccessRandom:
                    _category.text = "ランダムエピソード";
                    break;
                case Episode.EpisodeCategoryEnum.SpecialPractice:
                    _category.text = "絆エピソード";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("episodeId", "不正なエピソードカテゴリ");
            }

            _title.text = episode.title;
            _description.text = episode.description;

            // The item area appears if either the bonds evidence or the treasure boxes exist. Once
            // it is shown, every icon gets its count, even a kind whose count is zero.
            bool isItemReward = score.BondsEvidence.Exists() || score.TreasureBox.Exists();
            bool isScoreReward = score.CardScore.Exists();

            // 報酬アイテム表示処理
            if (isItemReward == true) {
                _itemBase.SetActive(true);
                _bondsEvidencePower.SetCount(score.BondsEvidence.Power);
                _bondsEvidenceSpeed.SetCount(score.BondsEvidence.Speed);
                _bondsEvidenceTechnique.SetCount(score.BondsEvidence.Technique);
                _treasureBoxBronze.SetCount(score.TreasureBox.Bronze);
                _treasureBoxSilver.SetCount(score.TreasureBox.Silver);
                _treasureBoxGlod.SetCount(score.TreasureBox.Gold);
            } else {
                _itemBase.SetActive(false);
            }

            // 報酬ポイント表示処理
            if (isScoreReward == true) {
                _scoreBase.SetActive(true);
                // Points get a plus sign, so a Power of 30 shows as "+30".
                _powerPoint.text = "+" + score.CardScore.Power;
                _speedPoint.text = "+" + score.CardScore.Speed;
                _techniquePoint.text = "+" + score.CardScore.Technique;
            } else {
                _scoreBase.SetActive(false);
            }

            // "No item" shows only when points exist without items, and "no reward" only when both
            // are missing. At most one of the two messages is active; with items present, neither
            // is.
            _noItemMessage.SetActive(isItemReward ? false : isScoreReward);
            _noRewardMessage.SetActive(!isItemReward && !isScoreReward);
        }
    }
}
