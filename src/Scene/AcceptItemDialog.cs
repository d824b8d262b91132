/*
 * Dialog for one received item. Show instantiates a gift icon under the item icon anchor and
 * writes the amount, and the button closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class AcceptItemDialog : DialogBase<AcceptItemDialog, GiftableObjectIcon.Argument, int>
    {
        [SerializeField] private GameObject giftIconPrefab;
        [SerializeField] private GameObject itemIcon;
        [SerializeField] private Button button;
        [SerializeField] private Text amount;

        public void Start()
        {
            button.OnOneClick(Close);
        }

        public override void Show(GiftableObjectIcon.Argument arg)
        {
            // A new icon instance is created under the anchor on every Show call.
            var item = GameObjectUtil.InstantiateWith<GiftableObjectIcon>(giftIconPrefab, itemIcon.transform);
            item.SetGiftItem(arg.type, arg.id);
            // An amount of 5 displays as x5.
            amount.text = string.Format("x{0}", arg.amount);
        }
    }
}
