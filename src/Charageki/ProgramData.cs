/*
 * Parses script text line by line into a flat list of Program delegates that a VMState runs. Each
 * line is tried in turn as empty, a label or an include, then as a word starting with an ASCII
 * letter. A line that fails all of these becomes a dialogue command. Control words become calls on
 * VMState, and if/else/endif blocks are tracked on a stack whose targets are filled in when endif
 * is read. Each Load ends its part of ProgramList with an exit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Minerel.Charageki
{
    using Match = System.Text.RegularExpressions.Match;

    /// <summary>
    /// Loaded scripts: the programs in line order, the labels that index into them and the names
    /// of the scripts they depend on. Each Load appends to the same lists.
    ///
    ///   *label                      ラベル
    ///   #include name               依存スクリプト
    ///   goto label / gosub label / return / exit
    ///   if name==value / else / endif   (==, !=, >=, <=, >, <)
    ///   command arg, arg, ...       登録済みコマンド
    ///   それ以外の行                会話文 (textCommandName のコマンドに渡す)
    /// </summary>
    public class ProgramData
    {
        #region 定数
        // 会話文コマンドの予約名. コマンド名は英字で始まるので重ならない.
        public const string textCommandName = "@text";

        /// <summary>
        /// The \G at the start of each pattern except conditionPattern anchors the match to where
        /// the search begins, so a line is consumed piece by piece.
        /// </summary>
        private static readonly Regex emptyPattern = new Regex(@"\G\s*$");
        private static readonly Regex labelPattern = new Regex(@"\G\*(\w+)\s*$");
        private static readonly Regex dependPattern = new Regex(@"\G#include\s+(.+?)\s*$");
        /// <summary>
        /// A command word must start with an ASCII letter, so "Hello there" is read as the command
        /// Hello, while a line starting with Japanese text falls through to dialogue.
        /// </summary>
        private static readonly Regex commandPattern = new Regex(@"\G([a-zA-Z]\w*)\s*");
        /// <summary>
        /// Each match takes one piece up to the next comma, plus that comma and any spaces after
        /// it, so "name=a, file=b" yields "name=a" and then "file=b". Quotes get no special
        /// handling.
        /// </summary>
        private static readonly Regex argumentPattern = new Regex(@"\G(\s*[^,]+),?\s*");
        private static readonly Regex restPattern = new Regex(@"\G(.*?)\s*$");
        /// <summary>
        /// This pattern is not anchored and runs on the rest of an if line. The two-character
        /// operators come first, so "a&gt;=1" is not read as "a" &gt; "=1".
        /// </summary>
        private static readonly Regex conditionPattern = new Regex(@"^(\w+)\s*(==|!=|>=|<=|>|<)\s*(.+)$");
        #endregion

        #region フィールド
        // if ~ else ~ endif の飛び先. endif まで読んでから決まる.
        private class Block
        {
            /// <summary>
            /// A value of -1 means not yet known; both targets become absolute ProgramList indexes
            /// at else, at endif or at the end of Load.
            /// </summary>
            public int falseTarget = -1;
            public int endTarget = -1;
            /// <summary>
            /// This flag marks that the block already has its else, so a second else is rejected.
            /// </summary>
            public bool hasElse = false;
        }
        #endregion

        #region プロパティ
        public List<Program> ProgramList { get; private set; }
        /// <summary>
        /// Maps each label name to the ProgramList index of the first program after it; indexes
        /// stay absolute across every Load into this object.
        /// </summary>
        public Dictionary<string, int> Labels { get; private set; }
        public List<string> Depends { get; private set; }
        #endregion

        #region public メソッド
        public ProgramData()
        {
            ProgramList = new List<Program>();
            Labels = new Dictionary<string, int>();
            Depends = new List<string>();
        }

        public void Load(TextReader script)
        {
            var blocks = new Stack<Block>();
            string line;
            int lineNumber = 0;
            while ((line = script.ReadLine()) != null)
            {
                lineNumber++;
                line = TextFormater.FormatLine(line);
                var lp = new LineParser(line);
                Match match;

                if (lp.Query(emptyPattern, out match))
                {
                    continue;
                }
                if (lp.Query(labelPattern, out match))
                {
                    string labelName = match.Groups[1].Value;
                    // A repeated label is reported and skipped, so the first definition wins.
                    if (Labels.ContainsKey(labelName))
                    {
                        CoreDebug.LogError("[ProgramData] LABEL already defined. '" + labelName + "' line:" + lineNumber, "red");
                        continue;
                    }
                    // 次に積まれる命令を指す.
                    Labels[labelName] = ProgramList.Count;
                    continue;
                }
                if (lp.Query(dependPattern, out match))
                {
                    string depend = TextFormater.FormatPath(match.Groups[1].Value);
                    // 同じ名前は一度だけ. 循環しても読み込みは終わる.
                    if (!Depends.Contains(depend))
                    {
                        Depends.Add(depend);
                    }
                    continue;
                }
                // A line with no leading command word becomes dialogue: restPattern takes the line
                // without trailing spaces as the dialogue command's single argument.
                if (!lp.Query(commandPattern, out match))
                {
                    lp.Query(restPattern, out match);
                    AddCommand(textCommandName, new string[] { match.Groups[1].Value });
                    continue;
                }

                string commandName = match.Groups[1].Value;
                Match rest;
                switch (commandName)
                {
                    case "goto":
                    {
                        lp.Query(restPattern, out rest);
                        string labelName = rest.Groups[1].Value;
                        // The label is resolved only when the goto runs, so jumps forward to
                        // labels defined further down work.
                        ProgramList.Add(new Program((state, prog) => state.Goto(labelName)));
                        break;
                    }
                    case "gosub":
                    {
                        lp.Query(restPattern, out rest);
                        string labelName = rest.Groups[1].Value;
                        ProgramList.Add(new Program((state, prog) => state.Gosub(labelName)));
                        break;
                    }
                    case "return":
                        ProgramList.Add(new Program((state, prog) => state.Return()));
                        break;
                    case "exit":
                        ProgramList.Add(new Program((state, prog) => state.Exit()));
                        break;
                    case "if":
                    {
                        lp.Query(restPattern, out rest);
                        // The condition is parsed once at load time; an invalid one is only logged
                        // here and becomes a run-time error from Evaluate.
                        Match condition = conditionPattern.Match(rest.Groups[1].Value);
                        if (!condition.Success)
                        {
                            CoreDebug.LogError("[ProgramData] invalid condition. '" + rest.Groups[1].Value + "' line:" + lineNumber, "red");
                        }
                        var block = new Block();
                        blocks.Push(block);
                        int index = ProgramList.Count;
                        // The closure reads block.falseTarget when it runs, after endif has filled
                        // it in. Example: an if at 5 with a body at 6–7 and then endif gives a
                        // falseTarget of 8. A false result jumps by 8-5-1 = 2 to 7, and the
                        // following step reaches 8.
                        ProgramList.Add(new Program((state, prog) =>
                        {
                            bool result;
                            if (!Evaluate(state, condition, out result))
                            {
                                // When Evaluate fails, no jump is made, and the error has already
                                // been set on the state.
                                return;
                            }
                            if (!result)
                            {
                                // Exec が次に +1 するので一つ手前に飛ぶ.
                                state.RelativeJump(block.falseTarget - index - 1);
                            }
                        }));
                        break;
                    }
                    case "else":
                    {
                        if (blocks.Count == 0 || blocks.Peek().hasElse)
                        {
                            CoreDebug.LogError("[ProgramData] else without if. line:" + lineNumber, "red");
                            break;
                        }
                        var block = blocks.Peek();
                        block.hasElse = true;
                        int index = ProgramList.Count;
                        // This program is reached only at the end of the true branch and jumps
                        // past the else branch. Example: if at 5, body at 6, else at 7, else body
                        // at 8–9 and endif at 10. The else jumps 10-7-1 = 2, and a false if lands
                        // on falseTarget 8.
                        ProgramList.Add(new Program((state, prog) => state.RelativeJump(block.endTarget - index - 1)));
                        block.falseTarget = ProgramList.Count;
                        break;
                    }
                    case "endif":
                    {
                        if (blocks.Count == 0)
                        {
                            CoreDebug.LogError("[ProgramData] endif without if. line:" + lineNumber, "red");
                            break;
                        }
                        var block = blocks.Pop();
                        // endif adds no program; its target is whatever program comes next, which
                        // at the latest is the trailing exit.
                        block.endTarget = ProgramList.Count;
                        if (!block.hasElse)
                        {
                            // Without an else, a false condition skips straight to the end of the
                            // block.
                            block.falseTarget = block.endTarget;
                        }
                        break;
                    }
                    default:
                    {
                        var args = new List<string>();
                        Match argument;
                        while (lp.Query(argumentPattern, out argument))
                        {
                            args.Add(argument.Groups[1].Value);
                        }
                        // 引用符の中の「,」や空白を拾えるよう、最後に行全体を渡す.
                        if (args.Count > 0)
                        {
                            args.Add(line);
                        }
                        // A command with no arguments gets an empty array; the handlers here read
                        // args[args.Length - 1] only after finding a named argument.
                        AddCommand(commandName, args.ToArray());
                        break;
                    }
                }
            }

            // 閉じていない if は末尾で閉じる.
            while (blocks.Count > 0)
            {
                // Each unclosed if is closed at the current end, so a false condition skips to the
                // trailing exit.
                CoreDebug.LogError("[ProgramData] if without endif.", "red");
                var block = blocks.Pop();
                block.endTarget = ProgramList.Count;
                if (!block.hasElse)
                {
                    block.falseTarget = block.endTarget;
                }
            }

            // 続けてロードされる依存スクリプトに流れ込まないよう、ファイルの終わりで終了する.
            ProgramList.Add(new Program((state, prog) => state.Exit()));
        }
        #endregion

        #region private メソッド
        private void AddCommand(string commandName, string[] args)
        {
            var program = new Program((state, prog) =>
            {
                // The command is looked up by name when the program runs, so commands registered
                // on the VM after loading still resolve.
                CommandDelegate command = state.GetCommand(commandName);
                if (command == null)
                {
                    state.SetError("COMMAND not found. '" + commandName + "'");
                    return;
                }
                command(args, prog);
            });
            program.sId = ProgramList.Count;
            ProgramList.Add(program);
        }

        /// <summary>
        /// 変数と値を比べる. 数値の変数は数として、bool は真偽値として、それ以外は文字列として比べる.
        /// </summary>
        private static bool Evaluate(VMState state, Match condition, out bool result)
        {
            result = false;
            if (!condition.Success)
            {
                state.SetError("invalid condition.");
                return false;
            }
            string symbolName = condition.Groups[1].Value;
            string op = condition.Groups[2].Value;
            string value = TextFormater.FormatPath(condition.Groups[3].Value.Trim());

            VarClass symbol = state.GetSymbolClass(symbolName);
            // A variable that is undeclared, or holds null, gives an error instead of comparing as
            // empty.
            if (symbol == null || symbol.varValue == null)
            {
                state.SetError("VARIABLE not declared. '" + symbolName + "'");
                return false;
            }

            int compare;
            try
            {
                switch (symbol.varType)
                {
                    case VarClass.eVARTYPE.INT:
                    case VarClass.eVARTYPE.FLOAT:
                        // varSet は文字列のまま入れるので、数値にも文字列にも対応する.
                        float left = Convert.ToSingle(symbol.varValue, CultureInfo.InvariantCulture);
                        float right = float.Parse(value, CultureInfo.InvariantCulture);
                        compare = left.CompareTo(right);
                        break;
                    case VarClass.eVARTYPE.BOOL:
                        compare = Convert.ToBoolean(symbol.varValue, CultureInfo.InvariantCulture).CompareTo(bool.Parse(value));
                        break;
                    default:
                        // Other types compare ordinally by character code, so as strings "10" is
                        // less than "9".
                        compare = string.CompareOrdinal(Convert.ToString(symbol.varValue, CultureInfo.InvariantCulture), value);
                        break;
                }
            }
            catch (FormatException)
            {
                // Only FormatException is caught, so a malformed number or boolean turns the
                // condition into an error rather than false.
                state.SetError("invalid value. '" + symbolName + op + value + "'");
                return false;
            }

            switch (op)
            {
                case "==": result = compare == 0; break;
                case "!=": result = compare != 0; break;
                case ">=": result = compare >= 0; break;
                case "<=": result = compare <= 0; break;
                case ">": result = compare > 0; break;
                default: result = compare < 0; break;
            }
            return true;
        }
        #endregion
    }
}
