/*
 * Keeps a side panel of information about cards in the hand, keyed by their index into
 * SuccessCardManager.Hand. _displayCardIndexes records the shown indexes in the order they were
 * shown. When that list is empty and an action, bomb or lucky bomb card is shown, the card goes to
 * the single description panel; every other card gets a title label or, for special practice
 * cards, a sliding cut-in item. Before the first entry appears, the title-label base slides in and
 * ShowCutIn calls itself again when the slide finishes; when the last entry is hidden, the base is
 * deactivated.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardInfomation : MonoBehaviour
    {
        [SerializeField] private SuccessCardInfomationDiscription _actionInfoItem;

        [SerializeField] private GameObject _cardInfoItem;

        [SerializeField] private GameObject _spCardInfoItem;

        [SerializeField] private Transform _titleLabelList;

        [SerializeField] private Transform _spCardList;

        [SerializeField] private GameObject _titleLabelBase;

        [SerializeField] private Vector2 _titleLabelBaseOriginPosition;

        /// <summary>
        /// Shown hand indexes in display order; the entry at position 0 decides which card may own
        /// the description panel.
        /// </summary>
        private readonly List<int> _displayCardIndexes = new List<int>();
        private readonly List<SuccessCardInfomationSpCutinItem> _displaySpCutInItem = new List<SuccessCardInfomationSpCutinItem>();
        private readonly List<SuccessCardInfomationTitleLabel> _displayTitleLabel = new List<SuccessCardInfomationTitleLabel>();

        /// <summary>
        /// カットインを表示する
        /// </summary>
        /// <param name="index"></param>
        public void ShowCutIn(int index)
        {
            var baseRect = _titleLabelBase.GetComponent<RectTransform>();
            // Completes any running tween on the base together with its callbacks, so a pending
            // slide-in finishes and its queued ShowCutIn runs before this call goes on.
            baseRect.DOComplete(true);

            // In special practice mode the base is reset and kept hidden, and cards are added
            // without a slide-in.
            if (PersistentSingleton<SuccessCardManager>.I.IsSpecialPracticeMode)
            {
                _titleLabelBase.GetComponent<RectTransform>().anchoredPosition = _titleLabelBaseOriginPosition;
                _titleLabelBase.SetActive(false);
            }
            else if (!_titleLabelBase.activeInHierarchy)
            {
                // タイトルラベルを出してからカットインする
                _titleLabelBase.SetActive(true);
                baseRect.anchoredPosition = _titleLabelBaseOriginPosition;
                // Slides the base left by its own width over 0.2s, then retries the same index;
                // the base is active by then, so the retry falls through and adds the card.
                baseRect
                    .DOAnchorPos(new Vector2(_titleLabelBaseOriginPosition.x - baseRect.sizeDelta.x, _titleLabelBaseOriginPosition.y), .2f)
                    .OnComplete(() => ShowCutIn(index));
                return;
            }

            var model = PersistentSingleton<SuccessCardManager>.I.Hand[index];
            // Indexes already shown are ignored, so calling twice for one card adds nothing.
            if (_displayCardIndexes.Contains(index))
            {
                return;
            }

            var nowActionCardPowdered = (model.ActionCard || model.BombCard || model.LuckyBombCard);

            // Only the first shown card can take the description panel; for example, showing a
            // training card and then an action card gives the action card a title label.
            if (_displayCardIndexes.Count == 0
                && nowActionCardPowdered)
            {
                SetCutInWithDiscription(index);
                _displayCardIndexes.Add(index);
            }
            else
            {
                _displayCardIndexes.Add(index);
                if (model.SpecialPracticeCard)
                {
                    _displaySpCutInItem.Add(MakeCutInItem(index));
                }
                else
                {
                    _displayTitleLabel.Add(MakeTitleLabel(index));
                }
            }
        }

        /// <summary>
        /// カットインを終了させる
        /// </summary>
        /// <param name="index"></param>
        public void HideCutIn(int index)
        {
            var baseRect = _titleLabelBase.GetComponent<RectTransform>();
            baseRect.DOComplete(true);

            if (!_displayCardIndexes.Contains(index))
            {
                return;
            }
            // The description panel is cleared only when it holds this index and the card is an
            // action, bomb or lucky bomb card; otherwise the index is removed and its label or
            // cut-in item fades out.
            if (_actionInfoItem.Index == index
                && (PersistentSingleton<SuccessCardManager>.I.Hand[index].ActionCard
                || PersistentSingleton<SuccessCardManager>.I.Hand[index].BombCard
                || PersistentSingleton<SuccessCardManager>.I.Hand[index].LuckyBombCard))
            {
                _displayCardIndexes.Remove(index);
                DeleteDiscription();
            }
            else
            {
                _displayCardIndexes.Remove(index);
                DeleteCutInItem(index);
            }
        
            // Example: with [3 in the description panel, 5 as a title label], both action cards,
            // hiding 3 leaves [5], and RefreshFirstItem moves 5 from its label into the
            // description panel.
            RefreshFirstItem();
        
            if (_displayCardIndexes.Any())
            {
                return;
            }

            // カットインを削除したことでカットインが表示されていない時はタイトルラベルも消す
            baseRect.anchoredPosition = _titleLabelBaseOriginPosition;
            baseRect.DOAnchorPos(_titleLabelBaseOriginPosition, .1f)
                .OnComplete(() => { _titleLabelBase.SetActive(false); });
        }

        /// <summary>
        /// カットインをすべて消す
        /// </summary>
        /// <param name="hideTitleBase">タイトルラベルのベースを含めて消す場合</param>
        public void CutOutAll(bool hideTitleBase = false)
        {
            var baseRect = _titleLabelBase.GetComponent<RectTransform>();
            // Finishing tweens first runs any pending callbacks before the lists are cleared and
            // the children destroyed.
            baseRect.DOComplete(true);

            _displayCardIndexes.Clear();
            _displaySpCutInItem.Clear();
            _displayTitleLabel.Clear();
            
            // Children are destroyed directly rather than faded out through their ResetCardInfo.
            GameObjectUtil.DestroyChild(_spCardList);
            GameObjectUtil.DestroyChild(_titleLabelList);
            // With the default argument the base stays active, so later ShowCutIn calls skip the
            // slide-in.
            _titleLabelBase.SetActive(!hideTitleBase);
            DeleteDiscription();
        }

        /// <summary>
        /// カットイン情報リストをもとにカットインを再構築する
        /// </summary>
        /// <param name="indexList"></param>
        public void RebuildCutinList(List<int> indexList)
        {
            // CutOutAll leaves the base active, so each ShowCutIn adds its card at once. Order
            // matters: only a leading action, bomb or lucky bomb index takes the description
            // panel.
            CutOutAll();
            foreach (var index in indexList)
            {
                ShowCutIn(index);
            }
        }
        
        private void RefreshFirstItem()
        {
            if (0 == _displayCardIndexes.Count)
            {
                return;
            }
            var index = _displayCardIndexes[0];
            // Returns when the first card already owns the description panel or is not a card type
            // that uses it.
            if (_actionInfoItem.Index == index)
            {
                return;
            }
            var card = PersistentSingleton<SuccessCardManager>.I.Hand[index];
            if (!card.ActionCard && !card.BombCard && !card.LuckyBombCard)
            {
                return;
            }
            // The card moves from its title label into the description panel and keeps its place
            // as the first displayed card.
            DeleteCutInItem(index);
            SetCutInWithDiscription(index);
        }

        private SuccessCardInfomationTitleLabel MakeTitleLabel(int index)
        {
            var model = PersistentSingleton<SuccessCardManager>.I.Hand[index];
            // カットインを表示する
            var cutIn = GameObjectUtil.Instantiate(_cardInfoItem, _titleLabelList, null);
            var label = cutIn.GetComponent<SuccessCardInfomationTitleLabel>();
            if (label)
            {
                label.Init(model, index);
            }
            return label;
        }

        private SuccessCardInfomationSpCutinItem MakeCutInItem(int index)
        {
            var model = PersistentSingleton<SuccessCardManager>.I.Hand[index];
            // カットインを表示する
            var cutIn = GameObjectUtil.Instantiate(_spCardInfoItem, _spCardList, null);
            var category = cutIn.GetComponent<SuccessCardInfomationSpCutinItem>();
            if (category)
            {
                category.SetCardInfo(model, index);
            }
            return category;
        }

        private void DeleteCutInItem(int index)
        {
            // Title labels are searched first; if none has this index, the spec cut-in list is
            // checked.
            if (_displayTitleLabel.Any(a => index == a.Index))
            {
                var deleteTitleLabel = _displayTitleLabel.Find(a => index == a.Index);

                _displayTitleLabel.Remove(deleteTitleLabel);
                // The label leaves the list at once, but its object is destroyed only after its
                // fade-out finishes.
                deleteTitleLabel.ResetCardInfo(() => DestroyImmediate(deleteTitleLabel.gameObject));
            }
            else if (_displaySpCutInItem.Any())
            {
                var deleteCutIn = _displaySpCutInItem.Find(a => index == a.Index);

                _displaySpCutInItem.Remove(deleteCutIn);
                deleteCutIn.ResetCardInfo(() => DestroyImmediate(deleteCutIn.gameObject));
            }
        }

        private void SetCutInWithDiscription(int index)
        {
            var model = PersistentSingleton<SuccessCardManager>.I.Hand[index];
            // The panel shows a single card, so this replaces whatever it held.
            _actionInfoItem.SetCardInfo(model, index);
        }

        private void DeleteDiscription()
        {
            _actionInfoItem.ResetCardInfo();
        }
    }
}
