/*
 * A partner panel that slides in from the side and shows a special practice's level, remaining
 * turns and intimacy gauge. Init captures three positions once: off (where the panel starts), on
 * (one panel width to the right) and pickup (a further quarter width). Show, Hide, Pickup and
 * DropOff tween between these positions and set Shown and Pickuped only when the tween completes,
 * while _moving makes any call that arrives mid-tween return with no effect. UpdatePartner is a
 * coroutine that makes the panel visible, animates the gauge, then plays the max animation or
 * brings the panel back from pickup. GaugeUpdating stays true for that whole span so callers can
 * wait on it.
 */
using System.Collections;
using Minerel.GUI;
using Minerel.Manager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class PracticePartner : MonoBehaviour
    {
        public bool GaugeUpdating { get; private set; }
        public bool Shown { get; private set; }
        public bool Pickuped { get; private set; }
        public ISpecialPractice Model { get; private set; }

        /// <summary>
        /// Gauge units per intimacy point; both maximum and current gauge values are scaled by it,
        /// so RequireIntimacy 5 gives a maximum of 15 and Intimacy 2 a value of 6.
        /// </summary>
        private const int GaugeDiameter = 3;
        [SerializeField] ProgressBar _intimacy;
        [SerializeField] Text _level;
        [SerializeField] Text _remainTurnCount;
        [SerializeField] Image _practiceType;
        [SerializeField] Image _characterIcon;
        [SerializeField] Image _carracterIconBase;
        [SerializeField] Image _carracterIconFrame;
        [SerializeField] GameObject _intimacyEffect;
        [SerializeField] GameObject _intimacyUpAnimation;
        [SerializeField] SuccessCardAnimationController _intimacyMaxAnimation;
        [SerializeField] SuccessCardAnimationController _intimacyMaxDoubleAnimation;

        [SerializeField] RectTransform _baseRect;
        private Vector2 _offAnchoredPosition;
        private Vector2 _onAnchoredPosition;
        private Vector2 _pickupAnchoredPosition;
        private bool _moving;

        public void Init(ISpecialPractice model)
        {
            this.Model = model;
            _intimacy.SetMaxValue(this.Model.RequireIntimacy * GaugeDiameter);
            _intimacy.SetCurrentValue(0);
            _intimacyEffect.SetActive(false);
            _intimacyUpAnimation.SetActive(false);
            _remainTurnCount.text = this.Model.RemainingTurnCount.ToString();
            _level.text = this.Model.Level.ToString();
            _practiceType.sprite = SuccessCardResources.I.GetPartnerTypeFlame(this.Model.CardGroup);
            _carracterIconBase.sprite = SuccessCardResources.I.GetPartnerIconBase(this.Model.CardGroup);
            _carracterIconFrame.sprite = SuccessCardResources.I.GetPartnerIconFlameWithGauge(this.Model.CardGroup);
            // The profile id is zero-padded to two digits, so id 7 gives the sprite name
            // thum_1070013_small.
            _characterIcon.sprite = IconAtlasManager.I.GetCardThumbnailSmall(string.Format("thum_1{0:D2}0013_small", this.Model.Model.characterProfileId));

            _offAnchoredPosition = _baseRect.anchoredPosition;
            // Example: an anchored x of -400 with a width of 400 puts on at 0 and pickup at 100.
            _onAnchoredPosition = new Vector2(_baseRect.anchoredPosition.x + _baseRect.sizeDelta.x, _baseRect.anchoredPosition.y);
            _pickupAnchoredPosition = new Vector2(_onAnchoredPosition.x + _baseRect.sizeDelta.x / 4, _onAnchoredPosition.y);

            // Shown is set at once below rather than on completion, and _moving is not set, so an
            // UpdatePartner started right after Init does not wait for this tween.
            _baseRect.DOAnchorPos(_onAnchoredPosition, 0.2f);

            Shown = true;
            Pickuped = false;

            PersistentSingleton<AudioManager>.I.PlaySe(AudioManager.SuccessCardSeId.shutaisakujo);
        }

        public IEnumerator UpdatePartner()
        {
            return UpdatePartner(this.Model);
        }

        public IEnumerator UpdatePartner(ISpecialPractice modelDate)
        {
            if(modelDate == null
                || modelDate.Model.id != this.Model.Model.id
                || modelDate.AllClear
            )
            {
                // 特訓が削除された時点で更新しても意味ないので抜ける
                yield break;
            }

            GaugeUpdating = true;

            if (!Shown)
            {
                Show();
            }

            // Show returns early while another tween runs, so waiting on Shown, rather than on the
            // Show call, is what puts the panel on screen before its values change.
            yield return new WaitUntil(() => Shown);

            _level.text = modelDate.Level.ToString();
            _remainTurnCount.text = modelDate.RemainingTurnCount.ToString();
            _intimacy.SetMaxValue(modelDate.RequireIntimacy * GaugeDiameter);
            _intimacyEffect.SetActive(true);
            // The rising animation appears only when the new target is above the current gauge
            // value.
            _intimacyUpAnimation.SetActive(_intimacy.GetCurrentValue() < (modelDate.Intimacy * GaugeDiameter));
            _intimacyMaxAnimation.gameObject.SetActive(false);

            // A target at or below the current value snaps the gauge with no animation; only a
            // rise goes through UpdateGauge.
            if(modelDate.Intimacy * GaugeDiameter <= _intimacy.GetCurrentValue())
            {
                _intimacy.SetCurrentValue(modelDate.Intimacy * GaugeDiameter);
            }
            else
            {
                yield return _intimacy.UpdateGauge(GaugeDiameter, modelDate.Intimacy);
            }

            _intimacyEffect.SetActive(false);
            _intimacyUpAnimation.SetActive(false);

            if (modelDate.IntimacyMax)
            {
                PersistentSingleton<AudioManager>.I.StopLoopAndFadeSe();
                _intimacyMaxAnimation.gameObject.SetActive(true);
                // Blocks until the max animation reports it is past normalized time 1, so
                // GaugeUpdating stays true through it.
                yield return new WaitUntil(() => _intimacyMaxAnimation.IsNomalizedTimeOver(1));
                _intimacyMaxAnimation.gameObject.SetActive(false);
            }
            else
            {
                if (this.Pickuped)
                {
                    this.DropOff();
                }

                // The wait holds until Pickuped is false, which also covers a DropOff tween that
                // was already running when DropOff was refused.
                yield return new WaitUntil(() => !Pickuped);
            }

            GaugeUpdating = false;
        }

        public void Delete()
        {
            // The object is destroyed once it has slid off; Shown is left unchanged.
            _baseRect.DOAnchorPos(_offAnchoredPosition, 0.2f).OnComplete(() => Destroy(this.gameObject));
        }

        public void Hide()
        {
            if (this.Model == null || !Shown || _moving)
            {
                return;
            }

            _moving = true;
            // The flags change only on completion, so Shown stays true while the panel is sliding
            // out.
            _baseRect.DOAnchorPos(_offAnchoredPosition, 0.2f).OnComplete(() => { Shown = false; Pickuped = false; _moving = false; });
        }

        public void Pickup()
        {
            if (this.Model == null || !Shown || Pickuped || _moving)
            {
                return;
            }

            _moving = true;
            _baseRect.DOAnchorPos(_pickupAnchoredPosition, 0.2f).OnComplete(() => { Pickuped = true; _moving = false; });
        }

        public void DropOff()
        {
            if (this.Model == null || !Shown || !Pickuped || _moving)
            {
                return;
            }

            _moving = true;
            _baseRect.DOAnchorPos(_onAnchoredPosition, 0.2f).OnComplete(() => { Pickuped = false; _moving = false; });
        }

        public void ResetPosition()
        {
            if (this.Model == null || !Shown)
            {
                return;
            }

            // Snaps to off with no tween and no _moving check, and clears Pickuped as well as
            // Shown.
            _baseRect.anchoredPosition = _offAnchoredPosition;
            Shown = false;
            Pickuped = false;
        }

        public IEnumerator ShowMaxWaitingAnimation()
        {
            _intimacyMaxDoubleAnimation.gameObject.SetActive(true);
            yield return new WaitUntil(() => _intimacyMaxDoubleAnimation.IsNomalizedTimeOver(1));
            _intimacyMaxDoubleAnimation.gameObject.SetActive(false);

            // One more frame passes after the animation object is turned off before the coroutine
            // ends.
            yield return null;
        }

        public void Show()
        {
            if (this.Model == null || Shown || _moving)
            {
                return;
            }

            _moving = true;
            _baseRect.DOAnchorPos(_onAnchoredPosition, 0.2f).OnComplete(() => { Shown = true; _moving = false; });
        }
    }
}
