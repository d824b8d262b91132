/*
 * Displays one character slot of a batting order (or the pitcher slot) and handles clicking,
 * dragging and dropping it. A click records this slot's batting order with OrderOrganization and
 * opens the replace scene. Starting a drag records the same order and the dragging type, so the
 * OrderOrganization knows what is being dragged. The drop handler on the target slot then asks
 * OrderOrganization to overwrite the pitcher or swap characters. MyBattingOrder and PitcherTurn
 * must be set before user input, since every handler reads them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel;
using Minerel.Scene; 
using Minerel.Model; 


namespace Minerel.GUI
{
    public class PitcherAppointmentList : MonoBehaviour
    {
        /// <summary>
        /// Sorting order while dragging, kept above defaultSortInt so the dragged slot draws over
        /// the others.
        /// </summary>
        const int draggingSortingInt = 10;
        const int defaultSortInt = 1;
        
        [SerializeField] OrderOrganization orderOrganization = null;
        [SerializeField] private CharacterListItemRectangular characterListItemRectangular;
        [SerializeField] private Button characterButton;
        [SerializeField] private RectTransform characterButtonRect;
        [SerializeField] private Canvas myCanvas;
        [SerializeField] private RectTransform parentRect;

        Vector2 dragStartPosition;
        int myBattingOrder;
        Model.Position.PitcherTurn pitcherTurn;

        public CharacterListItemRectangular CharacterListItemRectangular
        {
            get { return characterListItemRectangular;}
        }


        public Canvas MyCanvas{get{return myCanvas;}}
        public int MyBattingOrder
        {
            get{return myBattingOrder;}
            set{myBattingOrder = value;}
        }
        public Model.Position.PitcherTurn PitcherTurn
        {
            get{return pitcherTurn;}
            set{pitcherTurn = value;}
        }
        public void Display(Model.Character character)
        {
            characterListItemRectangular.SetCharacter(character);
            characterListItemRectangular.gameObject.SetActive(true);
        }
        public void DisplayEnemy(Model.Character character)
        {
            characterListItemRectangular.SetCharacter(character);
            characterListItemRectangular.gameObject.SetActive(true);
            // With raycasts blocked off, this slot gets no clicks, drags or drops.
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        // Start is called before the first frame update
        void Start()
        {
            var canvas = GetComponent<Canvas>();
            var canvasGroup = GetComponent<CanvasGroup>();
            characterListItemRectangular.DoNotAnimation = true;

            //キャラクタークリックでキャラクター交代モードへ
            characterListItemRectangular.GetButton().OnPointerClickAsObservable()
            .Subscribe(_ => {
                orderOrganization.SetDraggingBattingOrder(myBattingOrder);
                orderOrganization.ChangeReplaceScene();
            });

            //キャラクター画像のドラッグ
			characterButton.OnBeginDragAsObservable()
            .Subscribe(_=>
            {
                canvas.sortingOrder = draggingSortingInt;
                // Letting raycasts pass through the dragged slot lets the slot under the pointer
                // receive OnDrop.
                canvasGroup.blocksRaycasts = false;
                characterButton.transform.SetAsLastSibling ();
                // Saved so that end-drag can snap the button back.
                dragStartPosition = characterButton.transform.localPosition;
                orderOrganization.SetDraggingBattingOrder(myBattingOrder);
                orderOrganization.SetDraggingType (OrderOrganization.DraggingType.Character);
            });

            characterButton.OnDragAsObservable()
            .Subscribe(a=>
            {
                Vector2 localPoint = Vector2.zero;

                // The screen point is turned into parentRect's local space using the main camera,
                // and the result is assigned straight to the button's local position.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, a.position, Camera.main, out localPoint);
                characterButtonRect.localPosition = localPoint;
            });

			characterButton.OnEndDragAsObservable()
            .Subscribe(_=>
            {
                canvas.sortingOrder = defaultSortInt;
                canvasGroup.blocksRaycasts = true;
                // The button always returns to its start, so any reordering comes only from the
                // drop handler.
                characterButton.transform.localPosition = dragStartPosition;
            });

            //キャラクター画像のドロップ
			characterButton.OnDropAsObservable()
            .Subscribe(_=>
            {
                // Batting order 0 marks the pitcher slot, so a drop there overwrites the pitcher
                // for pitcherTurn instead of swapping.
                if (myBattingOrder == 0)
                    orderOrganization.OverwritePitcherPosition(pitcherTurn, true, 0);
                else
                    orderOrganization.SwapCharacter(myBattingOrder);
            });

        }
    }
}
