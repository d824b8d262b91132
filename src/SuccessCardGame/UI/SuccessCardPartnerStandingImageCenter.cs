/*
 * Keeps the partner standing images on screen in step with the manager's current partners, and
 * drives their highlight and the balloon, system and skip messages. ShowAllPartners matches
 * _displayList against the partner list by model id, destroys stale images, spawns missing ones,
 * then resizes the area and refreshes the messages. SetFocusPartnerStandingImage highlights images
 * whose card group matches the selected training card's board, shadows the rest and tracks the
 * highlighted ones in _focusList. In special practice mode the panel is deactivated, and
 * ShowAllPartners also destroys every image.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardPartnerStandingImageCenter : MonoBehaviour
    {
        [SerializeField]
        private Transform _displayArea;
        [SerializeField]
        private GameObject _messageBalloon;
        [SerializeField]
        private GameObject _systemMessage;
        [SerializeField]
        private GameObject _skipMessage;

        /// <summary>
        /// Images currently highlighted; they all share one card group, so the first entry's group
        /// is used to detect a repeated selection.
        /// </summary>
        private readonly List<SuccessCardPartnerStandingImageController> _focusList = new List<SuccessCardPartnerStandingImageController>();
        /// <summary>
        /// Images currently spawned under _displayArea; ShowAllPartners keeps at most one per
        /// partner model id.
        /// </summary>
        private readonly List<SuccessCardPartnerStandingImageController> _displayList = new List<SuccessCardPartnerStandingImageController>();

        /// <summary>
        /// UIに表示するスタンディング画像を巡回する
        /// </summary>
        public void ShowAllPartners()
        {
            // The active state follows the mode on every call, so the panel reappears once special
            // practice mode ends.
            gameObject.SetActive(!PersistentSingleton<SuccessCardManager>.I.IsSpecialPracticeMode);

            //特別練習なら表示を切る
            if (PersistentSingleton<SuccessCardManager>.I.IsSpecialPracticeMode)
            {
                if (_displayList.Any())
                {
                    DeletedAllStandingImage();
                }
                return;
            }

            //現在の仲間
            List<ISpecialPractice> partners = PersistentSingleton<SuccessCardManager>.I.GetPartnerNow();

            //既にあるスタンディング画像を再表示
            foreach (SuccessCardPartnerStandingImageController img in _displayList)
            {
                if (img == null) continue;
                // Existing images are reactivated and replay their fade-in and scale-up tween.
                img.gameObject.SetActive(true);
                img.Refresh();
            }

            //消すスタンディング画像を特定
            List<SuccessCardPartnerStandingImageController> deleteImgs = _displayList.FindAll(p => partners.All(a => a.Model.id != p.DisplayModle.Model.id));
            //消す
            foreach (SuccessCardPartnerStandingImageController deleteImg in deleteImgs)
            {
                _displayList.Remove(deleteImg);
                deleteImg.Delete();
            }

            //生成すべきスタンディング画像を特定
            List<ISpecialPractice> createImgs = partners.FindAll(p => _displayList.All(a => a.DisplayModle.Model.id != p.Model.id));
            //生成
            foreach (ISpecialPractice createImg in createImgs)
            {
                // The profile id is zero-padded to two digits, so id 5 gives chara10501.
                string resPath = string.Format("Episode/CharaPrefab/chara1{0:D2}01", createImg.Model.characterProfileId);
                GameObject instance = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(resPath, null);
                GameObject createObj = GameObjectUtil.Instantiate(instance, _displayArea, null);
                SuccessCardPartnerStandingImageController img = createObj.AddComponent<SuccessCardPartnerStandingImageController>();
                img.DisplayModle = createImg;
                _displayList.Add(img);
                createObj.SetActive(true);
                img.Refresh();
            }

            //表示エリアのサイズを調整
            SetAreaSize();
            //メッセージを更新
            ResetMessage();
        }

        /// <summary>
        /// 現在選択されているボードにいるプレイヤーをハイライトする
        /// </summary>
        /// <param name="cardIndexs">選択しているカード</param>
        public void SetFocusPartnerStandingImage(List<int> cardIndexs)
        {
            gameObject.SetActive(!PersistentSingleton<SuccessCardManager>.I.IsSpecialPracticeMode);

            //特別練習なら表示を切る
            if (PersistentSingleton<SuccessCardManager>.I.IsSpecialPracticeMode)
            {
                return;
            }

            //カードが選択されていなければ解除してしまう
            if (cardIndexs.Count == 0)
            {
                // With no selection, every image returns to its default look, the focus is
                // forgotten and the messages come back.
                foreach (SuccessCardPartnerStandingImageController img in _displayList)
                {
                    img.SetDefault();
                }
                _focusList.Clear();
                ResetMessage();
                return;
            }

            //指定するカードの中から場所カードなら引っ張る
            var places = cardIndexs.Select(i => PersistentSingleton<SuccessCardManager>.I.Hand[i]).Where(a => a.TrainingCard);
            //場所カードのボードIDを取得する
            int boardId = places.Select(a => a.cardGroup).FirstOrDefault();

            //既にハイライトしている場所が選択された場所なら終了
            if (_focusList.Any() && boardId == _focusList.First().DisplayModle.CardGroup)
            {
                // Selecting the board that is already highlighted leaves images and messages as
                // they are.
                return;
            }

            //ハイライトを初期化する
            _focusList.Clear();

            //ボードIDから特定したスタンディング画像をセットアップする
            foreach (SuccessCardPartnerStandingImageController img in _displayList)
            {
                // If no selected card is a training card, boardId is the int default 0, so only
                // images whose card group is 0 are focused.
                if (img.DisplayModle.CardGroup == boardId)
                {
                    img.SetFocus();
                    _focusList.Add(img);
                }
                else
                {
                    img.SetShadow();
                }
            }

            //吹き出しメッセージを消してしまう
            _messageBalloon.SetActive(false);
            // While a board is highlighted, all three messages stay hidden until ResetMessage runs
            // on deselect or on the next ShowAllPartners.
            _systemMessage.SetActive(false);
            _skipMessage.SetActive(false);
        }

        /// <summary>
        /// 全部のスタンディング画像をデフォルト表示にして隠れる
        /// </summary>
        public void HidenAllStandingImage()
        {
            // Unlike DeletedAllStandingImage, the images are kept and only reset, so a later
            // ShowAllPartners reuses them.
            _focusList.Clear();

            //スタンディング画像をデフォルト表示に戻す
            foreach (SuccessCardPartnerStandingImageController img in _displayList)
            {
                img.SetDefault();
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// スタンディング画像をすべて削除
        /// </summary>
        private void DeletedAllStandingImage()
        {
            _focusList.Clear();
            _displayList.Clear();

            // The images are destroyed through the display area's children rather than one by one
            // with Delete.
            GameObjectUtil.DestroyChild(_displayArea);

            gameObject.SetActive(false);
        }

        /// <summary>
        /// 吹き出しの表示を更新する
        /// </summary>
        private void ResetMessage()
        {
            //スキップできるなら
            if (PersistentSingleton<SuccessCardManager>.I.IsPossibleToPassThisTurn)
            {
                // When the turn can be passed, only the skip message is switched on; the balloon
                // and system message keep their current state.
                _skipMessage.SetActive(true);
                return;
            }


            // Otherwise the balloon shows when any partner image exists, and the system message
            // shows when none does.
            _messageBalloon.SetActive(_displayList.Any());
            _systemMessage.SetActive(!_displayList.Any());
        }

        /// <summary>
        /// 表示パネルの調整
        /// </summary>
        private void SetAreaSize()
        {
            //INFOの関係で特別に２人用調整
            if (_displayList.Count == 2)
            {
                // Exactly two images get a width of 600; any other count, zero included, uses 843.
                // The height is kept.
                _displayArea.GetComponent<RectTransform>().sizeDelta = new Vector2(600, _displayArea.GetComponent<RectTransform>().sizeDelta.y);
            }
            else
            {
                _displayArea.GetComponent<RectTransform>().sizeDelta = new Vector2(843, _displayArea.GetComponent<RectTransform>().sizeDelta.y);
            }
        }
    }
}
