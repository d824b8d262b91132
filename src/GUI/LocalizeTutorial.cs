/*
 * Loads tutorial lines for one language from the Resources CSV, pairing each line with an
 * expression id read from the header's ExpressionIndex column. It uses the same header lookup,
 * rollback on a failed language switch and first-key-wins rule as the UI localizer. Results come
 * back as LocalizeData instead of a plain string.
 */
using Minerel.Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using Minerel.Util;

namespace Minerel.GUI
{
	/// <summary>
	/// チュートリアル用、言語切り替え用Utility
	/// </summary>
	public class LocalizeTutorial : NonMonoSingleton<LocalizeTutorial>
	{
		//----------------------------------------------------------
		//	struct
		//----------------------------------------------------------

		public struct LocalizeData
		{
			/// <summary>
			/// Localized text, with literal backslash-n sequences already turned into line breaks.
			/// </summary>
			public string localizeString;
			// 表情ID
			public int expressionId;
		}

		//----------------------------------------------------------
		//	variables
		//----------------------------------------------------------
		private const string Key = "Key";
		private const string CsvPath = "UI/LocalizeTutorial";

		private string language = "Japanese";
		private Dictionary<string, LocalizeData> dictionary = new Dictionary<string, LocalizeData>();

		public string Language {
			get { return this.language; }
		}

		public LocalizeTutorial()
		{
			this.LoadDictionary();
		}

		public bool SetLanguage(string language)
		{
			if (this.language == language)
			{
				return true;
			}

			var prevLanguage = this.language;
			this.language = language;

			if (LoadDictionary())
			{
				return true;
			}

			// 初期化失敗時はロールバック
			Debug.LogErrorFormat("言語の切り替えに失敗しました。ロールバックします。 language:{0}", language);
			this.language = prevLanguage;
			// LoadDictionary clears the dictionary before it can fail, so the previous language is
			// reloaded.
			this.LoadDictionary();
			return false;
		}

		// 対象の言語設定で辞書を作り直す
		public bool LoadDictionary()
		{
			this.dictionary.Clear();

			var textAsset = Resources.Load<TextAsset>(CsvPath);
			var list = CSVReader.Read(textAsset.text);

			// Key列を特定する
			int rowIndex = 0;
			int colIndex = 0;
			int expressionColIndex = 0;
			for (; rowIndex < list.Count; rowIndex++)
			{
				var row = list[rowIndex];
				if (row.Count < 1)
				{
					continue;
				}
				if (row[0] != Key)
				{
					continue;
				}
				colIndex = row.IndexOf(this.language);
				expressionColIndex = row.IndexOf("ExpressionIndex");
				break;
			}
			if (rowIndex >= list.Count)
			{
				Debug.LogError("ヘッダー行が見つかりません。");
				return false;
			}
			// A missing language column gives -1 and column 0 holds keys, so both stop the load.
			if (colIndex < 1)
			{
				Debug.LogErrorFormat("対象言語が見つかりません。 language:{0}", this.language);
				return false;
			}

			// データを読む
			rowIndex++;
			for (; rowIndex < list.Count; rowIndex++)
			{
				var row = list[rowIndex];

				// Rows shorter than the language column are skipped; a row shorter than the expression
				// column uses the default expression.
				if (colIndex >= row.Count)
				{
					continue;
				}
				var key = row[0];
				if (string.IsNullOrEmpty(key))
				{
					Debug.LogWarningFormat("キーが空です。古いLocalizeを参照していませんか？ rowIndex: {0}", rowIndex);
				}
				else if (this.dictionary.ContainsKey(key))
				{
					Debug.LogWarningFormat("キーが重複しています。 key:{0}", key);
				}
				else
				{
					// 表情が空の場合はデフォルト表情(1)
					if (expressionColIndex >= row.Count || string.IsNullOrEmpty(row[expressionColIndex]))
					{
						this.dictionary.Add(key,new LocalizeData(){localizeString = row[colIndex].Replace("\\n", "\n"), expressionId = 1});
					}
					else
					{
						// A non-numeric expression cell makes int.Parse throw, which ends the load
						// with the dictionary partly filled.
						this.dictionary.Add(key, new LocalizeData(){localizeString = row[colIndex].Replace("\\n", "\n"), expressionId = int.Parse(row[expressionColIndex])});
					}
				}
			}
			return true;
		}

		public LocalizeData Get(string key)
		{
			// Empty or unknown keys give an empty string and expression 0, unlike the default 1
			// used for rows without an expression.
			var val = new LocalizeData() { localizeString = string.Empty, expressionId = 0 };
			if (string.IsNullOrEmpty(key))
			{
				return val;
			}
			LocalizeData found;
			if (this.dictionary.TryGetValue(key, out found))
			{
				return found;
			}
			Debug.LogErrorFormat("ローカライズされた語句が見つかりませんでした。 key:{0}", key);
			return val;
		}

		public bool HasKey(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return false;
			}
			return this.dictionary.ContainsKey(key);
		}

		public LocalizeData Format(string key, params object[] args)
		{
			// Only the text is formatted and the expression id passes through unchanged; an
			// unknown key formats an empty string, so the result is empty.
			var localizeData = this.Get(key);
			return new LocalizeData()
			{
				localizeString = string.Format(localizeData.localizeString, args),
				expressionId = localizeData.expressionId
			};
		}
	}
}
