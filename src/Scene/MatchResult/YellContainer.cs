/*
 * Instantiates the growth-point content prefab into one of two containers and passes the match
 * result argument to it. ShowYell picks containerYell or containerYellWithNext from the Container
 * value and creates yellContent as its child. It then calls YellContent.Set on the new instance. A
 * missing container, instance or component logs an error and stops.
 */
using UnityEngine;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// 成長ポイントデータ受け取りクラス
	/// </summary>
	public class YellContainer : MonoBehaviour
	{
		#region #enum
		/// <summary>
		/// Yell is the plain layout. ValuationComponent picks YellWithNext when a valuation panel
		/// is shown or the condition is not OneWin.
		/// </summary>
		public enum Container
		{
			Yell,
			YellWithNext
		}
		#endregion
		#region #serialize

		[SerializeField]	private GameObject	yellContent;
		[SerializeField]	private GameObject	containerYell;
		[SerializeField]	private GameObject	containerYellWithNext;

		#endregion


		#region #method
		/// <summary>
		/// 成長ポイントの表示
		/// </summary>
		public void ShowYell( MatchResultScene.Argument argument, Container container )
		{
			GameObject parent = null;
			if ( container == Container.Yell )
			{
				if ( this.containerYell == null )
				{
					Debug.LogError( "containerYell is null" );
				}
				else
				{
					parent = GameObjectUtil.Instantiate( this.yellContent, this.containerYell.transform );
				}
			}
			else if ( container == Container.YellWithNext )
			{
				if ( this.containerYellWithNext == null )
				{
					Debug.LogError( "containerYellWithNext is null" );
				}
				else
				{
					parent = GameObjectUtil.Instantiate( this.yellContent, this.containerYellWithNext.transform );
				}
			}

			// prefab
			if( parent == null )
			{
				// Also reached when the chosen container was not assigned, because parent then
				// stays null.
				Debug.LogError( "prefab is null" );
				return ;
			}
			YellContent yellComponent = parent.GetComponent<YellContent>();
			if( yellComponent == null )
			{
				Debug.LogError( "yellComponent is null" );
				return;
			}
			yellComponent.Set( argument );
		}

		#endregion
	}
}
