/*
 * Fills one shop history row from a product's card: image, title and description. The purchase
 * count is always shown as 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.SuccessCardGame;
using Minerel.SuccessCardGame.UI;

public class SuccessCardShopHistoryItem : MonoBehaviour
{
        [SerializeField]
        private PrefabPresenter _cardImage;
        [SerializeField]
        private Text _cardTitle;
        [SerializeField]
        private Text _cardDiscription;
        [SerializeField]
        private Text _cardPurchaseCount;

        public void Init(Minerel.SuccessCardGame.SuccessCardGameShop.SuccessCardGameShopProduct product)
        {
            _cardImage.GetContent<SuccessCardImage>().Init(product.CardModel, false);
            _cardTitle.text = product.CardModel.title;
            _cardDiscription.text = product.CardModel.description;
            _cardPurchaseCount.text = "1";
        }
}
