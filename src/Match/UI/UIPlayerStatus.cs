/*
 * Fills the player status panel for the current batter or pitcher: name, number, position icon, a
 * thumbnail with a condition icon, and up to four stat rows, each made of a value text and a
 * gauge. SetBatter and SetPitcher share the same Status array. They read the name and condition
 * from the player team in Context.GameData and the talent-adjusted stats from
 * Manager.Player.Character. The batter uses all four rows, and the pitcher the first three with
 * the fourth hidden. Ball speed uses its own gauge scale and every other stat a common one. Both
 * setters catch null and unassigned references, log them and stop, so a partly filled panel can
 * remain.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Minerel.Match.Data;
using Minerel.Model.Master;
using Minerel.GUI;
using Minerel.Model;

namespace Minerel.Match.UI
{
    public class UIPlayerStatus : MonoBehaviour
    {
        private const int AdjustmentTimeAfterSkillAnimationHide = 920; // スキル演出の終了からステータスが表示されるまでの調整時間(ミリ秒)
        [SerializeField]
        private GameObject playerThumbnail = null; // 右の打者背景の黒下地
        /// <summary>
        /// The thumbnail created by the last SetCharacterThumbnail call, kept so the next call can
        /// destroy it.
        /// </summary>
        private CharacterListItem currentThumbnail = null;
        [SerializeField]
        private Status[] status = new Status[System.Enum.GetNames(typeof(Status.FielderStatusIndex)).Length]; // 野手:ミート、走力、パワー、守備 投手:速度、制球力、スタミナ
        [SerializeField]
        private Image positionImage = null;
        [SerializeField]
        private Text playerName = null; // 右の打者の名前
        [SerializeField]
        private Text playerNumber = null; // 右の打者背番号
        [SerializeField]
        private GameObject batterLabelGroup = null;
        [SerializeField]
        private GameObject pitcherLabelGroup = null;

        [System.Serializable]
        public class Status
        {
            /// <summary>
            /// Common gauge scale: values are clamped to 1..9999 and mapped to a mask width of at
            /// most 100.
            /// </summary>
            const int MinGaugeProportion = 1;
            const int MaxGaugeProportion = 9999;
            /// <summary>
            /// Ball speed scale: values are clamped to 55..200, so the gauge is empty at 55 and
            /// full at 200.
            /// </summary>
            const int MinBallSpeedProportion = 55;
            const int MaxBallSpeedProportion = 200;
            
            [SerializeField]
            Image gaugeBase;
            [SerializeField]
            Image gauge;
            [SerializeField]
            Text val;
            [SerializeField]
            GameObject mask;

            public enum FielderStatusIndex
            {
                FielderStatusMeet = 0,
                FielderStatusAgility = 1,
                FielderStatusPower = 2,
                FielderStatusDefence = 3
            }
            
            public enum PitcherStatusIndex
            {
                PitcherStatusBallSpeed = 0,
                PitcherStatusAccuracy = 1,
                PitcherStatusStamina = 2,                
            }

            /// <summary>
            /// ステータスのセット
            /// </summary>
            public void Set(string val)
            {
                // A missing value text is ignored; the gauge is set by a separate call.
                if(this.val != null)
                {
                    this.val.text = val;
                }
            }

            /// <summary>
            /// ステータスの表示非表示
            /// </summary>
            public void SetActive(bool val)
            {
                if(gaugeBase != null)
                {
                    gaugeBase.gameObject.SetActive(val);
                }
                if(this.gauge != null)
                {
                    this.gauge.gameObject.SetActive(val);
                }
                if(this.val != null)
                {
                    this.val.gameObject.SetActive(val);
                }
                if(mask != null)
                {
                    this.mask.gameObject.SetActive(val);
                }
            }

            /// <summary>
            /// ステータスのゲージ割合のセット
            /// </summary>
            public void SetGaugeProportion(int val)
            {
                // Clamps, then scales to a width out of 100: 5000 gives 5000 / 9999 * 100 ≈ 50.0,
                // zero or negative values show the minimum 1 (≈ 0.01), and anything over 9999
                // shows the full width. The height stays 17.
                if(val < MinGaugeProportion)
                {
                    val = MinGaugeProportion;
                }
                else if(val > MaxGaugeProportion)
                {
                    val = MaxGaugeProportion;
                }
                var proportion = (float)val / (float)MaxGaugeProportion * 100f;
                mask.GetComponent<RectTransform>().sizeDelta = new Vector2(proportion,17f);
            }

            /// <summary>
            /// ステータスのゲージ割合のセット（球速は計算方法が少し違うよ）
            /// </summary>
            public void SetGaugeBallSpeedProportion(int val)
            {
                if(val < MinBallSpeedProportion)
                {
                    val = MinBallSpeedProportion;
                }
                else if(val > MaxBallSpeedProportion)
                {
                    val = MaxBallSpeedProportion;
                }
                // Measures from the 55 floor over a 145 range: 150 gives (150 - 55) / 145 * 100 ≈
                // 65.5, and anything at or below 55 gives an empty gauge.
                var speed = val - MinBallSpeedProportion;
                if(speed < 0)
                {
                    speed = 0;
                }
                var max = MaxBallSpeedProportion - MinBallSpeedProportion;
                var proportion = (float)speed / (float)max * 100f;
                mask.GetComponent<RectTransform>().sizeDelta = new Vector2(proportion,17f);
            }
        }

        public int GetAdjustmentTimeAfterSkillAnimationHide()
        {
            return AdjustmentTimeAfterSkillAnimationHide;
        }

        /// <summary>
        /// プレイヤーステータスのゲームオブジェクトの表示変更
        /// </summary>
        public new void SetActive(bool val)
        {
            this.gameObject.SetActive(val);
        }

        /// <summary>
        /// プレイヤーステータスの打者セット
        /// </summary>
        public void SetBatter(Member batter)
        {
            // A missing inspector reference, team member, character or profile throws inside this
            // block; the catch logs and returns, leaving whatever was set before the failure.
            try
            {
                batterLabelGroup.SetActive(true);
                pitcherLabelGroup.SetActive(false);

                // 右上の表示
                this.status[(int)Status.FielderStatusIndex.FielderStatusDefence].SetActive(true);
                var team = Context.GameData.playerTeam;
                // Name and condition come from the player team's member record; stats and the
                // thumbnail come from the player's character data, looked up by the same id.
                Member member = team.GetMember(batter.id);
                Model.Master.Character character = member.character;
                CharacterProfile profile = character.GetCharacterProfile();
                this.playerName.text = profile.FullName;
                // The number label shows the batting order.
                this.playerNumber.text = batter.battingOrder.ToString();
                positionImage.sprite = Position.GetPositionSprite(batter.position);

                // ゲームオブジェクトの設定
                var selectCharacter = Manager.Player.Character.GetCharacterById(batter.id);
                // If the character is not found, the thumbnail and the stat texts and gauges keep
                // the previous player's values.
                if(selectCharacter != null)
                {
                    // The talent-adjusted values feed both the text and the gauge of each row.
                    var fStatus = selectCharacter.GetTalentAppliedFielderStatus();

                    SetCharacterThumbnail(selectCharacter, member.condition);
                    
                    // 文字とパーセンテージの設定
                    this.status[(int)Status.FielderStatusIndex.FielderStatusMeet].Set(fStatus.meet.ToString());
                    this.status[(int)Status.FielderStatusIndex.FielderStatusPower].Set(fStatus.power.ToString());
                    this.status[(int)Status.FielderStatusIndex.FielderStatusAgility].Set(fStatus.agility.ToString());
                    this.status[(int)Status.FielderStatusIndex.FielderStatusDefence].Set(fStatus.defence.ToString());
                
                    // ゲージの設定
                    status[(int)Status.FielderStatusIndex.FielderStatusMeet].SetGaugeProportion(fStatus.meet);
                    status[(int)Status.FielderStatusIndex.FielderStatusPower].SetGaugeProportion(fStatus.power);
                    status[(int)Status.FielderStatusIndex.FielderStatusAgility].SetGaugeProportion(fStatus.agility);
                    status[(int)Status.FielderStatusIndex.FielderStatusDefence].SetGaugeProportion(fStatus.defence);
                }
            }
            catch (System.NullReferenceException e)
            {
                Debug.LogError(e.Message);
                return;
            }
            catch (UnassignedReferenceException e)
            {
                Debug.LogError(e.Message);
                return;
            }
        }

        /// <summary>
        /// プレイヤーステータスの投手セット
        /// </summary>
        public void SetPitcher(Member pitcher)
        {
            try
            {
                batterLabelGroup.SetActive(false);
                pitcherLabelGroup.SetActive(true);

                // 右上の表示
                this.status[(int)Status.FielderStatusIndex.FielderStatusDefence].SetActive(false);
                var team = Context.GameData.playerTeam;
                Member member = team.GetMember(pitcher.id);
                Model.Master.Character character = member.character;
                CharacterProfile profile = character.GetCharacterProfile();
                this.playerName.text = profile.FullName;
                this.playerNumber.text = pitcher.battingOrder.ToString();
                positionImage.sprite = Position.GetPositionSprite(pitcher.position);

                // ゲームオブジェクトの設定
                var selectCharacter = Manager.Player.Character.GetCharacterById(pitcher.id);
                if(selectCharacter != null)
                {
                    var pStatus = selectCharacter.GetTalentAppliedPitcherStatus();

                    SetCharacterThumbnail(selectCharacter, member.condition);
                    
                    // 文字とパーセンテージの設定
                    this.status[(int)Status.PitcherStatusIndex.PitcherStatusBallSpeed].Set(pStatus.ballSpeed.ToString() + Localize.I.Get("KPH"));
                    this.status[(int)Status.PitcherStatusIndex.PitcherStatusAccuracy].Set(pStatus.accuracy.ToString());
                    this.status[(int)Status.PitcherStatusIndex.PitcherStatusStamina].Set(pStatus.stamina.ToString());

                    // ゲージの設定
                    status[(int)Status.PitcherStatusIndex.PitcherStatusBallSpeed].SetGaugeBallSpeedProportion(pStatus.ballSpeed);
                    status[(int)Status.PitcherStatusIndex.PitcherStatusAccuracy].SetGaugeProportion(pStatus.accuracy);
                    status[(int)Status.PitcherStatusIndex.PitcherStatusStamina].SetGaugeProportion(pStatus.stamina);
                }
            }
            catch (System.NullReferenceException e)
            {
                Debug.LogError(e.Message);
                return;
            }
            catch (UnassignedReferenceException e)
            {
                Debug.LogError(e.Message);
                return;
            }
        }

        /// <summary>
        /// Adds a new thumbnail under playerThumbnail on every call, removing the previous one.
        /// </summary>
        private void SetCharacterThumbnail(Model.Character character, int condition)
        {
            if(playerThumbnail == null)
            {
                Debug.LogError("playerThumbnail is null");
                return;
            }
            // The thumbnail prefab is shared through Context.UIParts; without it nothing is
            // created and the old thumbnail stays.
            if(Context.UIParts.CharacterSquareThumbnailPrefab == null)
            {
                Debug.LogError("CharacterSquareThumbnailPrefab is null");
                return;
            }
            if(currentThumbnail != null)
            {
                Destroy(currentThumbnail.gameObject);
            }
			// Assigned before the null check, so a failed instantiate leaves currentThumbnail null
			// and the next call has nothing to destroy.
			var charaListItem = GameObjectUtil.InstantiateWith<CharacterListItem>(Context.UIParts.CharacterSquareThumbnailPrefab, playerThumbnail.transform);
            currentThumbnail = charaListItem;
            if(charaListItem == null)
            {
                Debug.LogError("charaListItem is null");
                return;
            }
			charaListItem.SetCharacter(character);
			// The condition value comes from the team member record that SetBatter or SetPitcher
			// looked up.
			charaListItem.SetConditionIconForce(condition);
        }
    }
}
