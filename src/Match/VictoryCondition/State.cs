/*
 * Creates one condition-state frame from a prefab under a position object and hands it the Data to
 * display. Show checks its three arguments, instantiates statePrefab as a child of statePosition,
 * and forwards data to the StateFrame component on the new object. Any missing piece logs an error
 * and stops, and each call adds another instance.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Minerel.Match.VictoryCondition
{
	/// <summary>
	/// ステータスクラス
	/// </summary>
	public class State
	{
		#region #method
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public State()
		{

		}

		/// <summary>
		/// 勝利条件 - 条件を満たした後の状態 - を表示
		/// </summary>
		/// <param name="data">データ</param>
		/// <param name="statePosition">表示位置</param>
		/// <param name="statePrefab">状態</param>
		public static void Show( Data data, GameObject statePosition, GameObject statePrefab )
		{
			if( data == null )
			{
				Debug.LogError( "data is null" );
				return ;
			}
			if( statePosition == null )
			{
				Debug.LogError( "statePosition is null" );
				return ;
			}
			if( statePrefab == null )
			{
				Debug.LogError( "statePrefab is null" );
				return ;
			}
			GameObject prefab  = GameObjectUtil.Instantiate( statePrefab, statePosition.transform );
			if( prefab == null )
			{
				Debug.LogError( "prefab is null" );
				return ;
			}
			// StateFrame must be on the prefab root, because GetComponent does not search child
			// objects.
			StateFrame stateFrame = prefab.GetComponent<StateFrame>();
			if( stateFrame == null )
			{
				Debug.LogError( "stateFrame is null" );
				return;
			}
			stateFrame.Show( data );
		}
		#endregion
	}
}
