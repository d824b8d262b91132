/*
 * Shows an item icon with a background shape, plus an element badge and a usage icon for awakening
 * materials. Icons come from IconAtlasManager by names built from per-type format strings.
 * Backgrounds and element badges are picked from serialized sprite arrays by enum value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Model.Enum;

namespace Minerel.GUI 
{
//======================================================================
//  Item   
public class ItemThumbnail : MonoBehaviour {

	private const string awakeningIconPath = "thumb_icon_awakening";

	/// <summary>
	/// Each pattern pads the id to four digits, so RecoverItem with id 12 becomes
	/// "thumb_recover_item_0012"; Unknown maps to an empty name.
	/// </summary>
	public static readonly Dictionary<ItemType, string> iconPaths = new Dictionary<ItemType, string>()
	{
		{ItemType.SuccessItem	    , "thumb_success_item_{0:D4}"	},
		{ItemType.AwakeningMaterial , "thumb_material_item_{0:D4}"	},
		{ItemType.GachaTicket		, "thumb_ticket_item_{0:D4}"	},
		{ItemType.RecoverItem       , "thumb_recover_item_{0:D4}" } ,
        {ItemType.Unknown			, string.Empty			}
	};

    private enum BgSprite
    {
        Hexagon = 0,
        Pentagon = 1,
        Quadrangle = 2,
        QuadrangleElement = 3
    }

    private enum UsageType
    {
        Awakening = 0,
        Skill = 1
    }

	/// <summary>
	/// Types missing from the table fall back to the Unknown entry, whose empty pattern yields an
	/// empty name for any id.
	/// </summary>
	public static string IconPath(ItemType type){ return (iconPaths.ContainsKey(type)) ? iconPaths[type] : iconPaths[ItemType.Unknown]; }

	[SerializeField]
	private Image backGround;
	[SerializeField]
	private Image thumbnail;
    [SerializeField]
    private Image elementImg;
    [SerializeField]
    private Image usageImg;

	[SerializeField]
	private ItemType type;
	public ItemType Type { get; private set; }

	[SerializeField]
	private int itemId;
	public int ItemId{ get; private set; }
    
    [SerializeField]
    private Sprite[] bgSprites;
    [SerializeField]
    private Sprite[] elementSprites;

    private void Awake() {
		// The serialized type and itemId set the icon from the Inspector; a zero or negative
		// itemId leaves the thumbnail for code to set.
		if(0 >= itemId) return;
		this.SetItem(type, itemId);
    }

    /// <summary>
    /// データを指定して、アイコンを設定します。
    /// </summary>
    public void SetItem(ItemAwakeningMaterial item)
    {
        this.SetItemSprite(ItemType.AwakeningMaterial, item.id);
        this.SetBgSprite(BgSprite.QuadrangleElement);
        this.SetElementSprite(item.Element);
        this.SetAwakeningUsageIcon();
    }

    public void SetItem(ItemRecoverItem item)
    {
        SetItemSprite(ItemType.RecoverItem, item.id);
        SetBgSprite(BgSprite.Hexagon);
    }

    public void SetItem(ItemGachaTicket item)
    {
        this.SetItemSprite(ItemType.GachaTicket, item.id);
        SetBgSprite(BgSprite.Hexagon);
    }

	/// <summary>
	/// Only this overload records Type and ItemId, and it skips the work when both match the last
	/// values it set.
	/// </summary>
	public void SetItem(ItemType type, int itemId)
	{
		if(Type == type && ItemId == itemId)
			return;

        SetItemSprite(type, itemId);
        SetBgSprite(BgSprite.Quadrangle);

		Type = type;
		ItemId = itemId;
    }

    /// <summary>
    /// サムネイル用のスプライトを設定
    /// </summary>
    private void SetItemSprite(ItemType type, int itemId)
    {
        thumbnail.sprite = IconAtlasManager.I.GetItemIcon(string.Format(IconPath(type), itemId));
    }

    /// <summary>
    /// 背景のスプライトを設定
    /// </summary>
    private void SetBgSprite(BgSprite sprite)
    {
        // bgSprites must be ordered like BgSprite, from index 0 Hexagon through index 3
        // QuadrangleElement.
        backGround.sprite = bgSprites[(int)sprite];
    }

    /// <summary>
    /// 属性のアイコンを設定
    /// </summary>
    private void SetElementSprite(Element element)
    {
        var index = (int)element;
        // Negative element values hide the badge; any other value indexes elementSprites directly.
        if (index >= 0)
        {
            elementImg.sprite = elementSprites[index];
            elementImg.gameObject.SetActive(true);
        }
        else
        {
            elementImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 覚醒用途のアイコンを設定
    /// </summary>
    private void SetAwakeningUsageIcon()
    {
        usageImg.sprite = IconAtlasManager.I.GetItemIcon(awakeningIconPath);
        usageImg.gameObject.SetActive(true);
    }
  }

}
