namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// 闘志の内訳の単位 (MatchGradeEvaluate.unitType の値)
	/// </summary>
	public enum MatchYellDetailUnitType
	{
		/// <summary>
		/// 回数
		/// </summary>
		Count = 0,

		/// <summary>
		/// パーセント
		/// </summary>
		Percent = 1,
	}
}
