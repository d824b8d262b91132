/*
 * Shows one purchasable card in the success card shop and reports clicks on it back to the caller.
 * Init binds a shop product and draws its card. It also sets up a per-frame UniRx check that keeps
 * the selection frame in step with IsSelected and keeps the unselectable mask in step with whether
 * the current card score covers the price. The caller owns IsSelected; this component only mirrors
 * it on screen, and a purchased product hides itself on each enable.
 */
using static Minerel.SuccessCardGame.SuccessCardGameShop;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Minerel.SuccessCardGame
{
    public class ChoiceSuccessShopProduct : MonoBehaviour
    {
        public SuccessPlanningCard Model {
            get { return _product.CardModel; }
        }
        public int Index { get; private set; }
        public bool IsSelected { get; set; }

        [SerializeField] Button _choiceButton;
        [SerializeField] GameObject _selectedFrame;
        [SerializeField] Image _unSelectableMask;
        [SerializeField] PrefabPresenter _cardPrefabPresenter;
        [SerializeField] Image _categoryLabel;

        private SuccessCardGameShopProduct _product;
        private System.IDisposable _updateSubscription;

        public void Init(SuccessCardGameShopProduct product, int index, UnityAction<ChoiceSuccessShopProduct> onClickAction)
        {
            _product = product;
            _cardPrefabPresenter.GetContent<UI.SuccessCardImage>().Init(_product.CardModel, false);
            _cardPrefabPresenter.GetContent<UI.SuccessCardImage>().SetCategoryLabelActive(false);
            Index = index;
            _unSelectableMask.enabled = PersistentSingleton<SuccessCardManager>.I.GameScore.CardScore.IsEnoughOf(_product.CardModel.GetPrice());
            _categoryLabel.sprite = SuccessCardResources.I.GetCardCategoryLabelSprite(this.Model.rootCategory, true);
            _categoryLabel.gameObject.SetActive(_categoryLabel.sprite != null);

            // Old listeners are cleared first so that calling Init again on a reused item leaves a
            // single click callback.
            _choiceButton.onClick.RemoveAllListeners();
            _choiceButton.onClick.AddListener(() => onClickAction(this));

            // Disposing the previous subscription keeps repeated Init calls from stacking several
            // Update observers.
            if (_updateSubscription != null) _updateSubscription.Dispose();
            // The filter passes only when something is out of date: the frame's visibility differs
            // from IsSelected, or the mask's enabled state equals affordability, meaning the mask
            // is showing for an affordable card or hidden for one that is not.
            _updateSubscription = this.UpdateAsObservable()
                .Where(_ => _selectedFrame.activeInHierarchy != IsSelected
                    || _unSelectableMask.enabled == PersistentSingleton<SuccessCardManager>.I.GameScore.CardScore.IsEnoughOf(product.CardModel.GetPrice()))
                .Subscribe(_ => {
                    _selectedFrame.SetActive(IsSelected);
                    _unSelectableMask.enabled = !PersistentSingleton<SuccessCardManager>.I.GameScore.CardScore.IsEnoughOf(product.CardModel.GetPrice());
                }
            );
            // Unity does not raise OnEnable again for an object that is already active, so it is
            // called here to hide a product already marked purchased.
            this.OnEnable();
        }

        void OnEnable()
        {
            if (_product != null && _product.Purchased)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
