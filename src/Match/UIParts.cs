/*
 * A serializable bundle of match UI references, exposed through properties. Initialize loads each
 * prefab through the resource manager and instantiates it. The announcer, personal skill list and
 * rain go under uiCanvas, so uiCanvas must be set (serialized or via SetCanvas) first. The team
 * skill list and both cut-ins are created through GameObjectUtil without a parent argument, and
 * each cut-in gets SetCamera right after creation. The CutinSmall and CutinLarge getters create
 * their object on first access if it is still null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameData = Minerel.Match.Data.Game;
using static Minerel.PersistentSingleton<Minerel.Manager.ResourceManager>;
using ResourceManager = Minerel.Manager.ResourceManager;
using Minerel.GUI;

namespace Minerel.Match
{
	[Serializable]
    public class UIParts
    {
        [SerializeField]
        private GameObject uiCanvas;
        [SerializeField]
        private UI.UIAnnouncer announcer;
        [SerializeField]
        private UI.UIGameSituation gameSituationLarge;
        [SerializeField]
        private UI.UIGameSituation gameSituationSmall;
        [SerializeField]
        private UI.UIPlayerStatus playerStatus;
        [SerializeField]
        private UI.UITeamMember teamMember;
        [SerializeField]
        private UI.UITodaysPerformance todaysPerformance;
        [SerializeField]
        private UI.UIPersonalSkillList personalSkillList;
        [SerializeField]
        private UI.UITeamSkillList teamSkillList;
        [SerializeField]
        private UI.CutinSmall cutinSmall;
        [SerializeField]
        private UI.CutinLarge cutinLarge;
        [SerializeField]
        private UI.CutinString cutinString;
        [SerializeField]
        private GameObject characterSquareThumbnailPrefab;

        public UI.UIAnnouncer Announcer {
            get { return announcer; }
        }
        public UI.UIGameSituation GameSituationLarge {
            get { return gameSituationLarge; }
        }
        public UI.UIGameSituation GameSituationSmall {
            get { return gameSituationSmall; }
        }
        public UI.UIPlayerStatus PlayerStatus {
            get { return playerStatus; }
        }
        public UI.UITeamMember TeamMember {
            get { return teamMember; }
        }
        public UI.UITodaysPerformance TodaysPerformance {
            get { return todaysPerformance; }
        }
        public UI.UIPersonalSkillList PersonalSkillList {
            get { return personalSkillList; }
            set { personalSkillList = value; }
        }
        public UI.UITeamSkillList TeamSkillList {
            get { return teamSkillList; }
        }
        /// <summary>
        /// Lazy creation means reading this property can instantiate a prefab.
        /// </summary>
        public UI.CutinSmall CutinSmall {
            get {
                if (cutinSmall == null) {
                    InitializeCutinSmall();
                }
                return cutinSmall;
            }
        }
        public UI.CutinLarge CutinLarge {
            get {
                if (cutinLarge == null) {
                    InitializeCutinLarge();
                }
                return cutinLarge;
            }
        }
        public UI.CutinString CutinString {
            get { return cutinString; }
            set { cutinString = value; }
        }
        public GameObject CharacterSquareThumbnailPrefab {
            get { return characterSquareThumbnailPrefab; }
        }

        /// <summary>
        /// Only the canvas's GameObject is stored; it becomes the parent for canvas-placed parts.
        /// </summary>
        public void SetCanvas(Canvas canvas) {
            this.uiCanvas = canvas.gameObject;
        }

        /// <summary>
        /// Cut-ins go through their properties, so this can create them. Every other field must
        /// already be non-null.
        /// </summary>
        public void SetActiveAll(bool val) {
            announcer.SetActive(val);
            gameSituationLarge.SetActive(val);
            gameSituationSmall.SetActive(val);
            playerStatus.SetActive(val);
            teamMember.SetActive(val);
            todaysPerformance.SetActive(val);
            personalSkillList.SetActive(val);
            teamSkillList.SetActive(val);
            CutinSmall.SetActive(val);
            CutinLarge.SetActive(val);
            cutinString.SetActive(val);
        }

        /// <summary>
        /// Every call creates new instances and overwrites the stored references. Earlier instances
        /// are not destroyed here.
        /// </summary>
        public void Initialize()
        {
            InitializeAnnouncer();
            InitializeTeamSkill();
            InitializePersonalSkill();
            InitializeCutinSmall();
            InitializeCutinLarge();
            InitializeRain();
        }

        public void InitializeAnnouncer()
        {
            var announcerPrefab = I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchAnnouncer");
            // Passing false for worldPositionStays keeps the prefab's local layout relative to the
            // canvas.
            GameObject obj = UnityEngine.Object.Instantiate(announcerPrefab, uiCanvas.gameObject.transform, false) as GameObject;
            announcer = obj.GetComponent<UI.UIAnnouncer>();
        }

        public void InitializeTeamSkill()
        {
            var teamSkillPrefab = I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchSkillTeam");
            teamSkillList = GameObjectUtil.InstantiateWith<UI.UITeamSkillList>(teamSkillPrefab);
        }

        public void InitializePersonalSkill()
        {
            var personalSkillPrefab = I.LoadObject<GameObject>("AnimationPrefabs/Match/Pre_MatchCharacterSkill");
            personalSkillList = GameObjectUtil.InstantiateWith<UI.UIPersonalSkillList>(personalSkillPrefab, uiCanvas.gameObject.transform);
        }

        public void InitializeCutinSmall()
        {
            var cutInPrefab = I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchCutinType3");
            cutinSmall = GameObjectUtil.InstantiateWith<UI.CutinSmall>(cutInPrefab);
            // The camera is assigned right after creation, before the cut-in is used.
            cutinSmall.SetCamera();
        }

        public void InitializeCutinLarge()
        {
            var cutInPrefab = I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchCutinType2");
            cutinLarge = GameObjectUtil.InstantiateWith<UI.CutinLarge>(cutInPrefab);
            cutinLarge.SetCamera();
        }

        public void InitializeRain()
        {
            var weatherPrefab = I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchWeatherRain");
            // No reference to the rain object is kept. It stays under the canvas with no handle
            // here to reach it.
            GameObject obj = UnityEngine.Object.Instantiate(weatherPrefab, uiCanvas.gameObject.transform, false) as GameObject;
        }
    }
}
