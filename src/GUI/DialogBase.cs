/*
 * Base for dialogs. Init sets the layer, canvas mode, stacking order and scaling, and adds an
 * animator when animation is enabled. Back routes the back key to OnBackEvent, which closes the
 * dialog unless overridden. Show, Hide, Load and Unload are empty hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;

namespace Minerel.GUI
{
	[RequireComponent(typeof(Canvas))]
	[RequireComponent(typeof(GraphicRaycaster))]
	[RequireComponent(typeof(CanvasScaler))]
	[RequireComponent(typeof(CanvasGroup))]
	public abstract class DialogBase : MonoBehaviour
	{
		private const string DialogAnimatiorPath = "UI/DialogAnimation/Con_dialog";

		/// <summary>
		/// Animator bool parameter that NowAnimating reads.
		/// </summary>
		private const string animeKey = "animating";

		private Canvas canvas;

		private Animator animator;

		[SerializeField]
		private bool animationEnable = true;

		[SerializeField]
		private bool cacheAllow = true;

		[SerializeField]
		private bool backKeyEnable = true;

		public bool NowAnimating
		{
			get
			{
				if (animator == null)
				{
					return false;
				}
				return animator.GetBool("animating");
			}
		}

		public bool AnimationEnable
		{
			get
			{
				return animationEnable;
			}
			protected set
			{
				animationEnable = value;
			}
		}

		public bool BackKeyEnable
		{
			get
			{
				return backKeyEnable;
			}
			protected set
			{
				backKeyEnable = value;
			}
		}

		public bool CacheAllow
		{
			get
			{
				return cacheAllow;
			}
		}

		public Canvas Canvas
		{
			get
			{
				if (canvas == null)
				{
					canvas = GetComponent<Canvas>();
				}
				return canvas;
			}
		}

		public bool SystemDialog { get; private set; }

		/// <summary>
		/// System dialogs draw as a screen overlay. Others render through the current scene's main
		/// camera in the Dialog sorting layer.
		/// </summary>
		public void Init(bool isSystemDialog)
		{
			SystemDialog = isSystemDialog;
			base.gameObject.SetActive(true);
			base.gameObject.layer = LayerMask.NameToLayer("UI");
			Canvas canvas = Canvas;
			if (isSystemDialog)
			{
				canvas.renderMode = UnityEngine.RenderMode.ScreenSpaceOverlay;
			}
			else
			{
				canvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;
				canvas.worldCamera = PersistentSingleton<SceneManager>.I.CurrentScene.MainCamera;
				canvas.sortingLayerName = "Dialog";
				canvas.planeDistance = 0f;
			}
			// Stacks 100 above the front dialog. For example, a front dialog at 100 gives 200, and
			// with no front dialog the order is 0.
			canvas.sortingOrder = ((!(DialogManager.FrontDialog == null)) ? (DialogManager.FrontDialog.Canvas.sortingOrder + 100) : 0);
			CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
			canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			// A value of 1 scales the UI by screen height only.
			canvasScaler.matchWidthOrHeight = 1f;
			canvasScaler.referenceResolution = new Vector2(GUIDefine.ReferenceWidth, GUIDefine.ReferenceHeight);
			// With animation disabled, animator stays null, so NowAnimating is always false.
			if (!AnimationEnable)
			{
				return;
			}
			animator = GetComponent<Animator>();
			if (animator == null)
			{
				animator = base.gameObject.AddComponent<Animator>();
			}
			// Each dialog gets its own copy of the shared controller.
			if (animator.runtimeAnimatorController == null)
			{
				RuntimeAnimatorController original = ResourceManager.I.LoadObject<RuntimeAnimatorController>("UI/DialogAnimation/Con_dialog");
				animator.runtimeAnimatorController = UnityEngine.Object.Instantiate(original);
			}
		}

		/// <summary>
		/// The back key is ignored while disabled or while the animating flag is set.
		/// </summary>
		public void Back()
		{
			if (BackKeyEnable && !NowAnimating)
			{
				OnBackEvent();
			}
		}

		/// <summary>
		/// Closes the dialog by default. Override to handle back differently.
		/// </summary>
		public virtual void OnBackEvent()
		{
			DialogManager.CloseDialog(this);
		}

		public virtual void Show()
		{
		}

		public virtual void Hide()
		{
		}

		public virtual void Load()
		{
		}

		public virtual void Unload()
		{
		}
	}
}
