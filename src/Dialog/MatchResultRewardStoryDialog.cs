/*
 * Lists story titles earned from a match and asks whether to view them now or later. Show
 * instantiates one title prefab per string under the container and sets its text through
 * RewardStoryTitle. It then wires the now button to close with true and the later button to close
 * with false. The back key closes with false while the later button is interactable.
 */
using Minerel.GUI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Scene.MatchResult;

namespace Minerel.Dialog
{
	/// <summary>
	/// 試合リザルトストーリーリワードダイアログ
	/// </summary>
	public class MatchResultRewardStoryDialog : DialogBase<MatchResultRewardStoryDialog, List<string>, bool>
	{
		/// <summary>
		/// タイトルのプレハブ
		/// </summary>
		[SerializeField]
		GameObject titlePrefab = null;

		/// <summary>
		/// タイトルコンテナー
		/// </summary>
		[SerializeField]
		GameObject titleContainer = null;

		/// <summary>
		/// 今すぐボタン
		/// </summary>
		[SerializeField]
		private Button buttonNow = null;

		/// <summary>
		/// あとでボタン
		/// </summary>
		[SerializeField]
		private Button buttonLater = null;


		/// <summary>
		/// ダイアログを開く時の引数
		/// </summary>
		/// <param name="titles"></param>
		public override void Show(List<string> titles)
		{
			foreach (string title in titles)
			{
				GameObject titleObject= GameObjectUtil.Instantiate(titlePrefab, titleContainer.transform);//プレファブ、親オブジェクトのTransform
				if(titleObject == null){
					Debug.LogError("titleObject is null");
					// A failed title ends Show early, so the remaining titles and both button
					// handlers are not set up.
					return;
				}
				// リワードのコンテンツを生成する
				var rewardStoryTitle = titleObject.GetComponent<RewardStoryTitle>();
				if (rewardStoryTitle == null)
				{
					Debug.LogError("rewardStoryTitle is null");
					return;
				}
				rewardStoryTitle.SetTitle(title);
			}

			if (buttonNow == null)
			{
				Debug.LogError("buttonNow is null");
				return;
			}
			buttonNow.OnOneClick(() =>
			{
				Close(true);
			});

			if (buttonLater == null)
			{
				Debug.LogError("buttonLater is null");
				return;
			}
			buttonLater.OnOneClick(() =>
			{
				Close(false);
			});
		}

		/// <summary>
		/// Android向けのバックキーが推された際の動作を記述する.
		/// </summary>
		public override void OnBackEvent()
		{
			if (this.buttonLater == null)
			{
				Debug.LogError("buttonLater is null");
				return;
			}
			// Mirrors the later button, so the back key always means false.
			if (this.buttonLater.interactable) Close(false);
		}
	}
}
