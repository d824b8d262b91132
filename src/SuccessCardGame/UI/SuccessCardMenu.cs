/*
 * Runs the in-game menu: each button opens a dialog or an additive scene and then closes the menu,
 * and a toggle stores the event-skip preference. Open must receive a session with a Story, since
 * it reads the story title and shows section progress and three score displays from
 * SuccessCardManager. Close hides the menu and drops the session. The giveup button asks for
 * confirmation and calls GiveupGame on the scene only if the player confirms.
 */
using Minerel.Charageki.Data;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Scene;
using Minerel.Success.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardMenu : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key whose presence alone means event skip is on.
        /// </summary>
        private const string EventSkipSetting = "EventSkip";
        
        [SerializeField] private Button _settingButton;

        [SerializeField] private Button _orderButton;

        [SerializeField] private Button _giveupButton;

        [SerializeField] private Button _skillCheckButton;

        [SerializeField] private Button _logButton;

        [SerializeField] private Button _helpButton;

        [SerializeField] private Button _closeButton;

        [SerializeField] private Text _storyTitle;

        [SerializeField] private Text _storyProgress;

        [SerializeField] private SuccessCardScoreDisplay _cardScore;

        [SerializeField] private SuccessCardScoreDisplay _bondsEvidence;
        
        [SerializeField] private SuccessCardScoreDisplay _treasureBox;

        [SerializeField] private SuccessCardScene _scene;

        [SerializeField] private Toggle _eventSkipButton;

        private StorySession _session;


        /// <summary>
        /// 戦略会議スキップフラグ
        /// </summary>
        public static bool EventSkip
        {
            // Checks only whether the key exists, so any stored value counts as on.
            get { return PlayerPrefs.HasKey(EventSkipSetting); }
            private set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(EventSkipSetting, 1);
                }
                else
                {
                    // Turning the setting off removes the key rather than storing zero, which the
                    // getter relies on.
                    PlayerPrefs.DeleteKey(EventSkipSetting);
                }
            }
        }

        private void Awake()
        {
            _settingButton.OnOneClick(() =>
            {
                DialogBase<MenuConfigDialog>.Open();
                Close();
            });
            _orderButton.OnOneClick(() =>
            {
                // _session is passed before Close clears it; swapping these two steps would pass
                // null.
                SceneBase<SuccessOrderCheckScene, StorySession>.ChangeScene(_session, SceneOption.Additive);
                Close();
            });
            _giveupButton.OnOneClick(() =>
            {
                // The menu closes right away, and the confirm callback runs later, only on a true
                // dialog result.
                ShowGiveupWarning(() =>
                {
                    _scene.GiveupGame();
                });
                Close();
            });
            _skillCheckButton.OnOneClick(() =>
            {
                SceneBase<SuccessSkillCheckScene>.ChangeScene(SceneOption.Additive);
                Close();
            });
            _logButton.OnOneClick(() =>
            {
                DialogBase<CharagekiLogDialog, EpisodeLog>.Open(PersistentSingleton<SuccessCardManager>.I.GetLog());
                Close();
            });
            _helpButton.OnOneClick(() =>
            {
                DialogBase<InstantHelpDialog, int>.Open(47);
                Close();
            });
            _closeButton.OnOneClick(Close);

            // トグルの初期化
            _eventSkipButton.isOn = EventSkip;
            // The listener is added after isOn is set, so restoring the saved state neither writes
            // it back nor plays the sound effect.
            _eventSkipButton.onValueChanged.AddListener(arg =>
            {
                EventSkip = arg;
                PersistentSingleton<AudioManager>.I.PlaySe(6);
            });
        }

        /// <summary>
        /// メニューを閉じる
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
            // Once the session is cleared, Open must be called again before the order button has a
            // session to pass.
            _session = null;
        }

        /// <summary>
        /// メニューを開く
        /// </summary>
        /// <param name="session"></param>
        public void Open(StorySession session)
        {
            _session = session;

            _storyTitle.text = _session.Story.title;
            // Shows the current section over the total; for example, section 3 of 10 reads 3/10話.
            _storyProgress.text = string.Format("{0}/{1}話", PersistentSingleton<SuccessCardManager>.I.Section,
                PersistentSingleton<SuccessCardManager>.I.TotalSectionNumber);

            // The score displays are refreshed from the manager each time the menu opens.
            _cardScore.UpdateToSuccessCardScore(PersistentSingleton<SuccessCardManager>.I.GameScore.CardScore, false);
            _bondsEvidence.UpdateToSuccessBondsEvidence(PersistentSingleton<SuccessCardManager>.I.GameScore.BondsEvidence);
            _treasureBox.UpdateToTreasureBox(PersistentSingleton<SuccessCardManager>.I.GameScore.TreasureBox);
            gameObject.SetActive(true);
        }

        public void SetEventSkipActive(bool active)
        {
            // Shows or hides only the toggle; the stored preference is unchanged.
            _eventSkipButton.gameObject.SetActive(active);
        }

        #region メソッド

        /// <summary>
        /// ゲーム終了警告の表示
        /// </summary>
        /// <param name="onConfirm"></param>
        private void ShowGiveupWarning(System.Action onConfirm)
        {
            // AddTo(this) ties the subscription to this component, so it is disposed when the menu
            // is destroyed.
            OkCancelDialog
                .ShowSimpleDialog(
                    NonMonoSingleton<Localize>.I.Get("SuccessGiveupDialogTitle"),
                    NonMonoSingleton<Localize>.I.Get("SuccessGiveupDialogDescription"))
                .Subscribe(result =>
                {
                    // A cancel result or a null callback does nothing.
                    if (result && onConfirm != null)
                    {
                        onConfirm();
                    }
                })
                .AddTo(this);
        }

        #endregion
    }
}
