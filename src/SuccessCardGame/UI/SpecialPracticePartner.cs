/*
 * Drives the special-practice partner panel: three progress gauges with count texts, gauge-full
 * animators, a remaining-turn label, the partner's standing image and the win episode.
 * SetNewPartner stores the model's Level in _levelOnDisplay. RefreshPartnerInfo, GetClearStatus
 * and TryPlayWinEpisode later compare the model's current Level with that stored value and treat
 * any difference as a clear. RefreshPartnerInfo animates all three gauges at once and waits for
 * all of them to finish. TryPlayWinEpisode either hands the finish callback to an additive episode
 * scene or calls it directly, and Reset then drops the model and episode so that a later call
 * falls through.
 */
using System;
using System.Collections;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Scene;
using Minerel.Dialog;
using Minerel.Charageki.Data;
using Minerel.Model;
using Minerel.Model.Master;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SpecialPracticePartner : MonoBehaviour
    {
        /// <summary>
        /// Returned by GetClearStatus: Finish when the level is unchanged, Clear when it has
        /// changed, and AllCLear when the model reports AllClear.
        /// </summary>
        public enum ClearStatus
        {
            Finish,
            Clear,
            AllCLear
        }

        /// <summary>
        /// Multiplier between counts and gauge values; at 1, a count of 3 sets the gauge value to
        /// 3.
        /// </summary>
        private const int GaugeDiameter = 1;

        [SerializeField]
        private ProgressBar _requirePowerGauge;
        [SerializeField]
        private ProgressBar _requireSpeedGauge;
        [SerializeField]
        private ProgressBar _requireTechniqueGauge;

        /// <summary>
        /// Effect animators shown only while their gauge is moving; UpdateGauge waits for their
        /// state to finish before hiding them.
        /// </summary>
        [SerializeField]
        private Animator _requirePowerGaugeEffect;
        [SerializeField]
        private Animator _requireSpeedGaugeEffect;
        [SerializeField]
        private Animator _requireTechniqueGaugeEffct;

        /// <summary>
        /// Receive the GaugeMax trigger when their gauge fills; they are put back to Idle otherwise
        /// and for each new partner.
        /// </summary>
        [SerializeField]
        private Animator _powerGaugeMaxAnimator;
        [SerializeField]
        private Animator _speedGaugeMaxAnimator;
        [SerializeField]
        private Animator _techniqueGaugeMaxAnimator;

        [SerializeField]
        private Text _requirePowerText;
        [SerializeField]
        private Text _requireSpeedText;
        [SerializeField]
        private Text _requireTechniqueText;

        [SerializeField]
        private Text _remainTurnCount;

        [SerializeField]
        private SpecialPracticeInfomation _infomation;

        [SerializeField]
        private GameObject _spCharacterStandingImage;
        [SerializeField]
        private GameObject _practiceMessage;
        [SerializeField]
        private SuccessNextPracticeDisplay _nextPracticeDisplay;

        [SerializeField]
        private GameObject _clearTargetObject;

        /// <summary>
        /// Fetched from SuccessCardManager in SetNewPartner; while it is null, TryPlayWinEpisode
        /// only calls the finish callback.
        /// </summary>
        private SuccessEventOracle.SuccessEvent _winEpisode;

        private ISpecialPractice _model;

        // 表示している特別練習レベルを保持し、クリアしたかどうかの判定に使う。
        private int _levelOnDisplay;

        /// <summary>
        /// 完了したイラストが表示されている特別練習台へのターゲット
        /// </summary>
        public GameObject ClearTargetObject => _clearTargetObject;

        /// <summary>
        /// 特別練習台を初期化する
        /// </summary>
        public void Reset()
        {
            // After this call, TryPlayWinEpisode returns false and RefreshPartnerInfo fills the
            // gauges to their maximums; GetClearStatus needs a model, so SetNewPartner must run
            // again before it is called.
            _model = null;
            _winEpisode = null;
        }

        /// <summary>
        /// 特別練習モデルをリセットする
        /// </summary>
        /// <param name="model"></param>
        public void SetNewPartner(ISpecialPractice model)
        {
            // 表示項目に必要なもの一覧
            // 1.必要数値, 2.現在の数値, 3.獲得した絆の証、 4.特別練習相手のイラスト、5.特別練習に必要なキャラID infomation,

            _model = model;
            // A null model only clears the field, so the gauges, texts and image keep whatever the
            // previous partner left.
            if (_model == null)
            {
                return;
            }

            // Each gauge's maximum is the required point count and its current value is the clear
            // count; for example, a requirement of 5 with 2 clears shows 2 of 5 and the text
            // "2/5".
            _requirePowerGauge.SetMaxValue(_model.RequirePowerPoint * GaugeDiameter);
            _requireSpeedGauge.SetMaxValue(_model.RequireSpeedPoint * GaugeDiameter);
            _requireTechniqueGauge.SetMaxValue(_model.RequireTechniquePoint * GaugeDiameter);

            _requirePowerGauge.SetCurrentValue(_model.PowerClearCount * GaugeDiameter);
            _requireSpeedGauge.SetCurrentValue(_model.SpeedClearCount * GaugeDiameter);
            _requireTechniqueGauge.SetCurrentValue(_model.TechniqueClearCount * GaugeDiameter);



            _requirePowerText.text = $"{_model.PowerClearCount}/{_model.RequirePowerPoint}";
            _requireSpeedText.text = $"{_model.SpeedClearCount}/{_model.RequireSpeedPoint}";
            _requireTechniqueText.text = $"{_model.TechniqueClearCount}/{_model.RequireTechniquePoint}";

            // Resetting the trigger before Play keeps a GaugeMax left pending by the previous
            // partner from firing on the new one.
            _powerGaugeMaxAnimator.ResetTrigger("GaugeMax");
            _powerGaugeMaxAnimator.Play("Idle");
            _speedGaugeMaxAnimator.ResetTrigger("GaugeMax");
            _speedGaugeMaxAnimator.Play("Idle");
            _techniqueGaugeMaxAnimator.ResetTrigger("GaugeMax");
            _techniqueGaugeMaxAnimator.Play("Idle");

            _infomation.SetInfomation(_model);

            //相手のターン数の表示
            _remainTurnCount.text = (_model.SpecialTurnCount + 1).ToString();

            // Stored for later comparison with _model.Level; a different level after a refresh
            // means this practice was cleared.
            _levelOnDisplay = _model.Level;

            _winEpisode = SuccessCardManager.I.GetSpecialPracticeClearEpisode();

            //キャラの差し替え
            GameObjectUtil.DestroyChild(_spCharacterStandingImage.transform);

            // The profile id is zero-padded to two digits, so id 7 loads
            // "Episode/CharaPrefab/chara10701".
            var path = string.Format(
                "Episode/CharaPrefab/chara1{0:D2}01", model.Model.characterProfileId);
            var obj = Instantiate(
                ResourceManager.I.LoadObject<GameObject>(path));
            obj.transform.SetParent(_spCharacterStandingImage.transform);
            // The new copy is placed under the emptied container, scaled to 0.8 and anchored at
            // its origin.
            obj.transform.localScale = Vector3.one * 0.8f;
            obj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            obj.SetActive(true);

            _nextPracticeDisplay.SetNextCharacter();

        }

        /// <summary>
        /// リセットなしモデルを更新する
        /// </summary>
        /// <returns></returns>
        public IEnumerator RefreshPartnerInfo()
        {
            // With a null model, notClear is false, so the ternaries below never read the model
            // and each gauge targets its own maximum.
            bool notClear = _model != null && _levelOnDisplay == _model.Level;

            AudioManager.I.PlaySeWithLoopAndFade( SoundSymbolMapping.SeSymbol.SE_00097, false );

            // All three coroutines start before any is awaited, so the gauges move together, and
            // the yields below end only after the slowest one finishes.
            var powerCoroutine = StartCoroutine(UpdateGauge(_requirePowerGauge, _requirePowerGaugeEffect, _powerGaugeMaxAnimator, notClear ? _model.PowerClearCount : _requirePowerGauge.GetMaxValue(), notClear));
            var speedCoroutine = StartCoroutine(UpdateGauge(_requireSpeedGauge, _requireSpeedGaugeEffect, _speedGaugeMaxAnimator, notClear ? _model.SpeedClearCount : _requireSpeedGauge.GetMaxValue(), notClear));
            var techniqueCoroutine = StartCoroutine(UpdateGauge(_requireTechniqueGauge, _requireTechniqueGaugeEffct, _techniqueGaugeMaxAnimator, notClear ? _model.TechniqueClearCount : _requireTechniqueGauge.GetMaxValue(), notClear));

            // A cleared level blanks the count texts instead of showing the new level's counts.
            _requirePowerText.text = notClear ? $"{_model.PowerClearCount}/{_model.RequirePowerPoint}" : string.Empty;
            _requireSpeedText.text = notClear ? $"{_model.SpeedClearCount}/{_model.RequireSpeedPoint}" : string.Empty;
            _requireTechniqueText.text = notClear ? $"{_model.TechniqueClearCount}/{_model.RequireTechniquePoint}" : string.Empty;

            yield return powerCoroutine;
            yield return speedCoroutine;
            yield return techniqueCoroutine;

            // Stops the loop sound started above once every gauge has finished.
            AudioManager.I.StopLoopAndFadeSe();

            //相手のターン数の表示
            if (_model != null)
            {
                _remainTurnCount.text = (_model.SpecialTurnCount + 1).ToString();
            }
        }

        public ClearStatus GetClearStatus()
        {
            // AllClear is checked before the level comparison; the model must not be null here.
            if (_model.AllClear)
            {
                return ClearStatus.AllCLear;
            }

            return _model.Level == _levelOnDisplay ? ClearStatus.Finish : ClearStatus.Clear;
        }

        public ISpecialPractice GetModel()
        {
            return _model;
        }

        // 完了した場合、終了したときに呼ぶため引数で外から渡している
        public bool TryPlayWinEpisode(Action finishCallBack, bool eventSkip)
        {
            // The method goes on only when there is an episode and the model is null, its level
            // differs from the stored one, or it is all clear; otherwise the callback runs
            // immediately and the method returns false.
            if (_winEpisode == null || (_model != null && _model.Level == _levelOnDisplay && !_model.AllClear))
            {
                finishCallBack();
                return false;
            }

            if (eventSkip)
            {
                // The local copy keeps the episode reachable inside the dialog handler after Reset
                // clears the field.
                var winEpisode = _winEpisode;
                // The method returns true right away; finishCallBack runs later, either from the
                // episode scene or directly when the dialog answer is false.
                SuccessEventSkipDialog.OpenAsObservable(
                    winEpisode.EpisodeId, false).
                    Subscribe(b =>
                {
                    if (b)
                    {
                        winEpisode.CharagekiParameter.FinishCallback = finishCallBack;
                        CharagekiMainScene.ChangeScene(
                        winEpisode.CharagekiParameter, SceneOption.Additive);
                    }
                    else
                    {
                        //無視する場合は終了側で終了をしなければならない
                        finishCallBack();
                    }
                    Reset();
                });
            }
            else
            {
                // The callback is attached before the scene change so that the additive episode
                // scene can invoke it when the episode ends.
                _winEpisode.CharagekiParameter.FinishCallback = finishCallBack;
                CharagekiMainScene.ChangeScene(
                _winEpisode.CharagekiParameter, SceneOption.Additive);
                // Clearing the episode makes a repeated call return false and simply invoke its
                // callback.
                Reset();
            }

            return true;
        }

        /// <summary>
        /// 特別練習モード中は立ち絵を破棄しない
        /// </summary>
        public void DestroyStandingImageDisplay()
        {
            if (SuccessCardManager.I.IsSpecialPracticeMode)
            {
                return;
            }

            GameObjectUtil.DestroyChild(_spCharacterStandingImage.transform);
        }

        public void SetStandingImageDisplayActive(bool active)
        {
            _spCharacterStandingImage.SetActive(active);
        }

        public void SetPracticeMessageActive(bool active)
        {
            _practiceMessage.SetActive(active);
        }

        /// <summary>
        /// ゲージを動かすアニメーションを行う
        /// </summary>
        /// <param name="gauge"></param>
        /// <param name="upEffect"></param>
        /// <param name="maxAnimator"></param>
        /// <param name="currentCount"></param>
        /// <param name="notClear"></param>
        /// <returns></returns>
        private static IEnumerator UpdateGauge(ProgressBar gauge, Animator upEffect, Animator maxAnimator, int currentCount, bool notClear)
        {
            // The effect is shown only when the gauge will move; an equal value, or a parent that
            // is inactive in the hierarchy, ends the coroutine at once without touching the max
            // animator.
            upEffect.gameObject.SetActive(gauge.GetCurrentValue() != currentCount * GaugeDiameter);
            if (!upEffect.gameObject.activeInHierarchy)
            {
                yield break;
            }

            // In the clear case, the caller already passes the maximum as currentCount, so both
            // branches give the same target.
            yield return gauge.UpdateGauge(1f, notClear ? currentCount : gauge.GetMaxValue());
            // Waits for the up effect's current state to run past its full length before checking
            // whether the bar is full.
            yield return new WaitUntil(() => upEffect.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f);
            // Fires GaugeMax only if the bar reports Max after the update.
            SetGaugeAnimator(maxAnimator, gauge);
            yield return null; //次のフレームになるまで待たないとstateが更新されない。
            upEffect.gameObject.SetActive(false);
            // Ends once the max animator settles in either its Loop or its Idle state.
            yield return new WaitUntil(() =>
            {
                var currentState = maxAnimator.GetCurrentAnimatorStateInfo(0);
                return currentState.IsName("Loop") || maxAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle");
            });
        }

        /// <summary>
        /// ゲージが満タンの時に光るかどうか
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="progressBar"></param>
        private static void SetGaugeAnimator(Animator animator, ProgressBar progressBar)
        {
            // Resetting the trigger and forcing Idle makes a bar that is not full leave whatever
            // glow state it was in.
            if (progressBar.Max)
            {
                animator.SetTrigger("GaugeMax");
            }
            else
            {
                animator.ResetTrigger("GaugeMax");
                animator.Play("Idle");
            }
        }
    }
}
