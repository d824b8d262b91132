/*
 * Loads UI strings for one language from the Resources CSV into a key-to-text dictionary, built
 * when the singleton is constructed and rebuilt by SetLanguage. The first row whose first cell is
 * "Key" is the header. The language's column in that header selects the text for every row after
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Minerel.Util;
using Minerel.Manager;
using Minerel.Model.Enum;

namespace Minerel.GUI
{
	/// <summary>
	/// 言語切り替え用Utility
	/// </summary>
	public class Localize : NonMonoSingleton<Localize>
	{
		//----------------------------------------------------------
		//	variables
		//----------------------------------------------------------
		private const string Key = "Key";
		private const string CsvPath = "UI/Localize";

		private string language = "Japanese";
		private Dictionary<string, string> dictionary = new Dictionary<string, string>();

		public string Language {
			get { return this.language; }
		}

		public Localize()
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
			Debug.LogErrorFormat("言語の切り替えに失敗しました。ロールバックします。 language:{0}",language);
			this.language = prevLanguage;
			// LoadDictionary clears the dictionary before it can fail, so the previous language is
			// reloaded to restore it.
			this.LoadDictionary();
			return false;
		}

		// 対象の言語設定で辞書を作り直す
		public bool LoadDictionary()
		{
			this.dictionary.Clear();

			var textAsset = Resources.Load<TextAsset>(Localize.CsvPath);
			var list = CSVReader.Read(textAsset.text);

			// Key列を特定する
			int rowIndex = 0;
			int colIndex = 0;
			for (; rowIndex < list.Count; rowIndex++)
			{
				var row = list[rowIndex];
				if (row.Count < 1)
				{
					continue;
				}
				if (row[0] != Localize.Key)
				{
					continue;
				}
				colIndex = row.IndexOf(this.language);
				break;
			}
			if (rowIndex >= list.Count)
			{
				Debug.LogError( "ヘッダー行が見つかりません。");
				return false;
			}
			// IndexOf returns -1 for a missing language and column 0 holds keys, so both are
			// rejected. Example: a header of Key,Japanese,English with English selected gives
			// column 2.
			if (colIndex < 1)
			{
				Debug.LogErrorFormat("対象言語が見つかりません。 language:{0}",this.language);
				return false;
			}

			// データを読む
			rowIndex++;
			for (; rowIndex < list.Count; rowIndex++)
			{
				var row = list[rowIndex];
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
					Debug.LogWarningFormat("キーが重複しています。 key:{0}",key);
				}
				else
				{
					// Only the first row for a key is kept, and literal backslash-n sequences in
					// cells become line breaks.
					this.dictionary.Add(key, row[colIndex].Replace("\\n", "\n"));
				}
			}
			return true;
		}

		public string Get(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return string.Empty;
			}
			string val;
			if (this.dictionary.TryGetValue(key, out val))
			{
				return val;
			}
			Debug.LogErrorFormat("ローカライズされた語句が見つかりませんでした。 key:{0}",key);
			// A missing key is logged and returned unchanged as the text.
			return key;
		}

		public bool HasKey(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return false;
			}
			return this.dictionary.ContainsKey(key);
		}

		public string Format(string key, params object[] args)
		{
			// The looked-up text, or the key itself when missing, is the format string.
			return string.Format(this.Get(key), args);
		}
	}
}
