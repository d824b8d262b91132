/*
 * Executes a loaded program starting from a label. Exec calls each instruction in turn and passes
 * itself, so commands can jump, call, return or exit, and can stop the loop by setting Input,
 * SkipInput, Pause, Wait or Lock. The loop also stops at the end of the program or after any
 * SetError. The position is held in programCount, which Exec advances after every instruction, so
 * the jump methods are written around that increment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Charageki
{
    public class VMState
    {
        // アクセス用オブジェクト
        private Environment environment;
        private ProgramData programData;

        public VMState(Environment environment, ProgramData programData, string labelName)
        {
            this.environment = environment;
            this.programData = programData;

            Pause = false;
            Wait = false;
            Lock = false;
            SkipInput = false;
            // No decrement happens here, since Exec has not run yet; an unknown label sets the
            // error flag, which keeps Exec from running at all.
            this.Goto(labelName, false);
        }

        // プロパティ
        public bool Input { get; set; }
        public bool SkipInput { get; set; }
        public bool Pause { get; set; }
        public bool Wait { get; set; }
        public bool End { get { return programCount < 0 || programCount >= programData.ProgramList.Count; } }
        public bool Error { get { return error; } }

        /// <summary>
        /// 停止判定
        /// </summary>
        public bool Lock { get; set; }
        /// <summary>
        /// エラー詳細取得用
        /// </summary>
        public string ErrorDetail { get { return errorDetail; } }

        public void Exec(bool bSkipMode)
        {
            while (!Input && !SkipInput && !Pause && !Wait && !End && !Error && !Lock)
            {
                programData.ProgramList[programCount].InvokeProgram(this, bSkipMode);
                programCount++;
            }
        }

        public bool Goto(string labelName, bool bCalledInExec = true)
        {
            if (!programData.Labels.TryGetValue(labelName, out programCount))
            {
                SetError("LABEL not found. '" + labelName + "'");
                return false;
            }

            // For example, a label at index 10 is stored as 9, and Exec's increment then runs
            // index 10 next.
            if (bCalledInExec)
            {
                // Execの中から実行された場合には参照先を一つ前にしておいて、次実行時にこの地点から実行されるようにする.
                // Readういんどうのシーンから実行された場合には補正しない.
                // メンバでもローカルでも受けて共有して問題ないように何もないところのものを使っておこう。
                programCount--;
            }
            return true;
        }

        public bool Gosub(string labelName)
        {
            // Pushes the index of the calling instruction; after Return restores it, Exec's
            // increment continues at the next one, e.g. a call at 5 resumes at 6.
            returnPoints.Push(programCount);
            return this.Goto(labelName, true);
        }

        public bool Return()
        {
            if (returnPoints.Count == 0)
            {
                SetError("return point stack is empty.");
                return false;
            }
            programCount = returnPoints.Pop();
            return true;
        }

        public void Exit()
        {
            // Any index past the end makes End true, and the extra margin keeps it past the end
            // after Exec's increment.
            programCount = programData.ProgramList.Count + 99;
        }

        /// <summary>
        /// 相対ジャンプ.
        /// endに到達後はfalseを返す.
        /// その場合も、exitは呼び出してend扱いにしているはずなので、
        /// PauseもWaitもSkipInputもfalseの場合は次行に進む.
        /// </summary>
        public bool RelativeJump(int relation)
        {
            // Exec still adds one afterwards, so from index 4 a relation of 1 moves to 5, and the
            // next instruction run is 6.
            programCount += relation;

            return !End;
        }

        // getter setter的なもの
        public object GetSymbol(string symbolName)
        {
            return environment.GetSymbol(symbolName);
        }

        public CommandDelegate GetCommand(string commandName)
        {
            return environment.GetCommand(commandName);
        }

        public object GetSymbolValue(string symbolName)
        {
            object symbol = GetSymbol(symbolName);
            return symbol;
        }

        public VarClass GetSymbolClass(string symbolName)
        {
            return environment.GetVarClass(symbolName);
        }

        // エラー設定
        public void SetError(string detail)
        {
            error = true;
            // Details accumulate, one per line. The first call concatenates onto null, which C#
            // treats as empty, and nothing here clears the error flag.
            errorDetail = errorDetail + detail + "\n";
        }

        // 再開用の処理行数
        private int programCount;
        // return用スタック
        private Stack<int> returnPoints = new Stack<int>();

        // エラー用
        private bool error;
        // エラー詳細に出力する文字列.
        private string errorDetail;
    }
}
