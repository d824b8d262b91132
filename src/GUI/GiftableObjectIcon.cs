/*
 * Builds an icon for a giftable reward by parsing a type string and instantiating a character,
 * item or point-resource thumbnail prefab as a child, then showing a quantity label. Awake does
 * this automatically from inspector values when giftableId is positive; otherwise callers use Set
 * or SetGiftItem.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Scene;

namespace Minerel.GUI
{
    public class GiftableObjectIcon : MonoBehaviour
    {
        [SerializeField] string giftableType;
        [SerializeField] int giftableId;

        [SerializeField] GameObject charaPrefab;
        [SerializeField] GameObject itemPrefab;
        [SerializeField] GameObject pointPrefab;

        [SerializeField] Text amount;

        public class Argument
        {
            public string type;
            public int id;
            public int amount;
        }

        private void Awake()
        {
            if (0 < giftableId)
            {
                // Inspector-driven setup uses an amount of 0, which hides the label, and shows the
                // character condition.
                Set(typeString: giftableType, id: giftableId);
            }
        }

        public void SetGiftItem(string typeString, int id, int amount = 0)
        {
            // Works the same as Set, but with the character condition display turned off.
            Set(typeString, id, amount, false);
        }

        public void Set(string typeString = "", int id = 0, int amount = 0, bool isCharacterCondition = true)
        {
            if (typeString == null)
            {
                Debug.LogError("GiftableObjectIcon: typeString is null.");
                return;
            }

            Model.GiftableType type;
            object subType;
            // Parse yields the main type plus a subType; for Item and PointResource the subType is
            // unboxed as int before the enum cast, so it must be a boxed int.
            Model.GiftableTypeHelper.Parse(typeString, out type, out subType);

            switch (type)
            {
                case Model.GiftableType.Character:
                    SetCharacter(id, isCharacterCondition);
                    break;
                case Model.GiftableType.Item:
                    SetItem((Model.ItemType)(int)subType, id);
                    break;
                case Model.GiftableType.PointResource:
                    SetPointResource((Model.PointResourceType)(int)subType, id);
                    break;
                default:
                    Debug.LogError("GiftableObjectIcon: typeString is not match. " + typeString);
                    // Returning here skips SetAmount, leaving the label as it was.
                    return;
            }

            SetAmount(amount);
        }

        public void SetCharacter(int id, bool isCharacterCondition = true)
        {
            // Each Set call instantiates a fresh child under this transform rather than updating
            // an existing one.
            GameObject charaObj = GameObjectUtil.Instantiate(charaPrefab, transform, "Chara");
            CharacterListItem character = charaObj.GetComponent<CharacterListItem>();
            Model.Character chara = Manager.Master.Character.CreateCharacterByCharacterId(id, 1);
            character.SetCharacter(chara);
            character.SetConditionActive(isCharacterCondition);
        }

        public void SetItem(Model.ItemType type, int id)
        {
            GameObject itemObj = GameObjectUtil.Instantiate(itemPrefab, transform, "Item");
            ItemThumbnail item = itemObj.GetComponent<ItemThumbnail>();
            // A temporary Item holding only the id and type is enough to look up the master data
            // that draws the thumbnail.
            Model.Item master = new Model.Item() { itemId = id, itemType = type };
            var masterItem = master.MasterItem();
            masterItem.SetThumbNail(item);
        }

        public void SetPointResource(Model.PointResourceType type, int id)
        {
            GameObject pointObj = GameObjectUtil.Instantiate(pointPrefab, transform, "PointResource");
            PointResourceThumbnail point = pointObj.GetComponent<PointResourceThumbnail>();
            point.Set(Model.PointResource.GetMaster(type, id));
        }

        public void SetAmount(int amount)
        {
            if (this.amount != null)
            {
                // Only quantities above one are shown: 3 becomes ×3, while 0 or 1 hides the label.
                if (1 < amount)
                {
                    this.amount.gameObject.SetActive(true);
                    this.amount.text = string.Format("×{0}", amount);
                    // Moving the label to the last sibling draws it above the thumbnails
                    // instantiated after it.
                    this.amount.gameObject.transform.SetAsLastSibling();
                }
                else
                {
                    this.amount.gameObject.SetActive(false);
                }
            }
        }
    }
}
