/*
 * Watches one game object and, each time TweenManager calls MainUpdate, decides whether it is
 * still animating by comparing the current transform, color and text with the previous frame, and
 * by checking a fade flag. The object counts as finished only after a frame where none of these
 * changed. Registration with the manager follows the component's lifetime. SkipTween forces every
 * kind of animation on the object to its end state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Charageki
{
    /// <summary>
    /// オブジェクトをTween管理クラスで制御するためのクラス
    /// </summary>
    public class TweenMonitor : MonoBehaviour
    {
        /// <summary>
        /// Starts true so a newly added monitor counts as busy before its first poll.
        /// </summary>
        private bool bIsTweening = true;
        private Vector3 vPosPrev = Vector3.zero;
        /// <summary>
        /// Euler angles read from a transform are never negative, so these sentinels make the first
        /// poll always report change, even when position still equals the zero default.
        /// </summary>
        private Vector3 vRotPrev = new Vector3(-9999, -9999, -9999);
        private Vector3 vScalePrev = new Vector3(-9999, -9999, -9999);

        /// <summary>
        /// フェードを制御するかどうか
        /// trueだとフェード制御するその間はスクリプト進行を止める
        /// </summary>
        public bool isCommandFade;
		
        /// <summary>
        /// Starts black, so an object whose first color is, say, white reports change on the first
        /// poll.
        /// </summary>
        private Color colPrev;

        public TweenMonitor()
        {
            // Repeats the field initial values.
            bIsTweening = true;
            vPosPrev = Vector3.zero;
            vRotPrev = new Vector3(-9999, -9999, -9999);
            vScalePrev = new Vector3(-9999, -9999, -9999);
            colPrev = Color.black;
        }

        /// <summary>
        ///	外部から削除されたときに自分をTween管理クラスから削除する
        /// </summary>
        public void OnDestroy()
        {
            // Runs when the component or its object is destroyed, including the destruction done
            // in SkipTween, so the manager stops polling a dead monitor.
            TweenManager.UnregisterToManager(this);
        }


        /// <summary>
        /// 起動時に自分をTween管理クラスに登録する
        /// </summary>
        public void Start()
        {
            // Registering in Start and not earlier means an object added by a command is first
            // polled on a later frame.
            TweenManager.RegisterToManager(this);
        }
        /// <summary>
        /// 	アップデートごとにTweenManagerから実行される。
        /// </summary>
        public void MainUpdate()
        {
            // Tween状態を、最初は無し（終了）にして、
            // それぞれの更新でTweenしているかチェックして、Tweenしていればまだ終わっていないとみなす
            bIsTweening = false;

            //========Transform

            if (CheckTweenTransform() == true)
            {
                // Each check is called on every update, even after an earlier one has already
                // found change, because each one also stores this frame's value for the next
                // comparison.
                bIsTweening = true;
            }

            //========カラーフェード
            if (CheckTweenColor() == true)
            {
                bIsTweening = true;
            }

            //========テキスト
            if (CheckTweenText() == true)
            {
                bIsTweening = true;
            }
			
			//========フェード制御
            if (CheckTweenFade() == true)
            {
                bIsTweening = true;
            }

        }

        /// <summary>
        /// Transformの変化を監視する
        /// </summary>
        /// <returns></returns>
        bool CheckTweenTransform()
        {
            bool isTweening = false;
            Vector3 vPos = transform.localPosition;
            Vector3 vRot = transform.localEulerAngles;
            Vector3 vScale = transform.localScale;

            // Exact vector comparison, so a movement of 0.001 already counts as still tweening.
            if (vPos != vPosPrev)
            {
                isTweening = true;
            }

            if (vRot != vRotPrev)
            {
                isTweening = true;
            }

            if (vScale != vScalePrev)
            {
                isTweening = true;
            }

            // The stored values become the baseline for the next poll, giving a one-frame window:
            // an object that stops moving reports false on the following poll.
            vPosPrev = vPos;
            vRotPrev = vRot;
            vScalePrev = vScale;

            return isTweening;
        }
        /// <summary>
        /// カラーフェードを監視する
        /// </summary>
        /// <returns></returns>
        bool CheckTweenColor()
        {
            bool isTweening = false;
            Text uiText = transform.GetComponent<Text>();
            Image uiImg = transform.GetComponent<Image>();
            Camera cam = transform.GetComponent<Camera>();

            // 今の色を取得
            Color colAsIs = Color.black;
            // Only one source is read, with Text first, then Image, then the camera background;
            // with none of them the color stays black and never reports change.
            if (uiText != null)
            {
                colAsIs = uiText.color;
            }
            else if (uiImg != null)
            {
                colAsIs = uiImg.color;
            }
            else if (cam != null)
            {
                colAsIs = cam.backgroundColor;
            }

            // 変わっているかどうか
            if (colAsIs != colPrev)
            {
                isTweening = true;
            }

            // Saved whatever the result, so the next poll compares against this frame's color.
            colPrev = colAsIs;

            return isTweening;
        }
        /// <summary>
        /// テキスト演出を監視する
        /// </summary>
        bool CheckTweenText()
        {
            bool isTweening = false;
            Text uiText = transform.GetComponent<Text>();
            // Checked only when a TextController is attached as well; the text counts as animating
            // while it differs from the controller's original text.
            if (uiText != null)
            {
                TextController txtCtrl = transform.GetComponent<TextController>();
                if (txtCtrl != null)
                {
                    string textOrg = txtCtrl.GetOriginalText();

                    if (uiText.text != textOrg)
                    {
                        isTweening = true;
                    }
                }
            }

            return isTweening;
        }

        /// <summary>
        /// フェード中かどうかを監視する
        /// </summary>
        bool CheckTweenFade()
        {
            bool isTweening = false;
            // An object not marked isCommandFade never blocks on the fade manager, even while a
            // fade is running.
            if (CharagekiFadeManager.Instance != null && this.isCommandFade)
            {
                isTweening = CharagekiFadeManager.Instance.isFadeAction;
            }

            return isTweening;
        }


        /// <summary>
        ///  このTweenMonitorが紐づくオブジェクトのTweenの進行状況を問い合わせるためのメソッド
        /// </summary>
        public bool IsTweening()
        {
            // Reports the result of the last MainUpdate, not a live check.
            return bIsTweening;
        }
        /// <summary>
        /// スキップされたときに呼ばれ、オブジェクトのTweenをスキップさせる
        /// 
        /// 注意！
        /// このスキップ処理は、同時に発生したTweenにも適応されるので、同時再生時にどのTweenも演出の違いが無い時だけ
        /// 同時発生 + スキップ 可能。
        /// それ以外は同時発生 + スキップ不可
        /// </summary>
        public void SkipTween()
        {
            //DOTweenのTweenをstopする
            this.transform.DOKill(true);

            //カラー演出コントローラがあれば強制的に終了させる
            ColorController colorController = this.transform.GetComponent<ColorController>();
            // EndTween is called with true to finish the color animation at once, in step with the
            // DOKill(true) above.
            if (colorController != null)
            {
                colorController.EndTween(true);
            }

            //テキスト演出モニターがあれば強制的にテキストを適応する
            Text uiText = transform.GetComponent<Text>();
            if (uiText != null)
            {
                TextController txtCtrl = transform.GetComponent<TextController>();
                if (txtCtrl != null)
                {
                    string textOrg = txtCtrl.GetOriginalText();
                    // Removing the controller and writing the full text leaves CheckTweenText with
                    // nothing to report on later polls.
                    UnityEngine.MonoBehaviour.Destroy(txtCtrl);
                    uiText.text = textOrg;
                }
            }

            //フェードのアニメーションもスキップされたら、フェードの即時スキップしないとおかしいことが起こるので
            //フェードコントローラがあればここでアクションキャンセルをしておく
            if (isCommandFade)
            {
                // The fade manager is finished first, and then the whole object is destroyed,
                // which also unregisters this monitor through OnDestroy.
                CharagekiFadeManager.Instance.FinishFade();

                //前に表示されたフェード用の板ポリが残らないように削除しておく
                Destroy(this.transform.gameObject);
            }
			
        }
    }
}
