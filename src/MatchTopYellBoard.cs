/*
 * Sets up a board that shows a player's total yell and a small character placed by progress toward
 * the promotion battle threshold. InitYellBoard first instantiates the run and jump character
 * prefabs under their anchors. It then chooses one display: a no-promotion character when there is
 * no next rank config, a start character at zero yell, or a run character shifted right in
 * proportion to progress. At or past the threshold it shows a goal character with a frozen,
 * repositioned promotion icon. InstantiatePrefab loads through ResourceManager and parents the
 * copy under the given anchor.
 */
using DG.Tweening;
using Minerel;
using Minerel.Manager;
using Minerel.Model.Master;
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

public class MatchTopYellBoard : MonoBehaviour
{
	// 挑戦の資格表示のキャラクターの表示オブジェクト
	[SerializeField] private Text totalYell;

	// 現在ゲージ位置でのキャラクターの表示オブジェクト
	[SerializeField] private GameObject remainingYellBalloon;
	[SerializeField] private Text remainingYell;
	[SerializeField] private Text startRemainingYell;

	[SerializeField] private GameObject characterRunObject;
	[SerializeField] private GameObject sdCharacterRunRectTransform;
	[SerializeField] private GameObject characterStartObject;
	[SerializeField] private GameObject sdCharacterStartRectTransform;
	[SerializeField] private GameObject characterGoalObject;
	[SerializeField] private GameObject sdCharacterGoalRectTransform;

	[SerializeField] private GameObject characterNoPromotionBattleObject;
	[SerializeField] private GameObject sdCharacterNoPromotionBattleRectTransform;

    private GameObject promotionObject; 
	[SerializeField] private GameObject promotionObjectRectTransform; 

	// キャラクターの移動範囲
	private const float CharacterMovementRangeMax = 200;

	// 元SDキャラクター・現在のSDキャラクターのプレハブ
    private const string PromotionIcon2PrefabPath = "AnimationPrefabs/Match/Pre_CinderellaMatch_PromotionIcon_2";

	private const string SdCharaterJumpPrefabPath = "AnimationPrefabs/Match/Pre_MatchSDcharacter_jump";
	private const string SdCharaterRunPrefabPath = "AnimationPrefabs/Match/Pre_MatchSDcharacter_run";

	// ゴールの高さに補正をかけるため
	private const float PromotionHeightGoalAdd = 67f;

    /// <summary>
    /// If any character prefab fails to load, the method logs and returns, leaving the texts after
    /// totalYell and all visibility choices untouched.
    /// </summary>
    public void InitYellBoard(int totalYell, CinderellaMatchYouthRankConfig youthRankConfig)
    {
		this.totalYell.text = totalYell.ToString();

		if (InstantiatePrefab(SdCharaterRunPrefabPath, sdCharacterRunRectTransform) == null)
		{
			Debug.LogError("InstantiatePrefab returns null : " + SdCharaterRunPrefabPath);
			return;
		}

		if (InstantiatePrefab(SdCharaterJumpPrefabPath, sdCharacterStartRectTransform) == null)
		{
			Debug.LogError("InstantiatePrefab returns null : " + SdCharaterJumpPrefabPath);
			return;
		}

		if (InstantiatePrefab(SdCharaterJumpPrefabPath, sdCharacterGoalRectTransform) == null)
		{
			Debug.LogError("InstantiatePrefab returns null : " + SdCharaterJumpPrefabPath);
			return;
		}

		if (InstantiatePrefab(SdCharaterJumpPrefabPath, sdCharacterNoPromotionBattleRectTransform) == null)
		{
			Debug.LogError("InstantiatePrefab returns null : " + SdCharaterJumpPrefabPath);
			return;
		}

		// youthRankConfig がnullのとき(ユーザーの youthRank が最大値)
		if (youthRankConfig == null)
        {
			characterNoPromotionBattleObject.SetActive(true);
			return;
        }

		// The remaining count goes negative once totalYell passes the threshold, but it is only
		// shown in the start and run branches, where it is positive. For example, a threshold of
		// 500 and 0 yell gives 500.
		int remainingYell = youthRankConfig.promotionBattleRequireTotalYell - totalYell;

		// ジャンプからランに変える
		characterStartObject.SetActive(totalYell <= 0);
		// Run is active only strictly between 0 and the threshold, and goal only at or above it,
		// so at most one of start, run and goal is turned on here.
		characterRunObject.SetActive(0 < totalYell && totalYell < youthRankConfig.promotionBattleRequireTotalYell);

		promotionObject = InstantiatePrefab(PromotionIcon2PrefabPath, promotionObjectRectTransform);
		if (promotionObject != null)
		{
			// ゴールの時は先にゴールさせておく=表示しておく
			if (youthRankConfig.promotionBattleRequireTotalYell <= totalYell)
			{
				characterGoalObject.SetActive(true);
				// Every Animator under the icon is disabled in the goal state, so the icon keeps
				// its placed pose instead of playing its animation.
				var animators = promotionObject.GetComponentsInChildren<Animator>();
				if (animators != null)
				{
					foreach (var animator in animators)
					{
						if (animator != null)
						{
							animator.enabled = false;
						}
					}
				}

				// プレハブの相対座標が指定したプレハブとは異なるため、補正してあげる
				promotionObject.transform.localPosition = new Vector3(promotionObject.transform.localPosition.x, promotionObject.transform.localPosition.y + PromotionHeightGoalAdd, promotionObject.transform.localPosition.z);
				// Imageオブジェクトの表示順序を最初に持ってくる
				promotionObject.transform.SetAsFirstSibling();
			}
			promotionObject.SetActive(true);
		}

		// ゲージに合わせて、キャラクターを移動させる
		if (characterRunObject.activeSelf == true)
		{
			// 画面下部のゲージに基づいて、キャラクターが移動する距離を算出する
			Vector2 position = characterRunObject.GetComponent<RectTransform>().anchoredPosition;
			// The offset is progress times the 200-unit range. For example, 150 of 600 yell gives
			// 0.25 × 200 = 50 units to the right of the prefab's anchored position.
			float calculatedLength = ((float)totalYell / (float)youthRankConfig.promotionBattleRequireTotalYell) * CharacterMovementRangeMax;

			if (CharacterMovementRangeMax < calculatedLength)
			{
				calculatedLength = CharacterMovementRangeMax;
			}
			
			position.x += calculatedLength;
			characterRunObject.GetComponent<RectTransform>().anchoredPosition = position;

			// チャレンジ回数ではなく不足人数なので
			this.remainingYell.text =  Localize.I.Format("MatchTopRemainingYellFormat", remainingYell);
		}

        // ジャンプのとき
        else if (characterStartObject.activeSelf == true)
        {
			this.startRemainingYell.text =  Localize.I.Format("MatchTopRemainingYellFormat", remainingYell);
        }
    }

	/// <summary>
	/// Returns null when the path is null or the resource cannot be loaded. target must be non-null
	/// because its transform becomes the parent.
	/// </summary>
	private GameObject InstantiatePrefab(string PrefabPath, GameObject target)
	{
		if (PrefabPath == null)
        {
			Debug.LogError("PrefabPath is null");
			return null;
        }
		
		GameObject resource = ResourceManager.I.LoadObject<GameObject>(PrefabPath);
		if (resource == null)
		{
			Debug.LogError("prefab not found.[" + PrefabPath + "]");
			return null;
		}

		var copyObject = GameObjectUtil.Instantiate(resource, target.transform);
		return copyObject;
	}
}
