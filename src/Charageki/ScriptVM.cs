/*
 * Runs loaded scripts through one shared instance built from two objects: an Environment holding
 * registered commands and variables, and a ProgramData holding the parsed program and its labels.
 * Commands are registered with AddCommand, scripts are loaded with Load or LoadWithDependency, and
 * CreateState returns a VMState that executes from a label using both objects. Variables are
 * declared, set and read here by name, and reserved names are refused. CleanUp swaps in fresh
 * objects, so states created earlier keep pointing at the old ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Minerel.Charageki
{
    public class ScriptVM
    {
        #region public static メソッド (Singleton)
        private static ScriptVM instance = null;

        /// <summary>
        /// Creates the instance on the first call and returns that same one afterwards; the public
        /// constructor still allows separate instances, which this method never returns.
        /// </summary>
        public static ScriptVM GetInstance()
        {
            if (instance == null)
            {
                instance = new ScriptVM();
            }
            return instance;
        }
        #endregion
        #region フィールド
        private Environment environment = new Environment();

        private ProgramData programData = new ProgramData();

        /// <summary>
        /// Only stored and reported here; CleanUp sets it back to false.
        /// </summary>
        private bool isSkippingFrame = false;
        #endregion
        #region public メソッド
        public ScriptVM() { }

        // スキップ中かどうか
        public bool IsSkippingFrame
        {
            get { return isSkippingFrame; }
            set { isSkippingFrame = value; }
        }

        public void Load(TextReader script)
        {
            // [NOTE]
            // ScriptVM::AddCommand()で登録した各種コマンドのアクションはロード前にやっておくこと
            programData.Load(script);
        }

        /// <summary>
        /// スクリプトを依存も含めてロードする.
        /// </summary>
        /// <param name="script"> スクリプト本体. </param>
        /// <param name="selector"> 依存スクリプト名から中身を選び出すdelegateメソッド. </param>
        public void LoadWithDependency(TextReader script, Func<string, TextReader> selector)
        {
            // 読み込みと同時に渡された依存関係情報の収集が実施される.
            programData.Load(script);

            // 依存関係にあるスクリプトたちをロードする.
            for (int i = 0; i < programData.Depends.Count; i = i + 1)
            {
                // 依存スクリプトは disk に読み込みに行くかもしれない.
                // 同期処理にするための実装.
                string name = programData.Depends[i];
                // Depends.Count is read again on every pass of the loop, so any names added to
                // Depends while a dependency is loading are also visited in this same loop.
                TextReader callTarget = selector(name);
                if (callTarget != null)
                {
                    programData.Load(callTarget);
                }
                else
                {
                    // A dependency that cannot be loaded is only logged, and loading continues
                    // with the remaining names.
                    Debug.LogErrorFormat("依存スクリプトをロード出来ませんでした。 filename:{0}", name);
                }
            }
        }

        public VMState CreateState(string labelName)
        {
            // No copy is made: the state holds the same environment and program data objects as
            // this VM until CleanUp replaces them here.
            return new VMState(environment, programData, labelName);
        }

        // NOTE:
        //  すべてのコマンドはメソッド宣言は以下のDelegate型にしなければならない。
        //      public bool AddCharaStandingPosition( List<object> args, VMState state, bool bSkipMode )
        public void AddCommand(string commandName, CommandDelegate commandDelegate)
        {
            // すでにロードを終えているscriptにも命令を入れ込める。
            environment.Commands[commandName] = commandDelegate;
        }

        public void AddTextCommand(CommandDelegate commandDelegate)
        {
            // Registers under the fixed name ProgramData.textCommandName and replaces any earlier
            // text command; AddCommand likewise overwrites an existing entry of the same name.
            environment.Commands[ProgramData.textCommandName] = commandDelegate;
        }

        public void CleanUp()
        {
            environment = null;
            environment = new Environment();
            programData = null;
            programData = new ProgramData();
            isSkippingFrame = false;
        }
        #endregion

        #region public メソッド (変数系)
        // variable {宣言時} にセットすべき値があるかチェック(主に高速ボタンのON/OFF状態)
        private void OverrideVariableOnDeclaration(string symbolName)
        {
            // 指定変数系コマンド
            CharagekiManager charaManager = CharagekiManager.I;

            // CharagekiManagerが雑ログでNullReferenceを起こすので応急処置
            if (charaManager != null)
            {
                // Pending initial values supplied by CharagekiManager, keyed by variable name.
                Dictionary<string, System.Object> varInitDic = charaManager.InternalGetVarInit();
                if(varInitDic.Count > 0)
                {
                    System.Object varInitValue = null;
                    varInitDic.TryGetValue(symbolName, out varInitValue);
                    // A name that is absent or maps to null leaves the declared value as it is.
                    if(varInitValue != null)
                    {
                        // データ取得時点でVarStgにセットすることで{N/A}問題の解消
                        // 定義時は値をDeclare、それ以降の参照はSetを使用し挙動の切り分けを行う
                        CharagekiManager.VariableSetValue(symbolName, varInitValue, false);
                        varInitDic.Remove(symbolName); // 獲得したので削除
                    }                    
                }
            }
        }

        /// <summary>
        /// 変数の型変換・値取得は行わない.  宣言のみ.
        /// </summary>
        /// <param name="symbolName"></param>
        /// <param name="value"></param>
        /// <param name="varType"></param>
        /// <returns>変数がすでに存在していた場合 true.</returns>
        public bool InternalDeclareValue(string symbolName, object value, VarClass.eVARTYPE varType)
        {
            // 予約語で始まるならエラー
            if (environment.IsSymbolReserved(symbolName))
            {
                CoreDebug.LogError("[ScriptVM] Variable(" + symbolName + ") is internally RESERVED!! Do not use this!!", "red");
                // A reserved name also returns false, the same result as a fresh declaration, but
                // nothing is stored.
                return false;
            }

            // 既に存在してたら追加しない。
            // 本当はあると程値を上書きしたいが、VarClassのdeclaredUserをfalseに戻すため、スクリプトの変数群は無駄にロードのたびに宣言していることになる→early returnすることにした。
            // 上書きしたいケースでは別途 InternalSetValue() を使ってください。
            bool isExisting = environment.Symbols.ContainsKey(symbolName);
            // For example, declaring hp as 10 and then as 20 keeps 10 and returns true the second
            // time; use InternalSetValue to change the value.
            if (!isExisting)
            {
                // 変数の保存.
                environment.Symbols[symbolName] = new VarClass(symbolName, varType, value, false);

                // 宣言時のオーバーライド
                OverrideVariableOnDeclaration(symbolName);
            }
            return isExisting;
        }

        /// <summary>
        /// 変数の型変換は行わない. 値のSetのみ
        /// </summary>
        /// <param name="symbolName"></param>
        /// <param name="value"></param>
        /// <returns>
        /// 成否を返す. 成功時 true. 失敗時 false.
        /// true は  変数がすでに存在する場合 のみ返す.
        /// </returns>
        public bool InternalSetValue(string symbolName, object value)
        {
            // 予約語で始まるならエラー
            if (environment.IsSymbolReserved(symbolName))
            {
                CoreDebug.LogError("[ScriptVM] Variable(" + symbolName + ") is internally RESERVED!! Do not use this!!", "red");
                return false;
            }

            bool isSuccess = false;
            // Unknown names are not declared here; the call just returns false.
            if (environment.Symbols.ContainsKey(symbolName))
            {
                environment.Symbols[symbolName].varValue = value;
                isSuccess = true;
            }

            return isSuccess;
        }

        public float InternalGetFloat(string symbolName)
        {
            // vm.GetVariable() と違うので再度型判定.
            var value = environment.GetSymbol(symbolName) as float?;
            // null covers both a missing symbol and a value of another boxed type, e.g. a stored
            // int 3 reads as 0 here because it does not unbox as float.
            if (value == null)
            {
                return 0.0f;
            }
            return (float)value;
        }
        public float InternalGetInt(string symbolName)
        {
            // vm.GetVariable() と違うので再度型判定.
            var value = environment.GetSymbol(symbolName) as int?;
            if (value == null)
            {
                return 0.0f;
            }
            // The stored int is returned as a float, so 7 comes back as 7.0f; a missing or non-int
            // value gives 0.
            return (float)value;
        }

        public string InternalGetString(string symbolName)
        {
            // vm.GetVariable() と違うので再度型判定.
            var value = environment.GetSymbol(symbolName) as string;
            if (value == null)
            {
                // Missing or non-string values give null rather than an empty string.
                return null;
            }

            return value;
        }

        public bool InternalGetBool(string symbolName)
        {
            var value = environment.GetSymbol(symbolName) as bool?;
            if (value == null)
            {
                // Missing or non-bool values read as false.
                return false;
            }

            return (bool)value;
        }
        #endregion

        #region public メソッドGetter
        public Environment GetEnvironment()
        {
            // Returns the live object, which CleanUp later replaces.
            return environment;
        }
        #endregion
    }
}
