/*
 * Binds one character-story entry to a list row. SetData takes the story model and reads the
 * episode title from master data. It then switches the lock and unlock visuals and the row button,
 * and shows either the reward item or the accepted mark. A state value of 2 marks the story as
 * read: ReadDone writes it and switches the reward to accepted.
 */
using UnityEngine;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine.UI;

namespace  Minerel.GUI
{
    /// <summary>
    /// プレイヤーのストーリーセクション選択 REQ877
    /// </summary>
    public class PlayerStorySectionListItem : ListItemBase
    {
        /// <summary>
        /// Set by SetData, and every property below reads it, so SetData must be called before any
        /// of them.
        /// </summary>
        private Model.CharacterStory.Story story;

        [SerializeField]
        GameObject lockGb;

        [SerializeField]
        GameObject unLockGb;

        [SerializeField]
        Text episodeTitle;

        [SerializeField]
        RewardIcon reward;

        /// <summary>
        /// エピソードのIDを取る
        /// </summary>
        public int EpisodeId { get { return (int) story.episodeId;} }

        public int StoryId { get { return story.id;} }

        /// <summary>
        /// エピソードレコード
        /// </summary>
        public Model.Master.Episode EpisodeRecord
        {
            get
            {
                // Looked up from master data on every access rather than cached.
                return Manager.Master.Episode.Get(EpisodeId);
            }
        }

        /// <summary>
        /// 未解禁か
        /// </summary>
        public bool Locked { get { return story.Locked;} }


        public bool isRead { get { return story.state == 2 ? true : false; } }

        public GameObject RewardIcon { get { return reward.gameObject;} }


        public override void SetData(object data)
        {
            story = (Model.CharacterStory.Story)data;
            episodeTitle.text = EpisodeRecord.title;
            lockGb.SetActive(Locked);
            unLockGb.SetActive(!Locked);
            Button.enabled = !Locked;

            // A story that is already read shows only the accepted mark, and no reward icon is
            // created.
            if(story.state == 2)
            {
                reward.Accerpted();
            }
            else
            {
                reward.SetData(story.reward.giftableType, (int)story.reward.giftableId);
            }
        }

        // 報酬受け取るタイミングで読了状態にする
        public void ReadDone()
        {
            story.state = 2;
            reward.Accerpted();
        }
    }
}
