namespace Minerel.Match.VictoryCondition
{
	/// <summary>
	/// 状態のコンテンツ インターフェース
	/// </summary>
	public interface IStateContent
	{
		void Show( Data data );
	}
}
