/*
 * Runs the in-game card shop: a sliding panel listing the products of the manager's ShopLineup, a
 * detail view and a buy button. Awake builds one grid node per product and wires the buttons. Open
 * slides the panel in and clears any selection. OnClickSelect records the chosen product and shows
 * the buy button only when buying is allowed and the card score covers its price. Buying calls the
 * manager with the product index, resets and hides the panel at once, then raises
 * OnClickBuyButtonEvent; Close instead slides the panel back before deactivating it.
 */
using System;
using DG.Tweening;
using Minerel.GUI;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardShop : MonoBehaviour
    {
        [SerializeField]
        private SuccessCardProductInfomation _productInfo;
        [SerializeField]
        private SuccessCardScoreDisplay _cardScore;
        [SerializeField]
        private Button _buyButton;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private Button _freeTapZone;
        [SerializeField]
        private RectTransform _baseRect;
        [SerializeField]
        private Button _historyButton;
        [SerializeField]
        private GridViewController _gridViewController;
        [SerializeField]
        private GameObject _productPrefab;
        [SerializeField]
        private Text _warningTextForPurchased;
        [SerializeField]
        private Text _purchaseNotPossibleText;

        private ChoiceSuccessShopProduct _onSelectedProduct;

        public Action<SuccessCardShop> OnClickBuyButtonEvent;

        private Vector2 _closeAnchoredPosition;
        private Vector2 _openAnchoredPosition;

        public void Awake()
        {
            var shopLineup = PersistentSingleton<SuccessCardManager>.I.ShopLineup;
            for (int i = 0; i < shopLineup.ProductsCount; i++)
            {
                
                var node = GameObjectUtil.Instantiate(_productPrefab);
                var view = node.GetComponent<ChoiceSuccessShopProduct>();
                if (view == null)
                {
                    // Nodes without ChoiceSuccessShopProduct are skipped, but i still advances, so
                    // each product's index stays aligned with ShopLineup.Lineup.
                    continue;
                }

                view.Init(shopLineup.Lineup[i], i, OnClickSelect);
                _gridViewController.AddNode(node);
                node.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            }

            _buyButton.OnOneClick(() =>
            {
                // _onSelectedProduct is set here because the buy button is shown only after
                // OnClickSelect.
                PersistentSingleton<SuccessCardManager>.I.Buy(_onSelectedProduct.Index);
                ResetUi();
                gameObject.SetActive(false);
                OnClickBuyButtonEvent.Invoke(this);
            });

            ResetUi();
            _closeButton.OnOneClick(Close);
            _freeTapZone.OnOneClick(Close);
            _historyButton.OnOneClick(() => DialogBase<SuccessCardShopHistoryDialog>.Open());

            _closeAnchoredPosition = new Vector2(_baseRect.anchoredPosition.x, _baseRect.anchoredPosition.y);
            // The open position is one panel width to the right, e.g. x -400 with width 400 opens
            // at x 0.
            _openAnchoredPosition = new Vector2(_baseRect.anchoredPosition.x + _baseRect.sizeDelta.x, _baseRect.anchoredPosition.y);
        }

        public void Open()
        {
            gameObject.SetActive(true);
            _productInfo.UpdateCardInfo(null);
            _buyButton.gameObject.SetActive(false);
            // The label is chosen by Buyable; the warning below is shown only when buying is not
            // allowed.
            _purchaseNotPossibleText.text = PersistentSingleton<SuccessCardManager>.I.Buyable ? "追加" : "追加済み";
            _cardScore.UpdateToSuccessCardScore(PersistentSingleton<SuccessCardManager>.I.GameScore.CardScore);
            _warningTextForPurchased.enabled = !PersistentSingleton<SuccessCardManager>.I.Buyable;
            if (_onSelectedProduct != null)
            {
                _onSelectedProduct.IsSelected = false;
            }
            _onSelectedProduct = null;

            _baseRect.DOAnchorPos(_openAnchoredPosition, 0.15f);
        }

        public void OnClickSelect(ChoiceSuccessShopProduct product)
        {
            if (_onSelectedProduct != null)
            {
                _onSelectedProduct.IsSelected = false;
            }
            _onSelectedProduct = product;
            // The previous selection is cleared first, so clicking the already selected product
            // again leaves it selected, because its flag was just set to false.
            product.IsSelected = !product.IsSelected;
            _productInfo.UpdateCardInfo(product.Model);
            _buyButton.gameObject.SetActive(PersistentSingleton<SuccessCardManager>.I.Buyable && PersistentSingleton<SuccessCardManager>.I.GameScore.CardScore.IsEnoughOf(product.Model.GetPrice()));
            _purchaseNotPossibleText.text = PersistentSingleton<SuccessCardManager>.I.Buyable ? "追加" : "追加済み";
        }

        private void ResetUi()
        {
            _buyButton.gameObject.SetActive(false);
            _cardScore.UpdateToSuccessCardScore(PersistentSingleton<SuccessCardManager>.I.GameScore.CardScore);
            _productInfo.UpdateCardInfo(null);
            _warningTextForPurchased.enabled = !PersistentSingleton<SuccessCardManager>.I.Buyable;
        }

        public void Close()
        {
            // Killing running tweens stops a still-playing open slide from fighting the close
            // slide.
            _baseRect.DOKill();
            _baseRect.DOAnchorPos(_closeAnchoredPosition, 0.15f).OnComplete(() => gameObject.SetActive(false));
        }
    }
}
