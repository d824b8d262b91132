using UnityEngine;

namespace Minerel.Charageki
{
	/// <summary>
	/// バックログの情報
	/// </summary>
	public class Backlog
	{
		/// <summary>
		/// 台詞
		/// </summary>
		public string text = string.Empty;

		/// <summary>
		/// 台詞（途中で置き換え処理を書ける）
		/// </summary>
		public string textFormated = string.Empty;

		/// <summary>
		/// ボイスファイルのパス
		/// </summary>
		public string voicePath = string.Empty;

		/// <summary>
		/// csvファイルのパス
		/// </summary>
		public string csvPath = string.Empty;
	}

}
