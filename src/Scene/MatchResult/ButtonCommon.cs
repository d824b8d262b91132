/*
 * Wraps an inspector-assigned Button and exposes its interactable flag and hierarchy visibility.
 * Both reads return false when no button is assigned.
 */
using Minerel.Manager;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.MatchResult
{
    /// <summary>
    /// 戦績転表示においてボタンの表示・非表示は同じ処理
    /// </summary>
    public class ButtonCommon : MonoBehaviour
    {
		[SerializeField] protected Button button;

        /// <summary>
        /// プロパティから Button コンポーネントの「interactable」フィールドにアクセスする
        /// </summary>
		public bool Interactable
		{
            get
            {
                if (this.button == null)
                {
                    return false;
                }

                return this.button.interactable;
            }

            // Writing requires button to be assigned, because the null guard here covers reads
            // only.
            set
            {
   				this.button.interactable = value;
            }
		}

        /// <summary>
        /// True only when the button's object and every one of its ancestors are active.
        /// </summary>
        public bool IsActiveInHierarchy()
        {
            if (this.button == null)
            {
                return false;
            }

            return this.button.gameObject.activeInHierarchy;
        }
    }
}
