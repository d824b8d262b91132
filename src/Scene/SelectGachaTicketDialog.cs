/*
 * Lets the player pick exactly one ticket variation of a gacha and submit it. Show reads a
 * SelectGachaTicketDialogData from TempDataManager and rebuilds the grid with one
 * GachaTicketListItem per variation. Each row gets a handler that records the selection and
 * unchecks the other rows. The scout button's look follows whether a selection exists, and
 * pressing it passes the selected variation to onSubmit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Scene
{
public class SelectGachaTicketDialog : DialogBase<SelectGachaTicketDialog>
{
    [SerializeField]
    private OmniButton scoutOmniButton;
    [SerializeField]
    private Button scoutButton;
    [SerializeField]
    private GameObject gachaTicketPrefab;
    [SerializeField]
    private GridViewController gridViewController;

    private Action<Model.GachaVariation> onClickScoutButton;
    private Model.GachaVariation selectGachaVariation;
    /// <summary>
    /// Setting this also switches the scout button's toggle, so the button shows as active only
    /// while a variation is selected.
    /// </summary>
    private Model.GachaVariation SelectGachaVariation
    {
        get
        {
            return selectGachaVariation;
        }
        set
        {
            selectGachaVariation = value;
            scoutOmniButton.SwitchToggle(value != null);
        }
    }

    public class SelectGachaTicketDialogData
    {
        public Model.Gacha gacha;
        public Action<Model.GachaVariation> onSubmit;
    }

    private void Awake()
    {
        scoutButton.OnOneClick(() => 
        {
            if(onClickScoutButton != null && selectGachaVariation != null)
            {
                onClickScoutButton(selectGachaVariation);
            }
        });
    }

    public override void Show()
    {
        var data = TempDataManager.DialogData.data as SelectGachaTicketDialogData;

        // If the data is missing or of another type, the grid from the previous call stays as it
        // was.
        if(data == null)
        {
            return;
        }

        SelectGachaVariation = null;
        onClickScoutButton = data.onSubmit;

        gridViewController.DeleteAllNode();
        // Flipped after every row, so backgrounds alternate, starting with the first row shown.
        var showBackground = true;

        foreach(var gachaVariation in data.gacha.variations)
        {
            var item = Instantiate(gachaTicketPrefab);
            item.SetActive(true);
            var ticketListItem = item.GetComponent<GachaTicketListItem>();
            
            ticketListItem.SetGacha(data.gacha, gachaVariation, showBackground);
            ticketListItem.onChangeCheckBox = (gachaTicketListItem, selected) => 
            {
                // The selection is recorded before the other rows are unchecked. Their callbacks
                // then arrive with false and a variation other than the selected one, so the
                // selection stays.
                if(selected)
                {
                    SelectGachaVariation = gachaTicketListItem.GetGachaVariation();
                }
                else if(!selected && SelectGachaVariation == gachaTicketListItem.GetGachaVariation())
                {
                    // Unchecking the selected row clears the selection, which turns the scout
                    // toggle off.
                    SelectGachaVariation = null;
                }

                if(!selected)
                {
                    return;
                }

                foreach(var node in gridViewController.GetAllNode())
                {
                    var gachaTicketListItemInList = node.GetComponent<GachaTicketListItem>();

                    if(gachaTicketListItemInList != gachaTicketListItem)
                    {
                        gachaTicketListItemInList.IsChecked = false;
                    }
                }
            };

            showBackground = !showBackground;
                
            gridViewController.AddNode(item);
        }
    }
}
}
