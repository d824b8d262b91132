/*
 * Dialog listing past shop purchases. Each Show instantiates a history item per entry of the
 * manager's ShopLineup.History and adds it to the grid, skipping nodes without a
 * SuccessCardShopHistoryItem; the close button calls the base dialog's Close.
 */
using Minerel;
using Minerel.GUI;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

public class SuccessCardShopHistoryDialog : DialogBase<SuccessCardShopHistoryDialog>
{
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private GameObject _historyItemPrefab;
    [SerializeField]
    private GridViewController _gridViewController;

    private void Awake()
    {
        _closeButton.OnOneClick(() => Close());
    }

    public override void Show()
    {
        UpdateHistroty();
    }

    private void UpdateHistroty()
    {
        var list = PersistentSingleton<SuccessCardManager>.I.ShopLineup.History;
        foreach (var product in list)
        {
            var node = GameObjectUtil.Instantiate(_historyItemPrefab);
            var view = node.GetComponent<SuccessCardShopHistoryItem>();
            if (view == null)
            {
                continue;
            }
            view.Init(product);

            _gridViewController.AddNode(node);
        }
    }
}
