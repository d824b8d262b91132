/*
 * Runs one row of a batting-order editing screen. The row shows a member's character, position
 * label, batting number and captain mark, or a plus button when the slot is empty, and the player
 * can drag its character or position onto another row. At drag start the row's canvas is lifted
 * and stops blocking raycasts, so the row underneath receives the drop; at drag end both are
 * restored and the dragged button snaps back. Each gesture reports this row's batting order to the
 * shared OrderOrganization, which swaps on drop and opens the replace scene on a click. Input
 * handlers are subscribed in Start only after the tutorial is finished.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.Model;
using Minerel.Scene;

namespace Minerel.GUI
{
    public class OrderMemberList : MonoBehaviour, IMemberList
    {
        [SerializeField]
        Text battingOrderText;

        [SerializeField]
        Image positionImage;

        [SerializeField]
        Image captainImage;

        [SerializeField]
        Button characterButton;

        [SerializeField]
        Button positionButton;

        [SerializeField]
        RectTransform characterButtonRect;

        [SerializeField]
        RectTransform positionButtonRect;

        [SerializeField]
        RectTransform parentRect;

        [SerializeField]
        OrderOrganization orderOrganization;

        [SerializeField]
        CharacterListItemRectangular characterImageListItem;

        [SerializeField]
        Canvas myCanvas;

        [SerializeField]
        Button plusButton;

        /// <summary>
        /// Fetched from this GameObject in Start and used by every drag handler and by
        /// OnApplicationPause.
        /// </summary>
        Canvas canvas;
        CanvasGroup canvasGroup;
        int myBattingOrder;

        /// <summary>
        /// Rows rest at sorting order 1; a dragged row is raised to 10 so it draws above its
        /// neighbours.
        /// </summary>
        const int defaultSortInt = 1;
        const int draggingSortingInt = 10;

        /// <summary>
        /// Set by Display only: true when the member id is 0. DisplayEnemy leaves it unchanged.
        /// </summary>
        bool characterIsNotSet = true;
        public bool CharacterIsNotSet { get { return characterIsNotSet; } }

        bool characterIsDrag = false;
        bool positionIsDrag = false;

        /// <summary>
        /// One slot shared by both drag kinds; it holds the start position of whichever button
        /// began the drag, so it can be put back later.
        /// </summary>
        Vector2 dragStartPosition;

        public int MyBattingOrder
        {
            set
            {
                myBattingOrder = value;
            }

            get
            {
                return myBattingOrder;
            }
        }

        public Button PositionButton
        {
            set
            {
                positionButton = value;
            }

            get
            {
                return positionButton;
            }
        }

        public Canvas MyCanvas
        {
            get
            {
                return myCanvas;
            }
        }

        public CharacterListItemRectangular CharacterImageListItem
        {
            get
            {
                return characterImageListItem;
            }
        }

        /// <summary>
        /// An id of 0 marks an empty slot, which shows the plus button instead of the character.
        /// The batting number comes from MyBattingOrder, so that value must be assigned before this
        /// is called.
        /// </summary>
        public void Display(TeamCharacter charaData)
        {
            if(charaData.id != 0)
            {
                characterImageListItem.SetCharacter(charaData.Character);
                characterImageListItem.gameObject.SetActive(true);
                plusButton.gameObject.SetActive(false);
                characterIsNotSet = false;
            }
            else
            {
                characterImageListItem.gameObject.SetActive(false);
                plusButton.gameObject.SetActive(true);
                characterIsNotSet = true;
            }

            positionImage.sprite = Position.GetPositionLabelSprite((Position.Index)charaData.position);

            // Only the pitcher's position label stops receiving pointer hits; every other
            // position's label keeps them.
            if(charaData.Position == Position.Index.Pitcher)
            {
                positionImage.raycastTarget = false;
            }
            else
            {
                positionImage.raycastTarget = true;
            }

            battingOrderText.text = myBattingOrder.ToString();
        }

        /// <summary>
        /// Read-only variant: the plus button is always hidden, and the button images and the
        /// character image stop receiving raycasts, so no drag or click from Start can start on
        /// this row.
        /// </summary>
        public void DisplayEnemy(EnemyCharacter charaData)
        {
            if(charaData.id != 0)
            {
                characterImageListItem.SetCharacter(charaData.GetCharacter());
                characterImageListItem.gameObject.SetActive(true);
            }
            else
            {
                characterImageListItem.gameObject.SetActive(false);
            }
           
            plusButton.gameObject.SetActive(false);

            positionImage.sprite = Position.GetPositionLabelSprite((Position.Index)charaData.position);
            positionButton.image.raycastTarget = false;
            characterButton.image.raycastTarget = false;
            characterImageListItem.ImageRaycastTarget(false);

            battingOrderText.text = myBattingOrder.ToString();
        }

        public void DisplayCaptainImage(bool isCaptain)
        {
            captainImage.enabled = isCaptain;
        }

        public bool IsBenchMember()
        {
            return false;
        }

        public void SetMask(bool set, bool isPitcher = false, int pitcherTurn = 0)
        {

        }

        public void SetPlusButtonRaycast(bool isSet)
        {
            plusButton.image.raycastTarget = isSet;
        }

        void Start()
        {
            canvas = GetComponent<Canvas>();
            canvasGroup = GetComponent<CanvasGroup>();

            characterImageListItem.DoNotAnimation = true;

            // While the tutorial is unfinished, the whole row ignores raycasts and returns before
            // any handler is subscribed, so it never reacts to input.
            if (!Tutorial.TutorialData.GetTutorialFinished())
            {
                canvasGroup.blocksRaycasts = false;
                return;
            }

            // Tapping the character does the same as the plus button: it records this slot as the
            // one being edited, then opens the replace scene.
            characterImageListItem.GetButton().OnPointerClickAsObservable().Subscribe(_ =>
            {
                orderOrganization.SetDraggingBattingOrder(myBattingOrder);
                orderOrganization.ChangeReplaceScene();
            });

            // Turning off blocksRaycasts lets the pointer pass through the dragged row, so OnDrop
            // reaches the row beneath it. Moving the button and the plus button to last sibling
            // draws them above the rest of the row. Plus buttons across the list are disabled so a
            // drop cannot land on them.
            characterButton.OnBeginDragAsObservable().Subscribe(_ =>
            {
                canvas.sortingOrder = draggingSortingInt;
                canvasGroup.blocksRaycasts = false;
                characterButton.transform.SetAsLastSibling();
                plusButton.transform.SetAsLastSibling();
                dragStartPosition = characterButton.transform.localPosition;
                orderOrganization.SetDraggingBattingOrder(myBattingOrder);
                orderOrganization.SetDraggingType(OrderOrganization.DraggingType.Character);
                orderOrganization.SetPlusButtonsRaycast(false);
                characterIsDrag = true;
            });

            characterButton.OnDragAsObservable().Subscribe(a =>
            {
                Vector2 p = Vector2.zero;
                // Converts the screen pointer into parentRect's local space through the main
                // camera, so the button follows the finger within the list.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, a.position, Camera.main, out p);
                characterButtonRect.localPosition = p;
            });

            // Undoes everything begin drag changed, including the list-wide plus-button raycasts,
            // and returns the button to its start position.
            characterButton.OnEndDragAsObservable().Subscribe(_ =>
            {
                canvas.sortingOrder = defaultSortInt;
                canvasGroup.blocksRaycasts = true;
                characterButton.transform.localPosition = dragStartPosition;
                characterIsDrag = false;
                orderOrganization.SetPlusButtonsRaycast(true);
            });

            // Runs on the target row. The target passes its own batting order, and the source was
            // recorded by OrderOrganization at begin drag.
            characterButton.OnDropAsObservable().Subscribe(_ =>
            {
                orderOrganization.SwapCharacter(myBattingOrder);
            });

            // Same steps as the character drag but typed as Position. Plus-button raycasts are
            // left untouched, and the end handler does not restore them either.
            positionButton.OnBeginDragAsObservable().Subscribe(_ =>
            {
                canvas.sortingOrder = draggingSortingInt;
                canvasGroup.blocksRaycasts = false;
                positionButton.transform.SetAsLastSibling();
                plusButton.transform.SetAsLastSibling();
                dragStartPosition = positionButton.transform.localPosition;
                orderOrganization.SetDraggingBattingOrder(myBattingOrder);
                orderOrganization.SetDraggingType(OrderOrganization.DraggingType.Position);
                positionIsDrag = true;
            });

            positionButton.OnDragAsObservable().Subscribe(pointerEventData =>
            {
                Vector2 p = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, pointerEventData.position, Camera.main, out p);
                positionButtonRect.localPosition = p;
            });

            positionButton.OnEndDragAsObservable().Subscribe(_ =>
            {
                canvas.sortingOrder = defaultSortInt;
                canvasGroup.blocksRaycasts = true;
                positionButton.transform.localPosition = dragStartPosition;
                positionIsDrag = false;
            });

            positionButton.OnDropAsObservable().Subscribe(_ =>
            {
                orderOrganization.SwapPosition(myBattingOrder);
            });

            plusButton.OnOneClick(() =>
            {
                orderOrganization.SetDraggingBattingOrder(myBattingOrder);
                orderOrganization.ChangeReplaceScene();
            });
        }

        /// <summary>
        /// If the app pauses mid-drag, no end-drag event arrives to reset the row, so this does it
        /// here: sorting order, raycast blocking, the dragged button's position and its flag.
        /// </summary>
        void OnApplicationPause()
        {
            //ドラッグ中か
            if (characterIsDrag || positionIsDrag)
            {
                canvas.sortingOrder = defaultSortInt;
                canvasGroup.blocksRaycasts = true;

                // A character drag is checked first. Only the button whose flag is set is moved
                // back to dragStartPosition.
                if (characterIsDrag)
                {
                    characterButton.transform.localPosition = dragStartPosition;
                    characterIsDrag = false;
                }
                else if (positionIsDrag)
                {
                    positionButton.transform.localPosition = dragStartPosition;
                    positionIsDrag = false;
                }

                orderOrganization.SetPlusButtonsRaycast(true);
            }
        }
    }
}
