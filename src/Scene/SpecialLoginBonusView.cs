/*
 * Runs the special login bonus presentation as the sequence Start, Stamp, Dialog, Finish. Init
 * must run before Unity's Start, because StartAnimation uses the transition prefab and background
 * image that only Init creates. Start builds the stamp card, plays the transition, and then
 * watches the sequence each frame, calling Animation once per change. Taps and the transition
 * timer advance the sequence through SetNext. IsFinished turns true at Finish, or immediately when
 * there is no special bonus.
 */
namespace Minerel.Scene
{
    using System;
    using System.Linq;
    using DG.Tweening;
    using Minerel.GUI;
    using Minerel.Manager;
    using Minerel.Model;
    using Minerel.Model.Master;
    using UniRx;
    using UniRx.Triggers;
    using UnityEngine;
    using UnityEngine.UI;

    public class SpecialLoginBonusView : MonoBehaviour, ILoginBonusComponent
    {
        private const string SpecialBackground = "LoginBonus/Special/loginbonus_special_{0:D3}_CP";

        /// <summary>
        /// SetNext increments this value, so the members must stay in presentation order with
        /// Finish last.
        /// </summary>
        public enum Sequence
        {
            Start,
            Stamp,
            Dialog,
            Finish,
        }

        private bool isFinished = false;

        [SerializeField]
        private Canvas canvas;

        [SerializeField]
        private LoginBonusScene view;

        [SerializeField]
        private Button touchArea;

        [SerializeField]
        private UnityEngine.UI.Text messageText;

        [SerializeField]
        private GameObject bonusList;

        [SerializeField]
        private GameObject item;

        [SerializeField]
        private GameObject dialog;

        [SerializeField]
        private GiftableObjectIcon dialogItemIcon;

        [SerializeField]
        private UnityEngine.UI.Text dialogMessage;

        [SerializeField]
        private RawImage bgImage;

        private Vector2 bounusItemScale = new Vector2(0.8f, 0.8f);

        private GameObject animationStart;

        private RawImage animationBg;

        private Animator specialAnimator;

        /// <summary>
        /// This is set by a tap during the transition. The 60-frame timer then neither repeats the
        /// setup nor advances the sequence a second time.
        /// </summary>
        private bool skipped;

        private GameObject animationStamp;

        bool ILoginBonusComponent.IsFinished
        {
            get { return this.isFinished; }
        }

        private Sequence sequence;

        public void Init()
        {
            // The null check means repeated calls create only one transition instance. It starts
            // inactive, and StartAnimation shows it.
            if (this.animationStart == null)
            {
                var path = "AnimationPrefabs/Common/Pre_LoginTransition";
                var prefab = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(path);
                this.animationStart = GameObjectUtil.Instantiate(prefab, this.gameObject.transform);
                this.animationStart.SetActive(false);
                // The animator is cached for SkipStartAnimation, which jumps it to the end of the
                // transition.
                this.specialAnimator = this.animationStart.transform.FindChild("Animation").GetComponent<Animator>();
                var bg = this.animationStart.transform.FindChild("Animation/Bg_RawImage").gameObject;
                this.animationBg = bg.GetComponent<RawImage>();
            }
        }

        private void Start()
        {
            this.dialog.SetActive(false);
            this.bonusList.SetActive(false);
            this.messageText.gameObject.SetActive(false);

            // スペシャルログインボーナスリストを作成
            this.MakeBonusList();

            // 画面タップ時の処理
            this.touchArea.OnOneClick(() =>
            {
                Debug.Log("[LoginBonus] TouchArea Touched");
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
                // A tap during the transition first does the skip setup and then advances to
                // Stamp. Once at Finish, SetNext ignores taps.
                if (this.sequence == Sequence.Start)
                {
                    this.SkipStartAnimation();
                }
                this.SetNext();
            });

            // スタート演出
            this.StartAnimation();

            // 演出ステートが切り替わったら、画面を切り替える
            this.UpdateAsObservable()
                .Select(_ => this.sequence)
                .DistinctUntilChanged()
                .Subscribe(_ =>
                {
                    // DistinctUntilChanged passes the first value and then only changes, so
                    // Animation runs once per step, on the frame after SetNext. The initial Start
                    // value matches no case.
                    this.Animation();
                });
        }

        /// <summary>
        /// ログインボーナスリスト作成
        /// </summary>
        private void MakeBonusList()
        {
            SpecialLoginBonus bonus = null;
            if (TempDataManager.LoginBonusData.LoginBonus.HasSpecialLoginBonus)
            {
                bonus = TempDataManager.LoginBonusData.LoginBonus.specialLoginBonus;
            }
            else
            {
                // Without a special bonus, the view is marked finished at once, and no panels,
                // dialog content or stamp object are prepared.
                this.isFinished = true;
                return;
            }

            // SpecialLoginBonusのスプライト
            var loginBonusId = Master.LoginBonusSheet.Get(bonus.loginBonusSheetId).loginBonusId;
            Debug.Log("[LoginBonus] SpecialLoginBonus SheetId: " + bonus.loginBonusSheetId);
            // Example: loginBonusId 12 gives loginbonus_special_012_CP. If no texture loads, the
            // image keeps its current texture.
            string backgroundPath = string.Format(SpecialBackground, loginBonusId);
            var bgTexture = PersistentSingleton<ResourceManager>.I.LoadObject<Texture>(backgroundPath);
            if (bgTexture != null)
            {
                this.bgImage.texture = bgTexture;
            }

            // キャンペーン期間
            this.messageText.text = Localize.I.Format("LoginBonusCampaignPeriod", bonus.StartAt, bonus.EndAt);
            
            // 報酬リストのアイテム
            var maxBonus = bonus.PanelList.Count;
            // panelNumber is 1-based, so panelNum is the 0-based index of today's panel.
            var panelNum = bonus.panelNumber - 1;
            var firstOffset = new Vector3(0f, 0f, 0f);
            var rotation = new Quaternion(0f, 0f, 0f, 0f);
            // Panels are 108 apart. Up to 7 panels sit in one row from x -322, and 8 or 9 in one
            // row from x -214. Exactly 10 form two rows of 5 from x -214. More than 10 form rows
            // of 7 from x -322, and the second row sits 88 lower.
            if (maxBonus <= 7 || maxBonus > 10)
            {
                firstOffset.Set(-322f, -209f, -54f);
            }
            else
            {
                firstOffset.Set(-214f, -209f, -54f);
            }
            Vector3 offset = firstOffset;
            for (int i = 0; i < maxBonus; i++)
            {
                GameObject itemObj = UnityEngine.GameObject.Instantiate(this.item, offset, rotation);
                // worldPositionStays false keeps the Instantiate position as the local position
                // under bonusList.
                itemObj.transform.SetParent(this.bonusList.transform, false);
                itemObj.SetActive(true);

                // スタンプアニメーションオブジェクト(現在の連続ログインパネルのオブジェクトから取得)
                if (i == panelNum)
                {
                    // Example: panelNumber 3 gives panelNum 2. Panels 0 and 1 show the static
                    // stamp, and panel 2 supplies the stamp that StampAnimation reveals.
                    this.animationStamp = itemObj.transform.FindChild("special_stamp_anim").gameObject;
                }

                // スタンプ
                if (i < panelNum)
                {
                    itemObj.transform.FindChild("special_stamp").gameObject.SetActive(true);
                }
                else
                {
                    itemObj.transform.FindChild("special_stamp").gameObject.SetActive(false);
                }

                // アイテム
                offset.x += 108f;
                // The offset moves after this panel is placed, so the next panel starts the new
                // row. With 10 panels, panel 5 begins row two at x -214, y -297.
                if ((maxBonus > 10 && i == 6) || (maxBonus == 10 && i == 4))
                {
                    offset = firstOffset;
                    offset.y -= 88f;
                }
                var icon = itemObj.transform.FindChild("special_item_icon").gameObject.GetComponent<GiftableObjectIcon>();
                // ContentList needs at least as many entries as PanelList.
                icon.SetGiftItem(bonus.ContentList[i].giftableType, bonus.ContentList[i].giftableId);
                icon.gameObject.transform.localScale = this.bounusItemScale;
            }
            
            // アイテムもらったよのお知らせダイアログのアイテム
            this.dialogItemIcon.SetGiftItem(bonus.contents[0].giftableType, bonus.contents[0].giftableId);

            // アイテムもらったよのお知らせダイアログの文言
            object item = Model.GiftableTypeHelper.GetMaster(bonus.contents[0].giftableType, bonus.contents[0].giftableId);
            // The dialog describes contents[0]. Its name is the point-resource or item master
            // title, and it stays empty for any other master type.
            string itemName = string.Empty;
            if (item as MasterPointResource != null)
            {
                itemName = ((MasterPointResource)item).title;
            }
            if (item as MasterItem != null)
            {
                itemName = ((MasterItem)item).title;
            }
            this.dialogMessage.text = Localize.I.Format("SpecialLoginBonusreceived", itemName, bonus.contents[0].amount);
        }

        /// <summary>
        /// 演出を次へ進める
        /// </summary>
        private void SetNext()
        {
            // Finish is terminal, so later calls leave the sequence unchanged.
            if (this.sequence == Sequence.Finish)
            {
                return;
            }
            this.sequence++;
            Debug.Log(this.sequence);
        }

        /// <summary>
        /// 演出
        /// </summary>
        private void Animation()
        {
            switch (this.sequence)
            {
                case Sequence.Stamp:
                    this.StampAnimation();
                    break;
                case Sequence.Dialog:
                    this.DiarogAnimation();
                    break;
                case Sequence.Finish:
                    this.FinishAnimation();
                    break;
            }
        }

        /// <summary>
        /// スタート演出表示
        /// </summary>
        private void StartAnimation()
        {
            Debug.Log("[LoginBonus] StartAnimation start");

            // グレーアウト
            this.animationBg.texture = view.GetCameraTexture2D();

            this.animationStart.SetActive(true);
            // After 60 frames, unless the transition was skipped, the normal view is hidden and
            // the stamp card is shown. The canvas moves to the Ui sorting layer and the sequence
            // advances to Stamp. AddTo(this) cancels the timer if this object is destroyed first.
            Observable.TimerFrame(60)
            .Subscribe(_ =>
            {
                if (this.skipped)
                {
                    return;
                }
                view.SetNomalViewActive(false);
                this.messageText.gameObject.SetActive(true);
                this.bonusList.SetActive(true);
                this.canvas.sortingLayerName = "Ui";
                this.SetNext();
            }).AddTo(this);
        }

        /// <summary>
        /// スタンプ演出
        /// </summary>
        private void StampAnimation()
        {
            Debug.Log("[LoginBonus] StampAnimation start");
            this.animationStamp.SetActive(true);
        }

        /// <summary>
        /// お知らせダイアログ演出
        /// </summary>
        private void DiarogAnimation()
        {
            Debug.Log("[LoginBonus] DiarogAnimation start");
            this.dialog.SetActive(true);
        }

        /// <summary>
        /// スペシャルログインボーナス終了
        /// </summary>
        private void FinishAnimation()
        {
            Debug.Log("[LoginBonus] FinishAnimation start");
            this.dialog.SetActive(false);
            this.isFinished = true;
        }

        public void OnModeEnter()
        { }

        public void OnModeExit()
        {
            // Hiding the touch area stops further taps from reaching SetNext.
            this.touchArea.gameObject.SetActive(false);
        }

        /// <summary>
        /// スタート演出をスキップ
        /// </summary>
        private void SkipStartAnimation()
        {
            this.skipped = true;
            // A zero-length CrossFade at normalized time 1 on layer 0 jumps to the end of
            // Ani_LoginTransition. The rest mirrors the timer callback except SetNext, which the
            // tap handler calls afterwards.
            this.specialAnimator.CrossFade("Ani_LoginTransition", 0f, 0, 1f);
            view.SetNomalViewActive(false);
            this.messageText.gameObject.SetActive(true);
            this.bonusList.SetActive(true);
            this.canvas.sortingLayerName = "Ui";
        }
    }
}
