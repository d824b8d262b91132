/*
 * Shows the player's action points as text and as a progress-bar level, plus the time left until
 * recovery, refreshing every second from the current user data through Reload.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class ActInformation : MonoBehaviour
	{
		[SerializeField]
		private Text actValueText;

		[SerializeField]
		private Text remainingTimeText;

		[SerializeField]
		private PrefabPresenter actBar;

		[SerializeField]
		private string actValueFormat = "{0}/{1}";

		[SerializeField]
		private string remainingTimeFormat = "あと {0}";
        
		private void Start()
		{
		    // The subscription is tied to this object and is disposed when the object is
		    // destroyed.
		    Observable.Interval(TimeSpan.FromSeconds(1))
		        .Subscribe(_ => Reload())
		        .AddTo(this);
		}
        
		/// <summary>
		/// 行動力、残り時間を再表示させる
		/// </summary>
		public void Reload()
		{
		    var playerUser = Manager.Player.User.Get;
		    // Nothing is updated until both the user wrapper and its user record exist, so the
		    // display keeps its previous values.
		    if (playerUser == null || playerUser.user == null) return;
		    
            SetAct(playerUser.user.CurrentAct, playerUser.user.actMax);
            SetRemainingTime(playerUser.user.RemainingTime);
		}

		/// <summary>
		/// 行動力表示をセットする
		/// </summary>
		/// <param name="act">現在の行動力。</param>
		/// <param name="maxAct">最大の行動力。</param>
		private void SetAct(int act, int maxAct)
		{
		    // Each display target is optional, and a missing text or bar is skipped.
		    if (actValueText)
		    {
	            actValueText.text = string.Format(actValueFormat, act, maxAct);
		    }
		    if (actBar)
		    {
		        var progressBar = actBar.GetContent<ProgressBar2>();
		        if (progressBar)
		        {
                    // The bar level is the current/max fraction, e.g. 30 of 60 gives 0.5.
                    progressBar.SetLevel((float)act / maxAct);
                }
            }		    
		}

		/// <summary>
		/// 行動力回復までの残り時間をセットする
		/// </summary>
		/// <param name="timeSpan"></param>
		private void SetRemainingTime(TimeSpan timeSpan)
		{
			// 表示しない場合
			if (remainingTimeText == null) return;

			// 時間を分と秒に分割する
			var timeString = TimeSpanToString(timeSpan);

			// 残り時間の表示を更新する
			remainingTimeText.text = string.Format(remainingTimeFormat, timeString);
		}

		/// <summary>
		/// TimeSpanを文字列に変換する
		/// </summary>
		/// <param name="timeSpan"></param>
		/// <returns></returns>
		private static string TimeSpanToString(TimeSpan timeSpan)
		{
			// The format arguments come seconds first, so the indices are reversed: 1 h 5 min 9 s
			// gives 1:05:09, while 4 min 7 s with no hours gives 04:07.
			int hour = timeSpan.Hours;
			int min = timeSpan.Minutes;
			int sec = timeSpan.Seconds;

			// 時間がある場合は、hh:mm:ssで返す
			if (hour > 0) return string.Format("{2}:{1:D2}:{0:D2}", sec, min, hour);
            // 分＋秒を数字で返す
			return string.Format("{1:D2}:{0:D2}", sec, min);
		}
	}
}
