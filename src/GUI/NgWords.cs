using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Minerel.GUI
{
	/// <summary>
	/// Words that may not be entered in names; the list is read from a text asset, one word a
	/// line. Matching ignores case.
	/// </summary>
	public class NgWords : NonMonoSingleton<NgWords>
	{
		private const string ListPath = "UI/NgWords";

		private List<string> words = new List<string>();

		public NgWords()
		{
			var textAsset = Resources.Load<TextAsset>(ListPath);
			if (textAsset == null)
			{
				return;
			}
			this.words = textAsset.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(word => word.Trim())
				.Where(word => word.Length > 0)
				.Distinct()
				.ToList();
		}

		public bool ContainsNgWord(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			return this.words.Any(word => text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		/// <summary>
		/// Returns the text with every listed word taken out.
		/// </summary>
		public static string RemoveNgWord(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			foreach (var word in I.words)
			{
				int index;
				while ((index = text.IndexOf(word, StringComparison.OrdinalIgnoreCase)) >= 0)
				{
					text = text.Remove(index, word.Length);
				}
			}
			return text;
		}
	}
}
