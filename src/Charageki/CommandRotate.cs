/*
 * Registers a "rotate" script command that turns a named scene object with a DOTween
 * local-rotation tween. Each time the command runs, Parse fills the instance fields from its
 * key=value arguments, then Execute reads those same fields to build the tween. When the script is
 * being skipped, the tween is completed at once. In every case where the target is found, the
 * object is given a TweenMonitor so the tween manager can tell when it has stopped moving.
 */
using System.Globalization;
using System;
using DG.Tweening;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 回転コマンド
    /// </summary>
    public class CommandRotate : MonoBehaviour
    {
        //対象
        private string target = string.Empty;
        //角度
        private Vector3 position = new Vector3(0f, 0f, 0f);
        //実行時間
        private float duration = 1.0f;
        //現在の値を到達点として演出する
        private bool from = false;
        //ループ回数
        private int loopCount = 0;

        /// <summary>
        /// These names are resolved through CommandTweenCommon; a name it does not know, such as
        /// "restart" in lower case, falls back to Restart looping, and an unknown ease falls back
        /// to OutQuad.
        /// </summary>
        private string loopType = "Restart";
        private string ease = "OutElastic";

        private void Start()
        {
            // Until this component's Start has run, the VM has no rotate command from it.
            Register(ScriptVM.GetInstance());
        }

        /// <summary>
        /// VMへコマンドを登録
        /// </summary>
        /// <param name="vm"></param>
        public void Register(ScriptVM vm)
        {
            vm.AddCommand("rotate", (args, prog) =>
            {
                // Parse must run before Execute because Execute takes every setting from the
                // fields that Parse has just written.
                Parse(args);
                Execute(prog);
            });
        }

        /// <summary>
        /// パラメータをリセット
        /// </summary>
        private void ResetParam()
        {
            target = string.Empty;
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
            // Without this reset, an argument left out of one rotate call would keep the value
            // given by the previous call, for example a from=true leaking into the next command.
            ResetParam();
            for (int i = 0; i < args.Length; i++)
            {
                // An argument with no '=' gives one part and one like "a=b=c" gives three, so both
                // are skipped; "x=" gives an empty value, which float.Parse rejects by throwing.
                string[] keyValue = args[i].Split('=');
                if (keyValue.Length != 2)
                {
                    continue;
                }

                // Keys match exactly and with case, so "X=90" reaches default and is ignored.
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
                        // bool.Parse accepts "true" or "false" in any letter case and throws on
                        // other text such as "1".
                        from = bool.Parse(keyValue[1]);
                        break;
                    case "loopCount":
                        // DOTween treats -1 here as endless looping.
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
            // When no object matches the target path, the command does nothing and adds no
            // monitor.
            if (obj != null)
            {
                //コマンド共通部クラス取得
                CommandTweenCommon tweenCommon = CommandTweenCommon.GetInstance();

                // 回転のTweenを追加
                if (from)
                {
                    // FastBeyond360 lets the angles pass a full turn: z=720 with duration=2 spins
                    // the object twice about its local Z axis in two seconds. From() makes the
                    // object jump to the given angles and turn back to the rotation it had when
                    // the command ran.
                    obj.transform.DOLocalRotate(position, duration, DG.Tweening.RotateMode.FastBeyond360)
                        .From()
                        .SetLoops(loopCount, tweenCommon.GetLoopType(loopType))
                        .SetEase(tweenCommon.GetEase(ease));
                }
                else
                {
                    obj.transform.DOLocalRotate(position, duration, DG.Tweening.RotateMode.FastBeyond360)
                        .SetLoops(loopCount, tweenCommon.GetLoopType(loopType))
                        .SetEase(tweenCommon.GetEase(ease));
                }

                // DOKill(true) completes every tween on this transform before killing it, so the
                // object reaches the tween's end rotation in this same frame.
                if (prog.isSkip)
                {
                    // Skip時はStartValueに遷移させる
                    obj.transform.DOKill(true);
                }


                // The lookup keeps it to one monitor per object; the monitor's own Start registers
                // it with TweenManager, which then watches it every frame.
                TweenMonitor monitor = obj.GetComponent<TweenMonitor>();
                if (monitor == null)
                {
                    monitor = obj.AddComponent<TweenMonitor>();
                }
            }
        }
    }
}
