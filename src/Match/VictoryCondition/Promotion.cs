/*
 * Places the promotion icon prefab under a given parent object and leaves its animators switched
 * off. Show calls InstantiatePrefab, which loads the prefab through ResourceManager and creates
 * the instance as a child of the target's transform. InstantiatePrefab returns null and logs when
 * the path, the loaded prefab or the target is missing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Type = Minerel.Match.VictoryCondition.Common.Type;
using Minerel.Manager;

namespace Minerel.Match.VictoryCondition
{
	/// <summary>
	/// 昇格クラス
	/// </summary>
	public class Promotion : MonoBehaviour
	{
		/// <summary>
		/// Resource path handed to ResourceManager.LoadObject, which is called again on each Show
		/// call.
		/// </summary>
		private const string IconPrefabPath = "AnimationPrefabs/Match/Pre_CinderellaMatch_PromotionIcon_2";

		#region #method
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Promotion()
		{

		}


		/// <summary>
		/// 初期化
		/// </summary>
		public void Show( GameObject gameObject )
		{
			var promotion =  InstantiatePrefab( IconPrefabPath , gameObject);
			if (promotion == null)
			{
				Debug.LogError("promotion is null");
				return;
			}

			// ここで消すのは仕様です。
			// プレファブ作成されているアニメーションが余計なので2分割している
			var animatorArray = promotion.GetComponentsInChildren<Animator>();
			// GetComponentsInChildren without arguments also returns an Animator on the instance
			// root. It skips Animators on inactive children, so those keep their enabled state.
			if (animatorArray != null)
			{
				foreach (var animator in animatorArray)
				{
					// Pre_WinningStreakMark_PromotionレステとPre_WinningStreakMark_PromotionIdで起動されるController
					// Animatorは消さないで、中にControllerは使わないので起動させないようにしている。
					if (animator != null)
					{
						animator.enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// PrefabからオブジェクトをInstantiate
		/// </summary>
		/// <param name="PrefabPath">Prefabのパス</param>
		/// <param name="target">親となる情報</param>
		/// <returns>Instantiateしたオブジェクト</returns>
		private GameObject InstantiatePrefab( string PrefabPath, GameObject target )
		{
			// Each failure path logs and returns null, which Show treats as a reason to stop
			// before touching any animator.
			if( PrefabPath == null )
			{
				Debug.LogError( "PrefabPath is null" );
				return null;
			}
			GameObject prefab = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>( PrefabPath );
			if( prefab == null )
			{
				Debug.LogError( "prefab not found.[" + PrefabPath + "]" );
				return null;
			}
			if( target == null )
			{
				Debug.LogError( "target not found" );
				return null;
			}
			GameObject instance = GameObjectUtil.Instantiate( prefab, target.transform);
			return instance;
		}

		#endregion
	}
}
