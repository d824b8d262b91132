/*
 * Sets up the VS screen shown before a match, using data from GameData. It shows both teams'
 * captain images with their backgrounds, school names, youth ranks, grade scores and league rank
 * icons. InitializeVsView stores the match type and then fills the images and texts. The text step
 * reads that match type to decide which rival details to hide. Resume shows the card animation and
 * raises IsFinished when the background button is clicked; callers read the flag through
 * IMatchAnimationComponent. OnModeExit hides the view, destroys the material instances it recorded
 * and clears the sprites, so the images stay empty until InitializeVsView runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Match;
using Minerel.Manager;
using UniRx;
using Minerel.Model;
using Minerel.Model.Master;
using Character = Minerel.Model.Master.Character;
using Minerel.Network;
using static Minerel.Match.Context;

namespace Minerel.Scene {
    /// <summary>
    /// VS演出のView
    /// </summary>
    public class MatchAnimationVsView : MonoBehaviour, IMatchAnimationComponent {
        // メンバー変数
        private bool isInitialized;
        /// <summary>
        /// Becomes true only when the background button is clicked after Resume, or at once if that
        /// button is missing; Resume resets it to false.
        /// </summary>
        private bool isFinished;
        /// <summary>
        /// Keeps the material from GetCharacterMaterialInstance that was put on myImage, so SetNull
        /// can Destroy it; it stays null if the image was never updated.
        /// </summary>
        private Material myMaterialInstance;
        private Material rivalMaterialInstance;
        [SerializeField]
        private Text myName;
        [SerializeField]
        private Text rivalName;
        [SerializeField]
        private Text myTeamLevel;
        [SerializeField]
        private Text myTeamLevelTitle;
        [SerializeField]
        private Text rivalTeamLevel;
        [SerializeField]
        private Text rivalTeamLevelTitle;
        [SerializeField]
        private Image myImage;
        [SerializeField]
        private Image rivalImage;
        [SerializeField]
        private Image myImageBG;
        [SerializeField]
        private Image rivalImageBG;
        [SerializeField]
        private GameObject myRankObj;
        [SerializeField]
        private GameObject rivalRankObj;
        [SerializeField]
        private Image myRankImg;
        [SerializeField]
        private Image rivalRankImg;
        [SerializeField]
        private GameObject myTeamGradeScoreObj;
        [SerializeField]
        private GameObject rivalTeamGradeScoreObj;
        [SerializeField]
        private Text myteamGradeScore;
        [SerializeField]
        private Text rivalteamGradeScore;

        [SerializeField]
        private Image matchCategory;

        /// <summary>
        /// Activated by Resume when the play-again sequence starts.
        /// </summary>
        [SerializeField]
        private GameObject cardAnimationObject;

        /// <summary>
        /// Its click is what ends the VS sequence in Resume.
        /// </summary>
        [SerializeField]
        private Button backgroundBtn; //操作を受け止めるボタン

        /// <summary>
        /// 試合のタイプ
        /// </summary>
        public MatchCommon.MatchType matchType;

        /// <summary>
        /// IMatchAnimationComponentより継承したプロパティ
        /// </summary>
        bool IMatchAnimationComponent.IsInitialized { get { return isInitialized; } }
        bool IMatchAnimationComponent.IsFinished { get { return isFinished; } }
        /// <summary>
        /// Always VS, whatever state the view is in.
        /// </summary>
        MatchAnimationScene.ViewMode IMatchAnimationComponent.ViewMode { get { return MatchAnimationScene.ViewMode.VS; } }

        /// <summary>
        /// 初回呼出 メソッド名通り
        /// </summary>
        void Awake() {
            Debug.Log("[MatchAnimationVsView] Awake");
        }
        /// <summary>
        /// 2回目呼出 メソッド名通り
        /// </summary>
        void Start() {
            Debug.Log("[MatchAnimationVsView] Start");
        }
        /// <summary>
        /// 初期化用メソッド
        /// </summary>
        public void Prepare() {
            Debug.Log("[MatchAnimationVsView] Prepare");
            // Only sets the flag; no UI is touched until InitializeVsView.
            isInitialized = true;
        }
        /// <summary>
        /// VSの初期化などを行うメソッド
        /// </summary>
        /// <param name="matchType_">試合のタイプ</param>	
        public void InitializeVsView(MatchCommon.MatchType matchType_) {
            gameObject.SetActive(true);
            // Must be set before SetGameObjects, which hides rival details for event and story
            // matches based on this field.
            matchType = matchType_;
            ReplaceCharacterImages();
            SetGameObjects();
        }

        private void ReplaceCharacterImages() {
            // Both images come from each team's captain.
            Character playerCharacter = GameData.playerTeam.GetCaptain().character;
            Character rivalCharacter = GameData.rivalTeam.GetCaptain().character;
            //対戦相手は最終上限で表示
            rivalCharacter = Manager.Master.Character.Get(Manager.Master.Awakening.GetUpperLimitAwakeningCharacterId(rivalCharacter.id));

            // If either captain's character is missing, no image changes, and any sprites already
            // on the images stay.
            if (playerCharacter == null || rivalCharacter == null) {
                return;
            }

            var playerSprite = playerCharacter.GetCharacterSprite();
            var playerMaterial = playerCharacter.GetCharacterMaterialInstance();

            var rivalSprite = rivalCharacter.GetCharacterSprite();
            var rivalMaterial = rivalCharacter.GetCharacterMaterialInstance();
            var bgPlayerChr = playerCharacter.GetBackgroundSprite();
            var bgRivalChr = rivalCharacter.GetBackgroundSprite();

            // If this correction table is null, both images and backgrounds stay at local (0,0).
            var correctionController = Manager.Master.CharacterImagePositionCorrectionValue;
            // アニメーション後の場所 背景画像を対象にしている
            Vector2 playerLocalPos = Vector2.zero;
            // Zero is also kept for a character whose correction row is missing; only a log marks
            // that case.
            Vector2 rivalLocalPos = Vector2.zero;

            if (correctionController != null) {
                CharacterImagePositionCorrectionValue correction = correctionController.Get(playerCharacter.id);
                if (correction == null) {
                    Debug.Log("[VsAnimation MyPos] position master not found");
                } else {
                    // For example, centerJustificationX 30 and Y -12 put both the character image
                    // and its background at local (30, -12), so the two move together.
                    playerLocalPos = new Vector2(correction.centerJustificationX, correction.centerJustificationY);
                }

                CharacterImagePositionCorrectionValue rivalCorrection = correctionController.Get(rivalCharacter.id);
                if (rivalCorrection == null) {
                    Debug.Log("[VsAnimation RivalPos] position master not found");
                } else {
                    rivalLocalPos = new Vector2(rivalCorrection.centerJustificationX, rivalCorrection.centerJustificationY);
                }
            }

            // The image, its material and its position change only when the sprite, the target
            // Image and the material are all present; otherwise the earlier values stay. Recording
            // the material here is what lets SetNull destroy it later.
            if (playerSprite != null && myImage != null && playerMaterial != null) {
                myImage.sprite = playerSprite;
                myImage.material = playerMaterial;
                myMaterialInstance = playerMaterial;
                myImage.rectTransform.localPosition = playerLocalPos;
            }

            // The background uses the same offset as the character, so they stay aligned.
            if (bgPlayerChr != null && myImageBG != null) {
                myImageBG.sprite = bgPlayerChr;
                myImageBG.rectTransform.localPosition = playerLocalPos;
            }

            // The rival's image follows the same rules as the player's, using the rival's fully
            // awakened character.
            if (rivalSprite != null && rivalImage != null && rivalMaterial != null) {
                rivalImage.sprite = rivalSprite;
                rivalImage.material = rivalMaterial;
                rivalMaterialInstance = rivalMaterial;
                rivalImage.rectTransform.localPosition = rivalLocalPos;
            }

            if (bgRivalChr != null && rivalImageBG != null) {
                rivalImageBG.sprite = bgRivalChr;
                rivalImageBG.rectTransform.localPosition = rivalLocalPos;
            }
        }

        /// <summary>
        /// Fills every field first; later blocks then clear or hide parts of it. The tutorial,
        /// event and story blocks therefore override anything set earlier in this method.
        /// </summary>
        private void SetGameObjects() {
            if (myName != null) {
                myName.text = GameData.playerTeam.SchoolName;
            }
            if (rivalName != null) {
                rivalName.text = GameData.rivalTeam.SchoolName;
            }
            if (myTeamLevel != null) {
                myTeamLevel.text = GameData.playerTeam.youthRank.ToString();
            }
            if (rivalTeamLevel != null) {
                rivalTeamLevel.text = GameData.rivalTeam.youthRank.ToString();
            }
            // A D evaluation hides the whole rank object. Any other grade looks up an icon whose
            // key is "league_rank_" followed by the enum value's name.
            if (TeamEvaluation.ConvertPointToTeamEvaluateEnum(GameData.playerTeam.teamGradeScore) != TeamEvaluateEnum.D) {
                if (myRankImg != null) {
                    Sprite icon = PersistentSingleton<IconAtlasManager>.I.GetLeagueRankIcon(
                            "league_rank_" + TeamEvaluation.ConvertPointToTeamEvaluateEnum(GameData.playerTeam.teamGradeScore));
                    // The Image gets a copy made by Instantiate, not the sprite object returned by
                    // the icon manager.
                    myRankImg.sprite = Instantiate(icon);
                    GameObjectUtil.ScalingRectTransformForImage(myRankImg, 1.0f, true);
                }
            } else {
                if (myRankObj != null) {
                    myRankObj.SetActive(false);
                }
            }

            // Same rule for the rival: a D evaluation hides the rank object, any other grade loads
            // an icon.
            if (TeamEvaluation.ConvertPointToTeamEvaluateEnum(GameData.rivalTeam.teamGradeScore) != TeamEvaluateEnum.D) {
                if (rivalRankImg != null) {
                    Sprite icon = PersistentSingleton<IconAtlasManager>.I.GetLeagueRankIcon(
                            "league_rank_" + TeamEvaluation.ConvertPointToTeamEvaluateEnum(GameData.rivalTeam.teamGradeScore));
                    rivalRankImg.sprite = Instantiate(icon);
                    GameObjectUtil.ScalingRectTransformForImage(rivalRankImg, 1.0f, true);
                }
            } else {
                if (rivalRankObj != null) {
                    rivalRankObj.SetActive(false);
                }
            }

            // The raw score is written even when the rank object was hidden above.
            if (myteamGradeScore != null) {
                myteamGradeScore.text = GameData.playerTeam.teamGradeScore.ToString();
            }
            if (rivalteamGradeScore != null) {
                rivalteamGradeScore.text = GameData.rivalTeam.teamGradeScore.ToString();
            }

            // During the MatchPartAStart tutorial step, both levels and their titles are cleared,
            // and both rank and score objects are hidden, whatever was set above.
            if (Tutorial.TutorialData.GetTurorialProgressEnum() == Tutorial.TutorialProgress.MatchPartAStart) {
                if (myTeamLevel != null) {
                    myTeamLevel.text = string.Empty;
                }
                if (myTeamLevelTitle != null) {
                    myTeamLevelTitle.text = string.Empty;
                }
                HideRivalTeamLevel();
                // ユースランク
                if (myRankObj != null) {
                    myRankObj.SetActive(false);
                }
                if (rivalRankObj != null) {
                    rivalRankObj.SetActive(false);
                }
                // ユース戦闘力
                if (myTeamGradeScoreObj != null) {
                    myTeamGradeScoreObj.SetActive(false);
                }
                if (rivalTeamGradeScoreObj != null) {
                    rivalTeamGradeScoreObj.SetActive(false);
                }
            }

			//　イベントの時は敵の強さは表示しない
            if(matchType == MatchCommon.MatchType.EventMatch) {
				// Event matches clear only the rival's level text and title; the rival's rank icon
				// and score stay visible.
				HideRivalTeamLevel();
			}

            // Story matches also hide the rival's rank object and score object.
            if(matchType == MatchCommon.MatchType.StoryMatch) {
				HideRivalTeamLevel();
				// ユースランク
				if(rivalRankObj != null) {
					rivalRankObj.SetActive(false);
				}
				// ユース戦闘力
				if(rivalTeamGradeScoreObj != null) {
					rivalTeamGradeScoreObj.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Clears the rival's level and its title; the tutorial, event-match and story-match cases
		/// all call it.
		/// </summary>
		private void HideRivalTeamLevel() {
			if (rivalTeamLevel != null) {
                rivalTeamLevel.text = null;
            }
            if (rivalTeamLevelTitle != null) {
                rivalTeamLevelTitle.text = null;
            }
        }
        /// <summary>
        /// 再開演出時に呼び出されるメソッド
        /// </summary>
        public void Resume() {
            // Reset so the caller waits for a new click before leaving the screen.
            isFinished = false; //画面からでる必要があるため。
            cardAnimationObject.SetActive(true);
            // With no button there is no way to finish, so the view logs an error and reports
            // itself finished at once.
            if (backgroundBtn == null) {
                Debug.LogError("backgroundBtn is null.");
                isFinished = true;
                return;
            }
            backgroundBtn.OnOneClick(() => {
                // Clicking stops any voice that is playing before marking the sequence finished.
                PersistentSingleton<AudioManager>.I.StopVoice();
                isFinished = true;
            });
        }

        /// <summary>
        /// モードに入った時の挙動
        /// </summary>
        public void OnModeEnter() {
            // Only shows the object; content comes from InitializeVsView.
            gameObject.SetActive(true);
        }
        /// <summary>
        /// モードから出る時の挙動
        /// </summary>
        public void OnModeExit() {
            gameObject.SetActive(false);
            // Done after hiding so the cleared images are never drawn.
            SetNull();
        }

        /// <summary>
        /// Destroys only the two material instances recorded in ReplaceCharacterImages, then clears
        /// material and sprite on the character images. The backgrounds never got a material here,
        /// so only their sprites are cleared.
        /// </summary>
        private void SetNull() {
            if (myImage != null) {
                if (myMaterialInstance != null) {
                    Destroy(myMaterialInstance);
                    myMaterialInstance = null;
                }
                myImage.material = null;
                myImage.sprite = null;
            }
            if (rivalImage != null) {
                if (rivalMaterialInstance != null) {
                    Destroy(rivalMaterialInstance);
                    rivalMaterialInstance = null;
                }
                rivalImage.material = null;
                rivalImage.sprite = null;
            }
            if (myImageBG != null) {
                myImageBG.sprite = null;
            }
            if (rivalImageBG != null) {
                rivalImageBG.sprite = null;
            }
        }
    }
}
