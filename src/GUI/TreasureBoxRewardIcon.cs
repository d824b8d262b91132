/*
 * Shows a treasure box icon whose top and bottom sprites come from IconAtlasManager, keyed by the
 * category enum's name, plus an optional count label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Minerel.Manager;

namespace Minerel.GUI
{
    public class TreasureBoxRewardIcon: MonoBehaviour
    {
        [Serializable]
        public enum TreasureBox
        {
            Bronze,
            Silver,
            Gold,
        }

        [SerializeField]
        private TreasureBox _category = default(TreasureBox);

        [SerializeField]
        private Image _iconTop = null;

        [SerializeField]
        private Image _iconBottom = null;

        [SerializeField]
        private Text _count = null;

        private void OnValidate()
        {
            _iconTop.sprite = IconAtlasManager.I.GetTreasureBoxTop(_category.ToString());
            _iconBottom.sprite = IconAtlasManager.I.GetTreasureBoxBottom(_category.ToString());
        }

        private void Awake()
        {
            // OnValidate runs in the editor on inspector changes, and calling it here applies the
            // sprites at runtime too.
            OnValidate();
        }

        public void SetCount(int count)
        {
            if (count > 0)
            {
                gameObject.SetActive(true);
                // A count of 1 shows the icon with no label, 3 shows ×3, and zero or a negative
                // count hides the whole object.
                _count.text = count > 1 ? ("×" + count) : string.Empty;
            }
            else
            {
                gameObject.SetActive(false);
                _count.text = string.Empty;
            }
        }
    }
}
