/*
 * Keeps the Canvas and CanvasScaler on this object in a fixed screen-space-camera setup that is
 * driven by this component's own fields. Reset copies the canvas's current camera, sorting and
 * match values into those fields. Awake caches both components and locks them against inspector
 * editing. OnValidate then writes the fields back, and Start calls it once so the setup also
 * applies at run time. OnDestroy clears the lock again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Canvas), typeof(CanvasScaler))]
	[ExecuteInEditMode]
	public class CanvasController : MonoBehaviour
	{
		[SerializeField]
		Camera worldCamera;

		[SerializeField]
		int sortingLayerId;

		[SerializeField]
		int sortingOrder;

        /// <summary>
        /// OnValidate can run before Awake, for example when the inspector loads or edits values.
        /// This flag makes it return while canvas and canvasScaler are still unset.
        /// </summary>
        bool isAwaken = false;

        Canvas canvas;
        CanvasScaler canvasScaler;

        /// <summary>
        /// 0 matches the reference by width and 1 by height, so the default of 1 scales with screen
        /// height.
        /// </summary>
        [SerializeField, Range(0, 1)]
        float matchWidthOrHeight = 1;

		void Reset()
		{
			var canvas = GetComponent<Canvas>();
			worldCamera = canvas.worldCamera;
			sortingLayerId = canvas.sortingLayerID;
			sortingOrder = canvas.sortingOrder;

            var canvasScaler = GetComponent<CanvasScaler>();
            matchWidthOrHeight = canvasScaler.matchWidthOrHeight;

            // UIレイヤー
            if ( sortingLayerId == 0 )
            {
                // Sorting layer id 0 is the default layer, so a canvas still on it is moved to the
                // layer named UI.
                sortingLayerId = SortingLayer.NameToID("UI");
            }
		}

        void Awake()
        {
            isAwaken = true;

            this.canvas = GetComponent<Canvas>();
            this.canvasScaler = GetComponent<CanvasScaler>();

            // インスペクタ非表示
            this.canvas.hideFlags |= HideFlags.NotEditable;
            this.canvasScaler.hideFlags |= HideFlags.NotEditable;
        }

	    void Start() 
        {
            OnValidate();
	    }
		
		void OnValidate()
		{
            if(isAwaken == false)
            {
                return;
            }

            // Canvasに反映
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.pixelPerfect = false;
			canvas.worldCamera = worldCamera;
			canvas.planeDistance = 0;
			canvas.sortingLayerID = sortingLayerId;
			canvas.sortingOrder = sortingOrder;

            // UIのスケール
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScaler.referenceResolution = new Vector2(GUIDefine.ReferenceWidth, GUIDefine.ReferenceHeight);
            canvasScaler.matchWidthOrHeight = matchWidthOrHeight;
            canvasScaler.dynamicPixelsPerUnit = 100;
		}

        void OnDestroy()
        {
            // インスペクタ非表示設定を戻す
            if (canvas != null)
            {
                canvas.hideFlags &= ~HideFlags.NotEditable;
            }
            if (canvasScaler != null)
            {
                canvasScaler.hideFlags &= ~HideFlags.NotEditable;
            }
        }
	}
}
