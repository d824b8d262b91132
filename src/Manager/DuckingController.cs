/*
 * Lowers BGM volume while a voice plays and brings it back once the voice ends. Execute stores the
 * voice, BGM source and master volume, derives per-step values, sets the polling flag and starts
 * FadeVolumeAtDucking. Update then checks the voice every frame. When the voice ends, it clears
 * the flag and starts the same coroutine again. The coroutine reads that flag to pick fade-down or
 * fade-up, so the flag must be set before each start.
 */
using System.Collections;
using UnityEngine;

namespace Minerel.Manager
{
    /// <summary>
    /// ダッキング処理を管理するコントローラークラス
    /// </summary>
    public class DuckingController : MonoBehaviour
    {
        [SerializeField]
        private float bgmVolumeRatioAtDucking = 0.2f;
        /// <summary>ダッキング 時間(秒) 開始</summary>
        [SerializeField]
        private float startSecond = 0.3f;
        /// <summary>ダッキング 時間(秒) 終了</summary>
        [SerializeField]
        private float endSecond = 1f;
        
        /// <summary>
        /// Each fade takes this many steps, so it divides both the volume drop and the start and
        /// end durations.
        /// </summary>
        private const int FadeExecuteCountMax = 10;
        private CriAtomSource bgm;
        private CriAtomSource voice;
        /// <summary>BGMのマスターボリューム</summary>
        private float bgmMasterVolume;
        /// <summary>ボイス再生完了のポーリング 実行有無</summary>
        private bool isPollingVoiceCompleted;
        /// <summary>ボリュームフェード実行中かどうか</summary>
        private bool isFadingForDucking;
        /// <summary>ボリュームのフェード 変更比率</summary>
        private float fadingVolumeRatio;
        /// <summary>ボリュームのフェード 変更間隔 開始</summary>
        private float fadingStartInterval;
        /// <summary>ボリュームのフェード 変更間隔 終了</summary>
        private float fadingEndInterval;

        /// <summary>
        /// ダッキング時のBGMボリューム比率(0~1)
        /// </summary>
        public float BgmVolumeRatioAtDucking
        {
            get { return bgmVolumeRatioAtDucking; }
        }

        public bool IsPollingVoiceCompleted
        {
            get { return isPollingVoiceCompleted; }
        }

        public bool IsFadingForDucking
        {
            get { return isFadingForDucking; }
        }

        /// <summary>
        /// ダッキング処理 実行
        /// </summary>
        public void Execute(CriAtomSource voiceValue, CriAtomSource bgmValue, float volumeValue)
        {
            this.voice = voiceValue;
            this.bgm = bgmValue;
            this.bgmMasterVolume = volumeValue;

            // While a voice is already being polled, later calls only swap in the new sources and
            // master volume; the step values are not recomputed and the fade is not restarted.
            if (!isPollingVoiceCompleted)
            {
                // BGMのボリューム低下　変化率、変更タイミング決定
                fadingVolumeRatio = (1.0f - bgmVolumeRatioAtDucking) / FadeExecuteCountMax;
                // With the defaults of 0.2, 0.3 s and 1 s, each step changes the ratio by 0.08,
                // fade-down steps are 0.03 s apart and fade-up steps are 0.1 s apart.
                fadingStartInterval = startSecond / FadeExecuteCountMax;
                fadingEndInterval = endSecond / FadeExecuteCountMax;

                ExecuteDuckingAtVoicePlaying();
            }
        }
        
        #region ダッキング処理

        /// <summary>
        /// Update処理
        /// </summary>
        private void Update()
        {
            CheckVoiceCompleted();
        }

        /// <summary>
        /// ボイス再生終了チェック
        /// </summary>
        private void CheckVoiceCompleted()
        {
            // ボイス再生完了のポーリング中ではない場合は処理を抜ける
            if (!isPollingVoiceCompleted)
            {
                return;
            }

            // Stop counts as completion as well as PlayEnd, so a voice cut off early still
            // restores the BGM.
            if (voice.status == CriAtomSource.Status.PlayEnd || voice.status == CriAtomSource.Status.Stop)
            {
                isPollingVoiceCompleted = false;
                
                // BGMのダッキング状態を戻す
                StartCoroutine("FadeVolumeAtDucking", 0f);
            }
        }

        /// <summary>
        /// ボイス再生時にダッキング処理
        /// </summary>
        private void ExecuteDuckingAtVoicePlaying()
        {
            // ボイス再生完了のポーリングフラグ
            isPollingVoiceCompleted = true;

            // BGMダッキング処理
            StopCoroutine("FadeVolumeAtDucking");
            // The running fade is stopped first so that a fade-up and a fade-down never change
            // bgm.volume at the same time.
            StartCoroutine("FadeVolumeAtDucking", 0f);
        }

        /// <summary>
        /// ダッキングに使用する音量のフェード
        /// </summary>
        public IEnumerator FadeVolumeAtDucking()
        {
            isFadingForDucking = true;
            
            // BGMのボリューム低下量をfadingVolumeRatio分ずつ下げていき、fadingIntervalで指定した時間に達するまでWait
            float additiveVolume = (bgmMasterVolume * fadingVolumeRatio);
            
            // ダッキング開始時
            if (isPollingVoiceCompleted)
            {
                // With a master volume of 1.0, ten steps of 0.08 take the BGM toward 0.2, and
                // Mathf.Max keeps it from dropping below that floor.
                for (int i = 0; i < FadeExecuteCountMax; i++)
                {
                    // ボリュームフェードダウン
                    bgm.volume = Mathf.Max(bgm.volume - additiveVolume, bgmMasterVolume * bgmVolumeRatioAtDucking);
                    
                    yield return new WaitForSeconds(fadingStartInterval);
                }
                
                // 誤差でぴったりの値にならない場合があるため最後に値を合わせる
                bgm.volume = bgmMasterVolume * bgmVolumeRatioAtDucking;
            }
            // ダッキング終了時 フェードアップ
            else
            {
                // Adds the same step ten times, so a master volume of 1.0 goes from 0.2 back to
                // about 1.0 over about 1 s.
                for (int i = 0; i < FadeExecuteCountMax; i++)
                {
                    // ボリュームフェードアップ
                    bgm.volume += additiveVolume;
                    
                    yield return new WaitForSeconds(fadingEndInterval);
                }
                
                bgm.volume = bgmMasterVolume;
            }
            
            // Callers read this through IsFadingForDucking, and it stays true until a fade runs to
            // its end.
            isFadingForDucking = false;
        }
        #endregion
    }
}
