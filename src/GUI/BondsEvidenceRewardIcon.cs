/*
 * Sets the icon sprite by looking up the category's lowercase name in the icon atlas, both when
 * the inspector value changes and on Awake. SetCount then shows or hides the icon and fills in its
 * count label.
 */
using System;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    /// <summary>
    /// ビジュアルデータに貼り付けるコンポーネント
    /// 指定されたカテゴリのアイコンをはる
    /// </summary>
    public class BondsEvidenceRewardIcon : MonoBehaviour
    {
        [SerializeField] BondsEvidence _category;

        [SerializeField] Image _icon;

        [SerializeField] Text _count;

        void OnValidate()
        {
            // The enum name is lowercased before the lookup, so Power looks up "power".
            _icon.sprite = PersistentSingleton<IconAtlasManager>.I.GetBondsEvidence(_category.ToString().ToLower());
        }

        void Awake()
        {
            OnValidate();
        }

        public void SetCount(int count)
        {
            if (count > 0)
            {
                gameObject.SetActive(true);
                // A count of 1 shows the icon without a label and 3 shows "×3"; zero or a negative
                // count hides the whole object.
                _count.text = count <= 1 ? string.Empty : "×" + count;
            }
            else
            {
                gameObject.SetActive(false);
                _count.text = string.Empty;
            }
        }

        [Serializable]
        public enum BondsEvidence
        {
            Power,
            Speed,
            Technique,
        }
    }
}
