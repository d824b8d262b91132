/*
 * Drives a full-screen color fade. FadeIn and FadeOut set the start and end colors, and a
 * coroutine blends the current color over the given seconds. OnGUI copies that color to the main
 * scene's fade image. When the fade ends, or FinishFade cuts it short, the end color is fixed,
 * isFadeAction is cleared and the stored callback runs.
 */
using UnityEngine;
using System.Collections;

namespace Minerel.Charageki
{
	public class CharagekiFadeManager : MonoBehaviour
	{
		private static CharagekiFadeManager mInstance;

		private Texture2D texture;	// 画像情報
		private Color from;			// 変化前の色
		private Color to;			// 変化後の色
		private Color now;			// 現在の色
		private float time;			// 経過時間
		public bool isFadeAction;		// true: フェード処理中 false: 非フェード
		private OnComplete callBack = null;	// コールバック

		public delegate void OnComplete();

		private Coroutine corFadeUpdate;

		private bool isFadeActionAtPause;

		// シングルトン
		public static CharagekiFadeManager Instance
		{
			get { return mInstance; }
		}

		/// <summary>
		/// CharagekiFadeManagerの作成
		/// </summary>
		private void Awake()
		{
			mInstance = this;
		}

		private void OnDestroy()
		{
			mInstance = null;
		}

		/// <summary>
		/// アプリのポーズ/レジューム時に通知されるメソッド
		/// </summary>
		/// <param name="pause">Pause.</param>
		private void OnApplicationPause( bool pause )
		{
			if ( pause )
			{
				// ゲーム停止
				// ポーズ前のフェード状態を取っておく
				isFadeActionAtPause = isFadeAction;
			}
			else
			{
				// ゲーム再開
				// ポーズ前にフェード中で、レジューム時にフェードが終了していいた場合は、フェードを強制終了
				if ( this.isFadeActionAtPause && !this.isFadeAction )
				{
					this.FinishFade();
				}

				this.isFadeActionAtPause = false;
			}
		}

		// 描画処理
		private void OnGUI()
		{
			// Skipping alpha 0 means a fade that ends fully transparent never reaches the image
			// this way; only FinishFade writes the color directly.
			if ( now.a != 0f )
			{
				CharagekiManager.I.MainScene.ImageFadeFullScreen.color = now;
			}
		}

		// フェード処理
		IEnumerator FadeUpdate()
		{
			float now_time = 0.0f;

			// A zero or negative time skips the loop, so the end color is applied when the
			// coroutine starts.
			while ( 0 < time && now_time < time )
			{								// フェード処理中
				now_time += Time.deltaTime;
				// Example: with time 2 and 0.5 s elapsed the factor is 0.25, so a fade-out from
				// alpha 0 to alpha 1 shows alpha 0.25.
				now = Color.Lerp( from, to, now_time / time );
				yield return 0;
			}

			now = to;	// 色を確定させる
			isFadeAction = false;	// フェード終了
			callBack();
		}

		// コルーチンの停止と開始
		private void StartSequence( IEnumerator pCoroutineFunc )
		{
			// Stopping the running coroutine lets a new fade replace an unfinished one; its
			// callback was already overwritten, so it never fires.
			if ( this.corFadeUpdate != null )
			{
				StopCoroutine( this.corFadeUpdate );
			}

			this.corFadeUpdate = StartCoroutine( pCoroutineFunc );
		}

		/// <summary>
		/// 透過色からの切り替え
		/// </summary>
		/// <param name="t_time">T_time.</param>
		/// <param name="t_color">T_color.</param>
		/// <param name="t_cb">T_cb.</param>
		public void FadeIn( float t_time, Color t_color, OnComplete t_cb )
		{
			// The callback is invoked without a null check, so callers pass a delegate.
			callBack = t_cb;

			to = from = t_color;
			to.a = 0.0f;
			time = t_time;

			isFadeAction = true;
			// A zero duration bypasses the coroutine and completes at once, running the callback
			// before this method returns.
			if ( time == 0 )
			{
				FinishFade();
			}
			else
			{
				StartSequence( FadeUpdate() );
			}
		}

		/// <summary>
		/// 透過色への切り替え
		/// </summary>
		/// <param name="t_time">T_time.</param>
		/// <param name="t_color">T_color.</param>
		/// <param name="t_cb">T_cb.</param>
		public void FadeOut( float t_time, Color t_color, OnComplete t_cb )
		{
			callBack = t_cb;

			to = from = t_color;
			from.a = 0.0f;
			time = t_time;

			isFadeAction = true;
			if ( time == 0 )
			{
				FinishFade();
			}
			else
			{
				StartSequence( FadeUpdate() );
			}
		}

		/// <summary>
		/// フェードを途中で終了させる
		/// </summary>
		public void FinishFade()
		{
			if ( this.corFadeUpdate != null )
			{
				StopCoroutine( this.corFadeUpdate );
			}

			now = to;	// 色を確定させる
			CharagekiManager.I.MainScene.ImageFadeFullScreen.color = now;

			isFadeAction = false;	// フェード終了
			callBack();
		}

		/// <summary>
		/// オブジェクトの生成処理&シングルトン確立
		/// </summary>
		public static void Create()
		{
			if ( mInstance == null )
			{
				/// ゲームオブジェクト生成
				var pGameObject = new GameObject( "CharagekiFadeManager" );
				/// マネージャ追加
				pGameObject.AddComponent<CharagekiFadeManager>();
			}
		}

		/// <summary>
		/// FadeManager終了＆破棄処理
		/// </summary>
		public static void EndAndDestroy()
		{
			if ( mInstance != null ) 
			{
				CoreDebug.Log( "[CharagekiFadeManager] Destroyed!!", "cyan" );
				// オブジェクトの破棄
				GameObject.Destroy( mInstance.gameObject );
			}
		}
	}
}
