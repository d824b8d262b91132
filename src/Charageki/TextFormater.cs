/*
 * Static helpers that turn raw script lines into display text. FormatLine drops trailing semicolon
 * marks, and RemoveSpaceOnHeadTail trims spaces and tabs at both ends. ExtractFromQuotation pulls
 * out the quoted value of a named field. FormatText replaces {name} variables with their values
 * and converts <br> and <quote>, while FormatPath strips quotes from a path. Extraction has to
 * come before FormatText, because a quote produced from <quote> would otherwise end the quoted
 * field early.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minerel.Charageki
{
    public class TextFormater
    {
        /// <summary>
        /// 会話文テキストのダブルクォートに囲まれた部分を抜き出す(vm.Set/SetValue()で使用するため)。
        /// 引数textに"があるかを判定し、
        /// あればその間に入っているのがテキスト本体だと判断し、abstracted,trueをセットする。
        /// なければfalseをセットして抜き出しを行わない。(変数宣言全般、ステータス変更で使用)。
        /// </summary>
        private static bool ParseQuotationText(string scriptLine, string checkField, out string result)
        {
            result = string.Empty;
            // このcheckField=" がある場合はその後を抜き出す
            string searchText = checkField + "=\"";
            int quotation1stColumnID = -1;
            int quotation2ndColumnID = -1;
            bool isInQuotation = false;

            // RemoveEmptyEntries drops an empty leading piece, so the quoted part sits at index 1
            // only when other text comes before the field; a line that starts with the field
            // yields one piece, and nothing is extracted.
            string[] splittedTexts = scriptLine.Split(new string[] { searchText }, System.StringSplitOptions.RemoveEmptyEntries);

            if (splittedTexts.Length > 1)
            {
                quotation1stColumnID = 0;
            }
            if (quotation1stColumnID >= 0)
            {
                for (int i = 0; i < splittedTexts[1].Length; i++)
                {
                    // ダブルクォートがあるindexを探して、
                    if (splittedTexts[1][i] == '"')
                    {
                        // The closing quote's index minus one is the last character of the text.
                        // For example, with the line msg text="Hello {n}" wait and the field text,
                        // piece 1 is Hello {n}" wait, the quote is at 9, and characters 0 to 8 are
                        // taken.
                        quotation2ndColumnID = i - 1;
                        break;
                    }
                }
            }
            // ダブルクォートの前後が存在する場合、
            if (quotation1stColumnID <= quotation2ndColumnID && quotation1stColumnID >= 0 && quotation2ndColumnID >= 0)
            {
                // その間のテキスト本体を抜き出してabstractedに代入
                result = string.Empty;
                // Only reached when at least one character comes before the closing quote; for an
                // empty pair of quotes the end index is -1 and nothing is extracted.
                for (int i = quotation1stColumnID; i <= quotation2ndColumnID; i++)
                {
                    result += splittedTexts[1][i];
                }
                isInQuotation = true;
            }
            return isInQuotation;
        }

        /// <summary>
        /// 取り出した元テキストに{}で括られた記述があるかどうかをチェックし、変数名を取り出す。
        /// </summary>
        private static string ParseVariableFromText(string originalText)
        {
            string result = originalText;
            if (originalText == string.Empty)
            {
                return result;
            }
            List<string> symbols = new List<string>();
            int var1stColumnID = -1;
            int var2ndColumnID = -1;
            // Scans once, remembering the latest { and }; when a { comes before a }, the text
            // between them is taken as a name and both marks reset. For example, HP {hp}/{max}
            // yields hp and max, while a nested {a{b}} yields only b.
            for (int i = 0; i < originalText.Length; i++)
            {
                if (originalText[i] == '{')
                {
                    var1stColumnID = i;
                }
                if (originalText[i] == '}')
                {
                    var2ndColumnID = i;
                }
                if (var1stColumnID < var2ndColumnID && var1stColumnID >= 0 && var2ndColumnID >= 0)
                {
                    string symbolName = string.Empty;
                    for (int j = var1stColumnID + 1; j < var2ndColumnID; j++)
                    {
                        symbolName += originalText[j];
                    }
                    // Empty braces {} and repeated names are skipped, since one Replace below
                    // changes every occurrence of a name.
                    if (symbolName != string.Empty && !symbols.Contains(symbolName))
                    {
                        symbols.Add(symbolName);
                    }
                    // 見つけた！足を止めていてもしょうがないので記録して次行くか！
                    var1stColumnID = -1;
                    var2ndColumnID = -1;
                }
            }
            // 変数が見つかったら外部変数にアクセスして文字列置き換えをする
            for (int j = 0; j < symbols.Count; j++)
            {
                string pattern = "{" + symbols[j] + "}";

                // var_int宣言された変数のみ対応
                if (CharagekiManager.VariableExist(symbols[j]))
                {
                    VarClass vc = CharagekiManager.VariableGet(symbols[j], true);
                    // Every occurrence of the pattern is replaced at once with the ToString text
                    // of the stored value.
                    result = result.Replace(pattern, vc.varValue.ToString());
                }
                else
                {
                    // varDefinedがなかったら、変数参照誤りとして処理
                    result = result.Replace(pattern, "{N/A}");
                    CoreDebug.LogError("[TextFormater] variable{" + symbols[j] + "} is not declared yet!!", "red");
                }
            }
            symbols.Clear();
            return result;
        }

        private static string FixTextTags(string originalText)
        {
            string result = originalText;

            // <br>を\nに変換。
            result = result.Replace("<br>", "\n");

            // <quote>を”に変換（スクリプトコマンドの解釈にて、"の認知に使用するため、会話文で使えないという制限が掛かってしまう。抜け道的に使っていただくためのもの）。
            result = result.Replace("<quote>", "\"");

            return result;
        }

        /// <summary>
        /// 念のためOBIの剥離作業（先頭と末文の空欄削り）をします（事前にデータベース修正済みですが、剥離がまだある場合はこちらのメソッドで削る）。
        /// なぜかここtrimが効かないので…フォーマット作業を行わせて抜けないようにしました。
        /// 相当に間抜けな処理だと思います。
        /// </summary>
        public static string RemoveSpaceOnHeadTail(string wholeLine)
        {
            int headTrim = -1;
            int tailTrim = -1;

            // Walks back over trailing spaces and tabs, and tailTrim ends at the first of them,
            // e.g. "ab  " gives 2, and Remove(2) leaves "ab".
            for (int i = wholeLine.Length - 1; i >= 0; i--)
            {
                if (wholeLine[i] == ' ' || wholeLine[i] == '\t')
                {
                    tailTrim = i;
                }
                else
                {
                    break;
                }
            }
            for (int j = 0; j < wholeLine.Length; j++)
            {
                if (wholeLine[j] == ' ' || wholeLine[j] == '\t')
                {
                    // headTrim ends as the count of leading spaces and tabs, e.g. two leading
                    // spaces give 2.
                    headTrim = j + 1;
                }
                else
                {
                    break;
                }
            }
            if (tailTrim >= 0)
            {
                wholeLine = wholeLine.Remove(tailTrim);
            }
            // For an all-blank line the tail cut has already emptied the string, so the length
            // check skips the head cut and the result is empty.
            if (headTrim >= 0 && headTrim <= wholeLine.Length)
            {
                wholeLine = wholeLine.Remove(0, headTrim);
            }
            return wholeLine;
        }

        /// <summary>
        /// １行全文の整形
        /// </summary>
        public static string FormatLine(string wholeLine)
        {
            int commentColumn = -1;
            // Walks back over trailing semicolons and spaces, keeping the earliest semicolon in
            // that run. For example, abc ; ; cuts at index 4 and leaves "abc " with its space,
            // while a semicolon earlier in the line is kept.
            for (int i = wholeLine.Length - 1; i >= 0; i--)
            {
                if (wholeLine[i] == ';')
                {
                    commentColumn = i;
                }
                else if (wholeLine[i] != ' ') { break; }
            }
            // スクリプトの一行処理の終了
            if (commentColumn >= 0)
            {
                wholeLine = wholeLine.Remove(commentColumn);
            }
            return wholeLine;
        }

        /// <summary>
        /// ""の中身を取り出して加工
        /// </summary>
        public static string FormatText(string textWithoutQuotation)
        {
            string result = textWithoutQuotation;
            // Variables are replaced before tags are converted, so a stored value that contains
            // <br> also becomes a newline.
            result = ParseVariableFromText(result);
            result = FixTextTags(result);
            return result;
        }

        /// <summary>
        /// テキストを""から抜き出し文字列加工をして返す
        /// </summary>
        public static string ExtractFromQuotation(string wholeLine, string textValueOnly, string checkField)
        {
            string textFromQuotation = string.Empty;
            bool bAbstracted = ParseQuotationText(wholeLine, checkField, out textFromQuotation);
            if (!bAbstracted)
            {
                // Without a usable quoted field, the caller's value is returned as is, with no
                // formatting applied.
                textFromQuotation = textValueOnly;
            }

            return textFromQuotation;
        }

        /// <summary>
        /// 引数pathからダブルクォートを取り除いて返す。
        /// </summary>
        public static string FormatPath(string pathValueOnly)
        {
            string path = string.Empty;
            // Removes every double quote in the string, not just the surrounding ones.
            path = pathValueOnly.Replace("\"", string.Empty);
            return path;
        }
    }
}
