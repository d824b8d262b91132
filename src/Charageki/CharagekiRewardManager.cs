/*
 * Runs a scene's reward sequence: stat points, then bonds evidence, then treasure boxes, each
 * shown by its own manager. Show starts the chain and queues the log text. Each Show step skips
 * straight to the next stage when its part of SceneParameter.Reward is empty, and each manager's
 * finish callback hides its stage before starting the next. The chain ends in ShowTreasureBox or
 * OnFinishTreasureBox, which inactivate the main scene's objects, turn input off and clear
 * IsPlaying.
 */
using Minerel.Charageki.Data;
using Minerel.SuccessCardGame;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Charageki
{
	public class CharagekiRewardManager : MonoBehaviour
	{
		const float IntervalAtNext = 0f;

		[SerializeField] Image background = null;

		[SerializeField] GameObject rewardBasePoint = null;
		[SerializeField] GameObject rewardBaseBondsEvidence = null;
		[SerializeField] GameObject rewardBaseTreasureBox = null;

		[SerializeField] CharagekiRewardPointManager rewardPointManager = null;
		[SerializeField] CharagekiRewardBondsEvidenceManager rewardBondsEvidenceManager = null;
		[SerializeField] CharagekiRewardTreasureBoxManager rewardTreasureBoxManager = null;
		[SerializeField] CharagekiRewardLog rewardLog = null;

		[SerializeField] Button buttonInterception = null;

		/// <summary>
		/// シーン引数
		/// </summary>
		public CharagekiParameter SceneParameter { get; set; }

		/// <summary>
		/// 報酬進行中
		/// </summary>
		public bool IsPlaying { get; set; }

		/// <summary>
		/// 報酬が存在する．
		/// </summary>
		public bool Exists()
		{
			// SceneParameter must be set before this is called, but Reward may be null.
			if (SceneParameter.Reward == null)
			{
				return false;
			}
			if (SceneParameter.Reward.RewardPoints.Exists())
			{
				return true;
			}
			if (SceneParameter.Reward.BondsEvidenceAmount.Exists())
			{
				return true;
			}
			// Treasure boxes are tested with IsEmpty rather than Exists, hence the negation.
			if (!SceneParameter.Reward.TreasureBoxAmount.IsEmpty())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// OFF
		/// </summary>
		public void AllOff()
		{
			HidePoint();
			HideBondsEvidence();
			HideTreasureBox();
			buttonInterception.gameObject.SetActive(false);
			background.gameObject.SetActive(false);
		}

		public void Show(bool backgroundActive = true)
		{
			IsPlaying = true;

			// Deactivates the object named MessageWindowAsset when one exists; if none is found,
			// nothing happens.
			SetMessageWindowAssetOffForcedly();

			//Background
			background.gameObject.SetActive(backgroundActive);
			//入力遮断
			buttonInterception.gameObject.SetActive(true);

			// Reward must be non-null by now, because ShowPoint reads its parts without a check;
			// Exists is the test for that.
			ShowPoint();
			rewardLog.Append(SceneParameter.Reward);
		}

		void SetMessageWindowAssetOffForcedly()
		{
			GameObject messageWindowAsset = CommonDef.GameObjectFind("MessageWindowAsset");
			if (messageWindowAsset == null)
			{
				return;
			}
			messageWindowAsset.SetActive(false);
		}

		void ShowPoint()
		{
			if (!SceneParameter.Reward.RewardPoints.Exists())
			{
				ShowBondsEvidence();
				return;
			}
			rewardBasePoint.SetActive(true);
			rewardPointManager.Show(SceneParameter.Reward.CurrentPoints, SceneParameter.Reward.RewardPoints, OnFinishPoint);
		}

		void HidePoint()
		{
			rewardPointManager.HideAll();
			rewardBasePoint.SetActive(false);
		}

		public void OnFinishPoint()
		{
			Debug.Log("OnFinishPoint()");
			// Even with zero delay, the coroutine waits on WaitForSeconds, so hiding the point
			// stage and starting the next one run after the finishing callback returns, not inside
			// it.
			StartCoroutine(OnFinishPointWithDelay(0f));
		}

		System.Collections.IEnumerator OnFinishPointWithDelay(float delay)
		{
			yield return new WaitForSeconds(delay);

			HidePoint();
			ShowBondsEvidence();
		}

		void ShowBondsEvidence()
		{
			if (!SceneParameter.Reward.BondsEvidenceAmount.Exists())
			{
				ShowTreasureBox();
				return;
			}
			rewardBaseBondsEvidence.SetActive(true);
			rewardBondsEvidenceManager.Show(SceneParameter.Reward.BondsEvidenceAmount, OnFinishBondsEvidence);
		}

		void HideBondsEvidence()
		{
			rewardBondsEvidenceManager.HideAll();
			rewardBaseBondsEvidence.SetActive(false);
		}

		public void OnFinishBondsEvidence()
		{
			Debug.Log("OnFinishBondsEvidence()");
			StartCoroutine(OnFinishBondsEvidenceWithDelay(0f));
		}

		System.Collections.IEnumerator OnFinishBondsEvidenceWithDelay(float delay)
		{
			yield return new WaitForSeconds(delay);

			HideBondsEvidence();
			ShowTreasureBox();
		}

		void ShowTreasureBox()
		{
			if (SceneParameter.Reward.TreasureBoxAmount.IsEmpty())
			{
				// With no treasure boxes the sequence ends here, doing the same wrap-up as
				// OnFinishTreasureBox except for AllOff.
				CharagekiManager.I.MainScene.InactivateAllObjects();
				CharagekiManager.I.SetInput(false);
				IsPlaying = false;
				return;
			}
			rewardBaseTreasureBox.SetActive(true);
			rewardTreasureBoxManager.Show(SceneParameter.Reward.TreasureBoxAmount, OnFinishTreasureBox);
		}

		void HideTreasureBox()
		{
			rewardTreasureBoxManager.HideAll();
			rewardBaseTreasureBox.SetActive(false);
		}

		public void OnFinishTreasureBox()
		{
			Debug.Log("OnFinishTreasureBox()");

			// AllOff also hides the background and the input-blocking button that Show turned on.
			AllOff();
			CharagekiManager.I.MainScene.InactivateAllObjects();
			CharagekiManager.I.SetInput(false);
			IsPlaying = false;
		}
	}
}
