/*
 * Shows one character profile's stories in two modes: a card list of characters and a chapter list
 * for the card that was picked. Init sets the header, wires both click handlers and loads the
 * cards, ending in card mode. Picking a card switches to chapter mode and fills the chapter list
 * after a short delay. Picking a chapter opens its script in an additive scene. When that scene
 * finishes with a story not yet read, the read is sent to the server, the reward effect plays, and
 * the card list reloads. The mode field decides which counts the header shows and whether DoBack
 * consumes the back action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Charageki;
using Minerel.Charageki.Data;
using Minerel.GUI;
using Minerel.Manager;
using static Minerel.Manager.Master;
using Minerel.Model;
using Minerel.Network;
using UniRx;
using UnityEngine;

namespace Minerel.Scene
{
    public class IndividualChapterSelect : MonoBehaviour
    {
        [SerializeField]
        private CharacterStoryHeader storyHeader;
        [SerializeField]
        private CharacterStoryCardList cardList;
        [SerializeField]
        private CharcterStoryChapterList chapterList;
        [SerializeField]
        private StoryListReward rewardEffect;

        /// <summary>
        /// True while the reward effect is on screen. The effect's close callback clears the field
        /// directly.
        /// </summary>
        private bool isGetReward;
        
        private Mode mode;
        /// <summary>
        /// Set to true after a reward closes. Outside code may also set it and read it.
        /// </summary>
        private bool readUpdate;
        
        public bool IsGetReward
        {
            get { return isGetReward; }
            private set { isGetReward = value; }
        }
        
        public bool ReadUpdate
        {
            get { return readUpdate; }
            set { readUpdate = value; }
        }
        
        public void Init(int profileId)
        {
            // キャラクター半紙設定
            var characterName = CharacterProfile.ObjectList.Find(profile => profile.id == profileId).FullName;
            storyHeader.SetTitle(characterName);
            
            // カード切り替え時
            cardList.DeleteAllNode();
            cardList.OnClickItem = item =>
            {
                // The chapter list is cleared and the mode switched right away, while the items
                // are filled after 0.35 seconds. Because AddTo(this) ties the timer to this
                // component, it is cancelled if the component is destroyed first.
                cardList.gameObject.SetActive(false);
                chapterList.SetCharacter(item.CharacterId);
                chapterList.DeleteAllNode();
                SetChapterMode();
                Observable.Timer(TimeSpan.FromSeconds(0.35)).Subscribe(_ =>
                {
                    chapterList.Set(item.Stories);
                    // The header update runs after SetChapterMode, so it shows the chapter unlock
                    // counts for the selected character.
                    UpdateHeaderNum();
                }).AddTo(this);
            };
            // ストーリー読み込み時
            chapterList.OnClickItem = item =>
            {
                var param = new CharagekiParameter();
                param.File = item.EpisodeRecord.scriptName;
                param.Label = item.EpisodeRecord.startLabel;
                param.FinishCallback = () =>
                {
                    // Replaying a story that is already read sends no request and gives no reward.
                    if (item.isRead)
                    {
                        return;
                    }

                    var updateTask = new CharacterStoryUpdateTask(item.StoryId.ToString());
                    var task = new NetworkManager.TaskListInfo(updateTask);
                    task.OnSuccess += () =>
                    {
                        IsGetReward = true;
                        // The effect starts from the chapter item's reward icon. ReadDone is
                        // called as soon as the request succeeds, before the effect closes.
                        rewardEffect.Show(updateTask.accepted.reward, item.RewardIcon.transform.position,
                            () =>
                            {
                                isGetReward = false;
                                readUpdate = true;
                                // This reload passes no OnComplete, so the mode is not reset. The
                                // card list is rebuilt behind the chapter list.
                                UpdateList(profileId);
                            });
                        item.ReadDone();
                    };
                    NetworkManager.I.Connect(task);
                };
                // Any playing voice is stopped before the story scene is loaded on top of this
                // one.
                AudioManager.I.StopVoice();
                SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(param, SceneOption.Additive);
            };
            
            // SetCardMode runs as OnComplete right after SetCardList schedules its 0.35 second
            // timer, so mode is already Card when the delayed header update reads it.
            UpdateList(profileId, SetCardMode);
        }
        private void UpdateList(int profileId, Action OnComplete = null)
        {
            var task = new CharacterStoryCharactersTask(profileId.ToString());
            var param = new NetworkManager.TaskListInfo(task);
            param.OnSuccess += () =>
            {
                var res = task.GetResult();
                var charaIds = new List<int>();
                foreach (var character in res.characters)
                {
                    // A character id of 0 is left out of the download list, but every character
                    // still goes to SetCardList.
                    if(character.characterId != 0){
                        charaIds.Add(character.characterId);
                    }
                }

                // With two nonzero ids, for example, their assets are downloaded behind a
                // transparent loading screen before the cards are built. With none, the cards are
                // built directly and no loading screen is shown.
                if (charaIds.Count != 0)
                {
                    //DL,再生が行われる場合は遷移中表示に切り替え。
                    AssetBundleManager.DownloadCharacterAssetsByCharacterIds(charaIds,
                        () => {
                            SetCardList(res.characters);
                            if(OnComplete != null) {
                                OnComplete();
                            }
                        },
                        null,
                        LoadingScreen.ScreenType.Transparent);
                }
                else
                {
                    //DLなどのロードが行われない場合は待機画面なし
                    SetCardList(res.characters);
                    if(OnComplete != null) {
                        OnComplete();
                    }
                }
            };

            NetworkManager.I.Connect(param);
        }

        private void SetCardList(List<CharacterStory> characters)
        {
            // The 0.35 second delay matches the chapter list fill in the card click handler.
            Observable.Timer(TimeSpan.FromSeconds(0.35)).Subscribe(_ =>
            {
                cardList.Set(characters);
                UpdateHeaderNum();
            }).AddTo(this);
        }

        /// <summary>
        /// Returns true when the back action was used to go from chapters to cards. Returns false
        /// in card mode, leaving the caller to handle it.
        /// </summary>
        public bool DoBack()
        {
            if (mode == Mode.Chapter)
            {
                SetCardMode();
                UpdateHeaderNum();
                return true;
            }

            return false;
        }

        private void SetCardMode()
        {
            cardList.gameObject.SetActive(true);
            chapterList.gameObject.SetActive(false);
            mode = Mode.Card;
        }
        
        private void SetChapterMode()
        {
            cardList.gameObject.SetActive(false);
            chapterList.gameObject.SetActive(true);
            mode = Mode.Chapter;
        }
        
        private void UpdateHeaderNum()
        {
            // Card mode shows the scene-get counts and chapter mode shows the story-unlock counts.
            // Each is open items over total grid nodes.
            switch (mode) {
                case Mode.Card:
                    storyHeader.SetSceneGet(cardList.GetOpenCount(), cardList.AllItems.Count);
                    break;
                case Mode.Chapter:
                    storyHeader.SetStoryUnlock(chapterList.GetOpenCount(), chapterList.AllItems.Count);
                    break;
            }
        }

        private enum Mode
        {
            Card,
            Chapter,
        }
    }
}
