/*
 * Shows the choice buttons for a script Select command and records which one the player picks.
 * While the object exists it keeps the manager paused, repeating the pause each frame. A click
 * stores the 1-based choice in _SELECTION, queues a log of every choice with the picked one
 * highlighted, and destroys the object, whose OnDestroy lifts the pause and clears the static
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Minerel.Charageki {
	/// <summary>
	/// キャラ激コマンド Select の選択肢を提示するスクリプト.
	/// </summary>
	public class CharagekiSelector : MonoBehaviour {
		/// <summary>
		/// キャラゲキ選択肢のインスタンス(のちのちの独占エラーのため)
		/// </summary>
		public static CharagekiSelector I;

		/// <summary>
		/// 選択肢のボタンコンポーネントを管理する配列.
		/// </summary>
		public List<Button> selectButtons = new List<Button>();

		public void Awake() {
			// インスタンスを登録.
			I = this;
		}
		
		/// <summary>
		/// スクリプトのリセット. アタッチされた直後にリセットされる.
		/// </summary>
		public void Start() {
			if(CharagekiManager.I != null) {
				CharagekiManager.I.InternalPause(true);
			}

			for(int i = 0; i < selectButtons.Count; i++) {
				if(selectButtons[i] != null) {
					// Listeners added earlier at runtime are dropped, so one click does not reach
					// the handler twice.
					selectButtons[i].onClick.RemoveAllListeners();
					// Each lambda captures its own local copy, because the loop variable i is
					// shared by all of them and would hold the final count by click time.
					Button selectButton = selectButtons[i];
					selectButtons[i].onClick.AddListener(() => this.cbOnButtonClick (selectButton));
				}
			}

			// 選択された選択肢を取得するための変数を常時0に初期化しておく
			CharagekiManager.VariableSetValue("_SELECTION", 0, true);
		}

		public void OnDestroy() {
			if(CharagekiManager.I != null) {
				CharagekiManager.I.InternalPause(false);
			}

			I = null;
		}

		/// <summary>
		/// 毎フレーム呼ばれる処理.
		/// </summary>
		public void Update() {
			if(CharagekiManager.I != null) {
				CharagekiManager.I.InternalPause(true);
			}
		}

		/// <summary>
		/// このスクリプトを終了してゲームオブジェクトを削除する.
		/// </summary>
		public static void EndAndDestroy() {
			if(I != null) {
				Destroy(I.gameObject);
			}
		}

		/// <summary>
		/// 引数のボタンが何番目のボタンか探索する.
		/// </summary>
		/// <returns>The button identifier.</returns>
		/// <param name="theButton">対象のボタン.</param>
		public static int CheckButtonId(Button theButton) {
			if(I != null && I.selectButtons.Contains(theButton)) {
				return I.selectButtons.IndexOf(theButton);
			}

			return -1;
		}

		/// <summary>
		/// 選択肢ボタンのどれかが押されたときの処理.
		/// </summary>
		/// <param name="theButton">押されたボタン.</param>
		public void cbOnButtonClick(Button theButton) {
			if(CharagekiManager.I != null) {
				// A button not in the list gives -1 + 1 = 0, which leaves _SELECTION at the 0 set
				// in Start; the second button, at index 1, gives 2.
				int selectNumber = CheckButtonId(theButton)+1;// 最初の選択肢を 1 番にするため +1 する.
				if(selectNumber > 0) {
					CharagekiManager.VariableSetValue("_SELECTION", selectNumber, true);
					CoreDebug.Log ("[CharagekiSelector] _SELECTION = " + selectNumber, "cyan");
				}
				// The log is queued and the selector destroyed even when the button was not found.
				CharagekiManager.I.EnqueueLog(Log(theButton));
				EndAndDestroy();
			}
		}

		private string Log(Button selected) {
			string log = string.Empty;

			foreach(Button button in selectButtons) {
				if(string.IsNullOrEmpty(log) == false) {
					log += "\n";
				}

				string color = "<color=#999999ff>";
				if(button == selected) {
					color = "<color=yellow>";
				}
				// Labels come from a child named Text; with three buttons and the second picked,
				// the log is three lines, grey, yellow, grey.
				log += color + button.transform.FindChild("Text").gameObject.GetComponent<Text>().text + "</color>";
			}

			return log;
		}
	}
}
