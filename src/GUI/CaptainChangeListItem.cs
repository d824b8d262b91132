/*
 * Fills one row of a captain-selection list from a TeamCharacter. An empty slot (id 0) shows a
 * placeholder name, its batting order and a disabled button. A filled slot shows the character
 * thumbnail, epithet, full name, batting order and a position icon, with no icon for bench
 * members. Clicking the row's button passes the stored character id to the owning
 * CaptainChangeDialog through SetNewCaptainId, and SetButtonInteractable can be called on its own
 * to refresh the captain marker and button state.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Dialog;
using Minerel.Model;
using Minerel.Manager;

namespace Minerel.GUI
{
    public class CaptainChangeListItem : MonoBehaviour
    {
        /// <summary>
        /// Format pattern for the position icon sprite name; Set fills {0} with tc.position.
        /// </summary>
        const string positionImagePath = "thum_special_position_icon{0}";

        [SerializeField]
        CaptainChangeDialog dialog;

        [SerializeField]
        PrefabPresenter characterListItemSquare;

        [SerializeField]
        Text battingOrder;

        //二つ名
        [SerializeField]
        Text asKnownAsText;
        
        //フルネーム
        [SerializeField]
        Text characterName;

        [SerializeField]
        Button selectButton;

        //ボタンがアクティヴのときのテキスト
        [SerializeField]
        GameObject selectButtonText;

        //ボタンがディセーブルのテキスト
        [SerializeField]
        GameObject selectButtonDisableText;

        [SerializeField]
        Image positionImage;

        [SerializeField]
        Image backgroungOverImage;

        //キャラクターのidが入る
        private ulong myId;

        //キャプテン表示
        [SerializeField]
        Image captainImage;

        public Button SelectButton
        {
            get { return this.selectButton; }
           
        }
        /// <summary>
        /// Set writes myId only for a filled slot. The click callback reads the field when the
        /// button is pressed, so assigning MyId afterwards changes which id is sent to the dialog.
        /// </summary>
        public ulong MyId
        {
            get { return myId;}
            set { myId = value; }
        }

        public Image BackgroungOverImage
        {
            get { return this.backgroungOverImage; }
        }

        public void Set(TeamCharacter tc,bool isCaptain)
        {
            // An id of 0 marks an empty slot: the thumbnail is hidden and the button disabled. The
            // method returns before myId, the captain marker or the click handler are set.
            if(tc.id == 0)
            {
                characterName.text = Localize.I.Get("OrderCompositionCaptainDialogNoMember");
                selectButton.interactable = false;
                selectButtonDisableText.SetActive(true);
                selectButtonText.SetActive(false);
                
                characterListItemSquare.gameObject.SetActive(false);

                battingOrder.text = tc.battingOrder.ToString();

                return;
            }

            CharacterListItem characterListItem = characterListItemSquare.GetContent<CharacterListItem>();
            characterListItem.SetCharacter(tc.Character);

            asKnownAsText.text = tc.Character.CharacterMaster.asKnownAs;

            characterName.text = tc.Character.ProfileMaster.FullName;

            SetButtonInteractable(isCaptain);

            myId = tc.id;

            if( tc.IsBenchMember ) // 控え
            {
                // アイコンと打順は表示しない
                this.battingOrder.text = string.Empty;

                // アイコンを表示しない.
                this.positionImage.sprite = new Sprite();
            }
            else
            {
                // 打順
                this.battingOrder.text = tc.battingOrder.ToString() ;

                // アイコン変更する.
                this.positionImage.sprite = this.positionImage.sprite = IconAtlasManager.I.GetCardThumbnailParts(string.Format(positionImagePath, tc.position));
            }
            
            // For bench members the image component is also disabled, on top of the sprite being
            // replaced above.
            this.positionImage.enabled = !tc.IsBenchMember;

            // The callback hands myId, read at click time, to the dialog as the new captain.
            selectButton.OnOneClick(() =>
            {
                dialog.SetNewCaptainId(myId);
            });
        }
        //ボタンをディセーブルにする処理
        public void SetButtonInteractable(bool isCaptain)
        {
            // The current captain's row cannot be clicked and shows the disabled label and the
            // captain image; every other row gets the opposite state.
            selectButton.interactable = !isCaptain;
            selectButtonDisableText.SetActive(isCaptain);
            selectButtonText.SetActive(!isCaptain);
            captainImage.enabled = isCaptain;

        }
    }
}
