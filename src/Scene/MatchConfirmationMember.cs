/*
 * Fills one member row of the match confirmation screen from a team character. It sets the batting
 * order text, the position icon, a condition icon instantiated from a prefab list, the character
 * card, and an animator trigger for low condition. A missing reference is logged and only that
 * part is skipped. A null character stops everything.
 */
namespace Minerel.Scene
{
    using Minerel.GUI;
    using Minerel.Manager;
    using Minerel.Model;
    using UnityEngine;
    using UnityEngine.UI;

    public class MatchConfirmationMember : MonoBehaviour
    {
        /// <summary>
        /// バッドコンディションで取得する場合の最大値
        /// </summary>
        public const int ConditionIndexMax = 5;

        /// <summary>
        /// 打順
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text battingOrder;

        /// <summary>
        /// ポジションアイコン画像
        /// </summary>
        [SerializeField]
        private Image positionIcon;

        /// <summary>
        /// バッドコンディションにおける、! 付きのアイコンの表示
        /// </summary>
        [SerializeField]
        private GameObject conditionIcon;

        /// <summary>
        /// ポジションアイコン
        /// </summary>
        [SerializeField]
        private Sprite[] positionIconArray;

        /// <summary>
        /// コンディションのアイコン
        /// </summary>
        [SerializeField]
        private GameObject[] conditionIconArray;

        /// <summary>
        /// キャラクター基本情報
        /// </summary>
        [SerializeField]
        private CharacterListItem characterListItemObl;

        /// <summary>
        /// コンディション不調アニメーション
        /// </summary>
        [SerializeField]
        private Animator conditionDownAnimator;

        /// <summary>
        /// チーム情報より選手情報などを設定する
        /// </summary>
        /// <param name="character">チーム情報</param>
        public void Init(MatchConfirmationUser.MatchTeamCharacter character)
        {
            if (character == null)
            {
                Debug.LogError("character is null");
                return;
            }

            if (this.battingOrder != null)
            {
                this.battingOrder.text = character.battingOrder.ToString();
            }
            else
            {
                Debug.LogError("battingOrder is null");
            }

            // position is 1-based, and the index must be 0 to 8 and inside the sprite array.
            // Example: position 1 uses entry 0, while position 10 leaves the icon unchanged.
            var index = character.position - 1;
            if (index >= 0 && this.positionIconArray.Length > index && 9 > index)
            {
                if (this.positionIcon != null)
                {
                    this.positionIcon.sprite = this.positionIconArray[index];
                }
                else
                {
                    Debug.LogError("positionIcon is null");
                }
            }

            // アイコンを変える(Unityで使用しているものはindex+1(不調なし))
            if (this.conditionIconArray.Length >= character.condition
                       && ConditionIndexMax > (character.condition - 1)
                       && (character.condition - 1) >= 0)
            {
                this.conditionIcon = GameObjectUtil.Instantiate(
                    this.conditionIconArray[character.condition - 1],
                    this.conditionIcon.transform);
            }

            // 基本情報の設定
            if (this.characterListItemObl != null)
            {
                // A new character is built from the id and then given this member's awakening
                // count before it is shown on the card.
                var characterData = Master.Character.CreateCharacterByCharacterId(
                    character.characterId, 
                    1);
                characterData.awakedCount = character.awakedCount;
                this.characterListItemObl.SetCharacter(characterData);
            }
            else
            {
                Debug.LogError("characterListItemObl is null");
            }

            // 不調の場合アニメーションで可視化する
            if (this.conditionDownAnimator != null)
            {
                // Taking levelMin as L, a condition of L or lower fires condition_1, exactly L + 1
                // fires condition_2, and higher values fire nothing.
                if (character.condition <= SharedConstants.I.condition.levelMin)
                {
                    this.conditionDownAnimator.SetTrigger("condition_1");
                }
                else if (character.condition <= (SharedConstants.I.condition.levelMin + 1))
                {
                    this.conditionDownAnimator.SetTrigger("condition_2");
                }
            }
            else
            {
                Debug.LogError("conditionDownAnimator is null");
            }
        }
    }
}
