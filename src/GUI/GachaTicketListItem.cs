/*
 * One checkable row in the gacha ticket list, showing a ticket name and count for a gacha
 * variation. Clicking the row's button flips IsChecked. Its setter updates the checkbox graphic
 * and reports the new state through onChangeCheckBox, so the owning list can keep a single
 * selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
public class GachaTicketListItem : MonoBehaviour
{
    [SerializeField]
    public OmniButton checkBox;
    [SerializeField]
    private Button checkBoxButton;
    [SerializeField]
    private Text ticketName;
    [SerializeField]
    private Text ticketNum;
    [SerializeField]
    private GameObject background;

    public Action<GachaTicketListItem, bool> onChangeCheckBox;

    private bool isChecked;
    /// <summary>
    /// Kept so the owning dialog can read which variation this row stands for.
    /// </summary>
    private Model.GachaVariation gachaVariation;

    public bool IsChecked
    {
        get
        {
            return isChecked;
        }
        // Every assignment reports, even when the value is unchanged. SetGacha's reset runs before
        // SelectGachaTicketDialog attaches its handler.
        set
        {
            isChecked = value;
            checkBox.SwitchCheckbox(value);
            
            if(onChangeCheckBox != null)
            {
                onChangeCheckBox(this, value);
            }
        }
    }

    public void Awake()
    {
        checkBoxButton.OnOneClick(() =>
        {
            IsChecked = !isChecked;
        });
    }

    public void SetGacha(Model.Gacha gacha, Model.GachaVariation gachaVariation, bool showBackground) 
    {
        this.gachaVariation = gachaVariation;
        IsChecked = false;
        background.SetActive(showBackground);
        
        ticketName.text = GetTicketName(gachaVariation.resourceType, gachaVariation.resourceId.Value);
        GachaMenuAbstract.SetTicketNum(gacha, gachaVariation, ticketNum);   
    }

    public Model.GachaVariation GetGachaVariation()
    {
        return gachaVariation;
    }

    /// <summary>
    /// Only GachaTicket resources have a name; other types, or an id with no master row, give an
    /// empty string.
    /// </summary>
    private string GetTicketName(Model.GachaVariation.ResourceType resourceType, int resourceId)
    {
        if(resourceType != Model.GachaVariation.ResourceType.GachaTicket)
        {
            return string.Empty;
        }

        var itemGachaTicket = Manager.Master.ItemGachaTicket.Get(resourceId);
        return itemGachaTicket != null ? itemGachaTicket.title : string.Empty;
    }
}
}
