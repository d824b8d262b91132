/*
 * Builds the event top screen for one event match and keeps its remaining-time display running.
 * InitView fills in the background, logo, total points, the story, description and reward-list
 * buttons, and one list item per match. Each button is shown by cloning its template under its
 * group, hiding the template and attaching the click handler to the clone. Every clone goes into
 * cloneObjects, and loaded backgrounds and logo materials are cached per event id until OnDestroy
 * clears both. Update passes finishTime and the two countdown fields to MatchEventCountdown on
 * every frame.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Network;
using Minerel.Scene.MainStory;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace Minerel.Scene
{
    public class MatchEventTopView : MonoBehaviour
    {
        /// <summary>
        /// The {0:D6} format pads the event id to six digits and is used twice, once for the folder
        /// and once for the file name: id 42 gives "EventMatch/000042/eventmatch_000042_bg_CP".
        /// </summary>
        const string BackgroundPathTemplate = "EventMatch/{0:D6}/eventmatch_{0:D6}_bg_CP";
        /// <summary>
        /// The main and mask logo paths use the same padded id, and Logo needs both textures to
        /// load before it shows the logo.
        /// </summary>
        const string LogoMainTexturePathTemplate = "EventMatch/{0:D6}/eventmatch_{0:D6}_logo_SA_rgb";
        const string LogoMaskTexturePathTemplate = "EventMatch/{0:D6}/eventmatch_{0:D6}_logo_SA_mask";

        [SerializeField]
        GameObject canvasEvent;
        [SerializeField]
        MatchCommonAnimationBg matchCommonAnimationBg;
        [SerializeField]
        CommonHeader commonHeader;
        [SerializeField]
        GameObject storyButtonGroup;
        [SerializeField]
        Button storyButton;
        [SerializeField]
        GameObject storyButtonInactive;
        [SerializeField]
        GameObject evaluateRewardListButtonGroup;
        [SerializeField]
        Button evaluateRewardListButton;
        [SerializeField]
        GameObject descriptionButtonGroup;
        [SerializeField]
        Button descriptionButton;
        [SerializeField]
        GameObject remainTime;//残りイベント時間　組
        [SerializeField]
        Text textTime;
        [SerializeField]
        GameObject content;
        [SerializeField]
        GameObject listItemPrefab;
        [SerializeField]
        Text totalEventEvaluationPoint;//集めたイベント評価値（n）
        [SerializeField]
        RawImage backgroundImage;
        [SerializeField]
        RawImage logoImage;
        [SerializeField]
        GameObject defaultBackgroundImage;

        long finishTime = 0; //イベント終了日時　unixtime
        /// <summary>
        /// Passed by ref to MatchEventCountdown.UpdateRemainTime each frame, so its value carries
        /// over between frames; Set1st resets it to 0.
        /// </summary>
        long preTime = 0;
        /// <summary>
        /// Also passed by ref to the countdown helper; Set1st sets it to true whenever a new event
        /// is loaded.
        /// </summary>
        bool is1st = false;

        /// <summary>
        /// Backgrounds already loaded, keyed by event id, so showing the same event again reuses
        /// the texture instead of loading it again.
        /// </summary>
        Dictionary<uint, Texture2D> bgTexDict = new Dictionary<uint, Texture2D>();
        /// <summary>
        /// Logo materials built by Logo, keyed by event id; an id is added only when both its
        /// textures loaded.
        /// </summary>
        Dictionary<uint, Material> logoMatDict = new Dictionary<uint, Material>();
        /// <summary>
        /// Every object instantiated by this view (button clones and match list items), kept so
        /// CloneObjectsDestory can remove them.
        /// </summary>
        List<GameObject> cloneObjects = new List<GameObject>();

        /// <summary>
        /// 1秒未満の端数からカウントダウンするため最大1秒の誤差が出る
        /// </summary>
        void Set1st()
        {
            preTime = 0;
            is1st = true;
        }

        //イベントトップの入口、シーン中okのタイミング
        void OnEnable()
        {
            if (commonHeader == null)
            {
                Debug.LogError("[MatchEventTopView.OnEnable] commonHeader is null.");
                return;
            }
            // Runs on every enable, so the header title is set again whenever the view is shown.
            commonHeader.SetTitle("MatchEventTopName");
        }

        public void OnDestroy()
        {
            // Clears both caches and the displayed textures first, then destroys every tracked
            // clone.
            BgTextureSetNull();
            CloneObjectsDestory();
        }

        public class Argument
        {
            public EventMatch eventMatch;
        }

        /// <summary>
        /// A null event makes the call return before any field or UI changes, so the view keeps
        /// whatever it showed before.
        /// </summary>
        public void InitView(EventMatch eventMatch)
        {
            if (eventMatch == null)
            {
                return;
            }

            // The end time is stored before Set1st so the next Update counts down to the new
            // event.
            finishTime = eventMatch.endAt;
            Set1st();

            // 背景画像部分
            Background(eventMatch);

            // ロゴ部分
            Logo(eventMatch);

            totalEventEvaluationPoint.text = eventMatch.totalPoint.ToString();

            StoryButton(eventMatch);
            DescriptionButton(eventMatch);
            EvaluateRewardListButton(eventMatch);
            MatchList(eventMatch);
        }

        void Background(EventMatch eventMatch)
        {
            if (eventMatch == null)
            {
                Debug.LogError("eventMatch is null");
                return;
            }

            if (backgroundImage == null)
            {
                Debug.LogError("backgroundImage is null");
                return;
            }

            if (defaultBackgroundImage == null)
            {
                Debug.LogError("defaultBackgroundImage is null");
            }
            else
            {
                // Hidden at the start; it is shown again only when the event's own background
                // fails to load.
                defaultBackgroundImage.SetActive(false);
            }

            // ここでは動的に読み込み、破棄のタイミングはOnDestroyで行う

            // データが保存されているか
            if (bgTexDict.ContainsKey(eventMatch.id))
            {
                // Cache hit: the texture is reused and no resource load happens.
                backgroundImage.texture = bgTexDict[eventMatch.id];
            }
            else
            {
                // The path is built from the event id; for example, id 7 gives
                // "EventMatch/000007/eventmatch_000007_bg_CP".
                string path = string.Format(BackgroundPathTemplate, eventMatch.id);
                var texture = ResourceManager.I.LoadObject<Texture2D>(path);
                if (texture != null)
                {
                    // Only a successful load is cached, so an id whose load failed is tried again
                    // on the next call.
                    bgTexDict.Add(eventMatch.id, texture);
                    backgroundImage.texture = texture;
                }
                else
                {
                    Debug.LogError("イベントトップにおいて該当イベントのBG画像が無いのでCommonBGを表示します eventMatch.id: " + eventMatch.id + ", path: " + path);

                    if (defaultBackgroundImage == null)
                    {
                        Debug.LogError("defaultBackgroundImage is null");
                        return;
                    }

                    // Fallback: the default background covers the area, and backgroundImage keeps
                    // whatever texture it had before.
                    defaultBackgroundImage.SetActive(true);
                }
            }
        }

        void Logo(EventMatch eventMatch)
        {
            if (eventMatch == null)
            {
                Debug.LogError("eventMatch is null");
                return;
            }

            if (logoImage == null)
            {
                return;
            }

            // ここでは動的に読み込み、破棄のタイミングはOnDestroyで行う

            // データが保存されているか
            if (logoMatDict.ContainsKey(eventMatch.id))
            {
                logoImage.material = logoMatDict[eventMatch.id];
                logoImage.enabled = true;
            }
            else
            {
                // A new material is made with the Custom/SpriteWithMask shader; it takes the main
                // texture and the _MaskTex texture set below.
                Material mat = new Material(Shader.Find(@"Custom/SpriteWithMask"));
                Texture mainTexture = ResourceManager.I.LoadObject<Texture>(string.Format(LogoMainTexturePathTemplate, eventMatch.id));
                Texture maskTexture = ResourceManager.I.LoadObject<Texture>(string.Format(LogoMaskTexturePathTemplate, eventMatch.id));
                // Both textures must load; if either one is missing, the logo is hidden instead of
                // drawing half a logo.
                if (mainTexture != null && maskTexture != null)
                {
                    mat.mainTexture = mainTexture;
                    mat.SetTexture("_MaskTex", maskTexture);
                    logoImage.enabled = true;
                    logoMatDict.Add(eventMatch.id, mat);
                    logoImage.material = mat;
                }
                else
                {
                    // No material is cached here, so the next call for this id loads the textures
                    // again.
                    logoImage.enabled = false;
                }
            }
        }

        void StoryButton(EventMatch eventMatch)
        {
            if (eventMatch == null)
            {
                Debug.LogError("eventMatch is null");
                return;
            }

            if (storyButtonGroup == null
                || storyButton == null
                || storyButtonInactive == null)
            {
                Debug.LogError("storyButton is null");
                return;
            }

            // storyPageButtonStatusのinactiveが1の場合は表示しない
            if (eventMatch.storyButtonStatus == SharedConstants.I.events.storyPageButtonStatus.inactive)
            {
                // Inactive status: the group stays visible, but only the non-clickable placeholder
                // shows.
                storyButtonGroup.SetActive(true);
                storyButton.gameObject.SetActive(false);
                storyButtonInactive.SetActive(true);
            }

            // storyPageButtonStatusのactiveが1で, chapterがNullではない場合は表示する   
            else if (eventMatch.storyButtonStatus == SharedConstants.I.events.storyPageButtonStatus.active
                    && eventMatch.episodeId != null)
            {
                storyButtonGroup.SetActive(true);
                storyButton.gameObject.SetActive(true);
                storyButtonInactive.SetActive(false);

                // storyButtonをcloneし、clone側にonClickListnerを生成する
                var clone = GameObjectUtil.Instantiate(storyButton.gameObject, storyButtonGroup.transform);

                if (clone == null)
                {
                    Debug.LogError("clone of storyButton is null");
                    return;
                }
                // The clone is tracked so that OnDestroy or CloneObjectsDestory removes it.
                cloneObjects.Add(clone);

                // The template is hidden again, so only the clone with the listener is visible and
                // clickable.
                storyButton.gameObject.SetActive(false);
                var cloneBtn = clone.GetComponent<Button>();
                if (cloneBtn == null)
                {
                    Debug.LogError("cloneButton of storyButton is null");
                    return;
                }

                // The listener is attached through OnOneClick on the clone.
                cloneBtn.OnOneClick(() =>
                {
                    var argument = new MatchTopScene.Argument()
                    {
                        backEventId = eventMatch.id,
                    };
                    // The intent carries this event's id as backEventId, so the story scene can
                    // return to the match top for this event.
                    var intent = SceneBase<MatchTopScene, MatchTopScene.Argument>.CreateIntent(argument);

                    // Gets every story section of the episode's chapter and opens the one with the
                    // smallest id; for example, sections 12, 10 and 11 open section 10.
                    var EventSectionList = Master.EventStorySection.GetByChapterId((int)eventMatch.episodeId.GetValueOrDefault());
                    var targetId = EventSectionList.Select(a => a.id).Min();
                    StoryListScene.ChangeEventSection(targetId, intent);
                });
            }
            // それ以外とその他の場合は何もしない
            else
            {
                // Any other status, or active with no episode: the whole group is hidden.
                storyButtonGroup.SetActive(false);
                storyButton.gameObject.SetActive(false);
                storyButtonInactive.SetActive(false);
            }

        }

        void DescriptionButton(EventMatch eventMatch)
        {
            if (eventMatch == null)
            {
                Debug.LogError("eventMatch is null");
                return;
            }

            if (descriptionButtonGroup == null || descriptionButton == null)
            {
                Debug.LogError("descriptionButton is null");
                return;
            }

            if (eventMatch.announcementId == null)
            {
                // With no announcement id there is nothing to fetch, so the whole group is hidden.
                descriptionButtonGroup.SetActive(false);
                descriptionButton.gameObject.SetActive(false);
            }
            else
            {
                descriptionButtonGroup.SetActive(true);
                descriptionButton.gameObject.SetActive(true);

                // descriptionButtonをcloneし、clone側にonClickListnerを生成する
                var clone = GameObjectUtil.Instantiate(descriptionButton.gameObject, descriptionButtonGroup.transform);

                if (clone == null)
                {
                    Debug.LogError("clone of descriptionButton is null");
                    return;
                }

                cloneObjects.Add(clone);

                descriptionButton.gameObject.SetActive(false);
                var cloneBtn = clone.GetComponent<Button>();
                if (cloneBtn == null)
                {
                    Debug.LogError("cloneButton of descriptionButton is null");
                    return;
                }

                cloneBtn.OnOneClick(() =>
                {
                    // Each click sends a new description request for this event's announcement id.
                    EventMatchDescriptionTask task = new EventMatchDescriptionTask((uint)eventMatch.announcementId);
                    var taskList = new NetworkManager.TaskListInfo(task);
                    taskList.OnSuccess += () =>
                    {
                        // If the request succeeds but returns no description, no dialog opens.
                        if (task.EventMatchDescription == null)
                        {
                            return;
                        }

                        var argument = new MatchEventDetailsDialog.Argument { body = task.EventMatchDescription.content };
                        DialogBase<MatchEventDetailsDialog, MatchEventDetailsDialog.Argument>.Open(argument);
                    };

                    // APIを叩いて成功したらダイアログを開く
                    PersistentSingleton<NetworkManager>.I.Connect(taskList);
                });
            }
        }

        void EvaluateRewardListButton(EventMatch eventMatch)
        {
            if (eventMatch == null)
            {
                Debug.LogError("eventMatch is null");
                return;
            }

            if (evaluateRewardListButtonGroup == null || evaluateRewardListButton == null)
            {
                Debug.LogError("evaluateRewardListButton is null");
                return;
            }

            // Rewards for this event, highest required total first, with ties in ascending id
            // order; for example, ids 3, 1 and 2 needing 500, 100 and 500 come out as 2, 3, 1.
            var evaluateRewardDataList = Master.EventPointReward.Where(a => a.eventId == eventMatch.id)
                .OrderByDescending(a => a.requireTotalYell).ThenBy(a => a.id).ToList();

            // 0件はボタンを作成しない
            if (evaluateRewardDataList.Count == 0)
            {
                // With no rewards, the button group is hidden and no clone is made.
                evaluateRewardListButtonGroup.SetActive(false);
                evaluateRewardListButton.gameObject.SetActive(false);
                return;
            }

            evaluateRewardListButtonGroup.SetActive(true);
            evaluateRewardListButton.gameObject.SetActive(true);

            var clone = GameObjectUtil.Instantiate(evaluateRewardListButton.gameObject, evaluateRewardListButtonGroup.transform);

            if (clone == null)
            {
                Debug.LogError("clone of evaluateRewardListButton is null");
                return;
            }

            cloneObjects.Add(clone);

            evaluateRewardListButton.gameObject.SetActive(false);

            var cloneBtn = clone.GetComponent<Button>();
            if (cloneBtn == null)
            {
                Debug.LogError("cloneButton of evaluateRewardListButton is null");
                return;
            }

            cloneBtn.OnOneClick(() =>
            {
                // Dialog rows are built on each click from the list captured at InitView, so the
                // order above is the order shown.
                var resultDataList = new List<MatchPtRewardListDialog.RewardData>();
                foreach (var evaluateReward in evaluateRewardDataList)
                {
                    var rewardData = new MatchPtRewardListDialog.RewardData();
                    rewardData.title = evaluateReward.title;
                    rewardData.point = evaluateReward.requireTotalYell;
                    rewardData.giftableId = evaluateReward.giftableId;
                    rewardData.giftableType = evaluateReward.giftableType;
                    rewardData.quantity = evaluateReward.quantity;
                    resultDataList.Add(rewardData);
                }

                var argument = new MatchPtRewardListDialog.Argument
                {
                    type = MatchTopScene.MatchViewType.EventTop,
                    totalPoint = eventMatch.totalPoint.ToString(),
                    rewardDataList = resultDataList
                };
                DialogBase<MatchPtRewardListDialog, MatchPtRewardListDialog.Argument>.Open(argument);
            });
        }

        void MatchList(EventMatch eventMatch)
        {
            if (eventMatch == null)
            {
                Debug.LogError("eventMatch is null");
                return;
            }

            if (eventMatch.matches == null)
            {
                return;
            }

            // One list item is made per match, in the order the matches are stored; a null list
            // was skipped above.
            foreach (var match in eventMatch.matches)
            {
                if (listItemPrefab == null)
                {
                    Debug.LogError("listItemPrefab is null");
                    continue;
                }

                if (content == null)
                {
                    Debug.LogError("content is null");
                    continue;
                }

                // The clone is tracked right away, so it is destroyed later even when a check
                // below skips its setup.
                var clone = GameObjectUtil.Instantiate(listItemPrefab, content.transform);
                cloneObjects.Add(clone);
                var matchEventTopListItem = clone.GetComponent<MatchEventTopListItem>();
                if (matchEventTopListItem == null)
                {
                    Debug.LogError("matchEventTopListItem is null");
                    continue;
                }

                if (match == null)
                {
                    Debug.LogError("match is null");
                    continue;
                }

                // The item gets both the parent event and its own match to show.
                matchEventTopListItem.InitItem(eventMatch, match);
            }
        }

        // クローンしたオブジェクトを消す
        public void CloneObjectsDestory()
        {
            // Destroys each clone that still exists, skipping entries that are already gone.
            if (cloneObjects != null)
            {
                foreach (var clone in cloneObjects)
                {
                    if (clone != null)
                    {
                        GameObjectUtil.Destroy(clone);
                    }  
                }
                // Empties the list so a later call does not visit destroyed objects again.
                cloneObjects.RemoveAll(_ => true);
            }
        }

        //保持している背景、ロゴをnullにする
        void BgTextureSetNull()
        {
            // Only the cache entries are dropped here; the UI fields are reset below.
            bgTexDict.Clear();
            logoMatDict.Clear();

            if (backgroundImage == null)
            {
                Debug.LogError("backgroundImage is null");
            }
            else
            {
                backgroundImage.texture = null;
            }
            
            if (logoImage == null)
            {
                Debug.LogError("logoImage is null");
            }
            else
            {
                logoImage.texture = null;
            }
        }

        void Update()
        {
            if (textTime == null)
            {
                Debug.LogError("textTime is null.");
                return;
            }

            // Called every frame; the ref arguments let the helper keep its countdown state in
            // this view's fields.
            MatchEventCountdown.UpdateRemainTime(textTime, finishTime, ref preTime, ref is1st, remainTime);
        }
    }
}
