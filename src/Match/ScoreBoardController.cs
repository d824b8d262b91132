/*
 * Loads the 3D score board prefab as a child of this object and initializes it. It then rebinds
 * and stops the animator while the object is active, and hides the object again one Update frame
 * later. Initialize must run before SetActive, because SetActive also toggles the score board,
 * which is only assigned in Initialize.
 */
using UnityEngine;
using Minerel.Manager;
using UniRx;

namespace Minerel.Match
{
	public class ScoreBoardController : MonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		public ScoreBoard ScoreBoard { get { return scoreBoard; } }
		private ScoreBoard scoreBoard;

		public void SetActive(bool val)
		{
			gameObject.SetActive(val);
			scoreBoard.SetActive(val);
		}

		public void Initialize()
		{
			GameObject scorePrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/ScoreBoard3d");
			GameObject scoreBoardObj = Instantiate(scorePrefab, transform, false) as GameObject;
			scoreBoard = scoreBoardObj.GetComponent<ScoreBoard>();

			scoreBoard.Initialize();

			gameObject.SetActive(true);
			animator.Rebind();
			animator.Stop();
			// The object stays active for exactly one Update frame so the rebound animator is set
			// up before it is hidden; AddTo disposes the timer if this component is destroyed
			// first.
			Observable.TimerFrame(1, FrameCountType.Update)
				.Subscribe(_ => {
					gameObject.SetActive(false);
				})
				.AddTo(this);
		}

		// アニメーション用メソッド
		public void ZoomScoreBoard()
		{
			animator.SetTrigger("Zoom");
		}
	}
}
