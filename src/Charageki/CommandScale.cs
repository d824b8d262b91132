/*
 * Registers a "scale" script command that resizes a named scene object with a DOTween local-scale
 * tween. Every call parses key=value arguments into the instance fields and then builds the tween
 * from them, with the same argument rules, defaults and easing lookup as the rotate command. A
 * skipped script completes the tween at once. A TweenMonitor is attached when the target is found
 * so the tween manager can see when the object stops changing.
 */
using System;
using System.Globalization;
using DG.Tweening;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 拡大縮小コマンド
    /// </summary>
    public class CommandScale : MonoBehaviour
    {
        //対象
        private string target = string.Empty;
        //スケール
        private Vector3 position = new Vector3(0f, 0f, 0f);
        //実行時間
        private float duration = 1.0f;
        //現在の値を到達点として演出する
        private bool from = false;
        //ループ回数
        private int loopCount = 0;

        /// <summary>
        /// Resolved through CommandTweenCommon when the tween is built, so an unknown name falls
        /// back to Restart or OutQuad instead of failing.
        /// </summary>
        private string loopType = "Restart";
        private string ease = "OutElastic";

        private void Start()
        {
            // The scale command exists in the VM only after this component's Start has run.
            Register(ScriptVM.GetInstance());
        }

        /// <summary>
        /// VMへコマンドを登録
        /// </summary>
        /// <param name="vm"></param>
        public void Register(ScriptVM vm)
        {
            vm.AddCommand("scale", (args, prog) =>
            {
                Parse(args);
                // Execute relies on the fields Parse has just set, so the two calls stay in this
                // order.
                Execute(prog);
            });
        }

        /// <summary>
        /// パラメータをリセット
        /// </summary>
        private void ResetParam()
        {
            target = string.Empty;
            // The default target scale is zero on every axis, so "scale x=2" tweens toward (2, 0,
            // 0) and the object flattens on Y and Z; a script has to give all three axes to keep
            // its shape.
            position = new Vector3(0f, 0f, 0f);
            duration = 1.0f;
            from = false;
            loopCount = 0;

            loopType = "Restart";
            ease = "OutElastic";
        }

        /// <summary>
        /// 引数を解析
        /// </summary>
        /// <param name="args"></param>
        private void Parse(string[] args)
        {
            // Clears the previous scale call's values so an argument left out here gets its
            // default again.
            ResetParam();
            for (int i = 0; i < args.Length; i++)
            {
                // Only arguments that split into exactly two parts are used; "x=" passes this
                // check and then throws in float.Parse.
                string[] keyValue = args[i].Split('=');
                if (keyValue.Length != 2)
                {
                    continue;
                }

                // Matching is exact and case-sensitive, and "se" is accepted but has no effect
                // here.
                switch (keyValue[0])
                {
                    case "target":
                        target = TextFormater.FormatPath(keyValue[1]);
                        break;
                    case "x":
                        // float.Parse throws on a malformed number; the invariant culture is used,
                        // so the decimal separator is always '.'.
                        position.x = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "y":
                        position.y = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "z":
                        position.z = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "duration":
                        duration = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
                        break;
                    case "from":
                        from = bool.Parse(keyValue[1]);
                        break;
                    case "loopCount":
                        loopCount = int.Parse(keyValue[1]);
                        break;
                    case "loopType":
                        loopType = keyValue[1];
                        break;
                    case "easeType":
                        ease = keyValue[1];
                        break;
                    case "se":
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        private void Execute(Program prog)
        {
            // 対象を検索
            GameObject obj = CommonDef.GameObjectFind(target);
            // A target path that finds nothing leaves the command without any effect.
            if (obj != null)
            {
                //コマンド共通部クラス取得
                CommandTweenCommon tweenCommon = CommandTweenCommon.GetInstance();

                // 拡大縮小のTweenを追加
                if (from)
                {
                    // With From(), the object jumps to the given scale and grows or shrinks back
                    // to the scale it had when the command ran; x=0 y=0 z=0 therefore makes it
                    // grow from nothing.
                    obj.transform.DOScale(position, duration)
                        .From()
                        .SetLoops(loopCount, tweenCommon.GetLoopType(loopType))
                        .SetEase(tweenCommon.GetEase(ease));
                }
                else
                {
                    obj.transform.DOScale(position, duration)
                        .SetLoops(loopCount, tweenCommon.GetLoopType(loopType))
                        .SetEase(tweenCommon.GetEase(ease));
                }

                // DOKill(true) completes every tween on the transform, so the object takes the
                // tween's end scale in this frame.
                if (prog.isSkip)
                {
                    // Skip時はStartValueに遷移させる
                    obj.transform.DOKill(true);
                }

                // Added only if missing, so repeated scale commands share one monitor per object.
                TweenMonitor monitor = obj.GetComponent<TweenMonitor>();
                if (monitor == null)
                {
                    monitor = obj.AddComponent<TweenMonitor>();
                }
            }
        }
    }
}
