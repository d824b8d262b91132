/*
 * Header that shows or hides a fixed set of gadgets according to serialized flags and passes a
 * title key to the back button and title label. OnValidate applies the flags when the inspector
 * changes in the editor, and Start runs it again at runtime so the live state matches.
 */
using System;
using Minerel.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class CommonHeader : MonoBehaviour
	{
		/// <summary>
		/// Every reference here must be assigned, because OnValidate dereferences each one without
		/// a null check.
		/// </summary>
		[Serializable]
		private class HeaderGadgetList
		{
			[SerializeField]
			public GlobalMenuButton GlobalMenuButton;

			[SerializeField]
			public CommonBackButton CommonBackButton;

			[SerializeField]
			public SceneTitle TitleOnly;

			[SerializeField]
			public ActHeader RankActLeft;

			[SerializeField]
			public ActHeader RankActRight;

			[SerializeField]
			public StarCoinHeader StarCoin;

			[SerializeField]
			public ShopHeader StarCoinWithChacterCapacity;

			[SerializeField]
			public ActInformation ActInfo;

			[SerializeField]
			public FilteringButton FilteringButton;

			[SerializeField]
			public Button SortButton;

			[SerializeField]
			public Button TeamEffectButton;

			[SerializeField]
			public Button SwitchButton;

			[SerializeField]
			public Button CaptainChangebutton;
		}

		/// <summary>
		/// Each flag sets the active state of the gadget with the matching name.
		/// </summary>
		[SerializeField]
		private bool _commonBackButton;

		[SerializeField]
		private bool _titleOnly;

		[SerializeField]
		private bool _rankActLeft;

		[SerializeField]
		private bool _rankActRight;

		[SerializeField]
		private bool _starCoin;

		[SerializeField]
		private bool _starCoinWithChacterCapacity;

		[SerializeField]
		private bool _actInfo;

		[SerializeField]
		private bool _globalMenuButton;

		[SerializeField]
		private bool _filteringButton;

		[SerializeField]
		private bool _sortButton;

		[SerializeField]
		private bool _teamEffectButton;

		[SerializeField]
		private bool _switchButton;

		[SerializeField]
		private bool _captainChangebutton;

		[SerializeField]
		private HeaderGadgetList _gadgetList;

		[SerializeField]
		private string _titleKey;

		/// <summary>
		/// The properties return gadgets even while they are inactive.
		/// </summary>
		public GlobalMenuButton GlobalMenuButton
		{
			get
			{
				return _gadgetList.GlobalMenuButton;
			}
		}

		public CommonBackButton CommonBackButton
		{
			get
			{
				return _gadgetList.CommonBackButton;
			}
		}

		public SceneTitle TitleOnly
		{
			get
			{
				return _gadgetList.TitleOnly;
			}
		}

		public ActHeader RankActLeft
		{
			get
			{
				return _gadgetList.RankActLeft;
			}
		}

		public ActHeader RankActRight
		{
			get
			{
				return _gadgetList.RankActRight;
			}
		}

		public StarCoinHeader StarCoin
		{
			get
			{
				return _gadgetList.StarCoin;
			}
		}

		public ShopHeader StarCoinWithChacterCapacity
		{
			get
			{
				return _gadgetList.StarCoinWithChacterCapacity;
			}
		}

		public ActInformation ActInfo
		{
			get
			{
				return _gadgetList.ActInfo;
			}
		}

		public FilteringButton FilteringButton
		{
			get
			{
				return _gadgetList.FilteringButton;
			}
		}

		public Button SortButton
		{
			get
			{
				return _gadgetList.SortButton;
			}
		}

		public Button TeamEffectButton
		{
			get
			{
				return _gadgetList.TeamEffectButton;
			}
		}

		public Button SwitchButton
		{
			get
			{
				return _gadgetList.SwitchButton;
			}
		}

		public Button CaptainChangebutton
		{
			get
			{
				return _gadgetList.CaptainChangebutton;
			}
		}

		/// <summary>
		/// OnValidate is an editor callback, so Start calls it to apply the flags in a running
		/// game.
		/// </summary>
		private void Start()
		{
			OnValidate();
		}

		private void OnValidate()
		{
			// Objects not in a valid scene, such as prefab assets, are left untouched.
			if (!base.gameObject.scene.IsValid())
			{
				return;
			}
			_gadgetList.GlobalMenuButton.gameObject.SetActive(_globalMenuButton);
			_gadgetList.CommonBackButton.gameObject.SetActive(_commonBackButton);
			_gadgetList.TitleOnly.gameObject.SetActive(_titleOnly);
			_gadgetList.RankActLeft.gameObject.SetActive(_rankActLeft);
			_gadgetList.RankActRight.gameObject.SetActive(_rankActRight);
			_gadgetList.StarCoin.gameObject.SetActive(_starCoin);
			_gadgetList.StarCoinWithChacterCapacity.gameObject.SetActive(_starCoinWithChacterCapacity);
			_gadgetList.ActInfo.gameObject.SetActive(_actInfo);
			_gadgetList.FilteringButton.gameObject.SetActive(_filteringButton);
			_gadgetList.SortButton.gameObject.SetActive(_sortButton);
			_gadgetList.TeamEffectButton.gameObject.SetActive(_teamEffectButton);
			_gadgetList.SwitchButton.gameObject.SetActive(_switchButton);
			_gadgetList.CaptainChangebutton.gameObject.SetActive(_captainChangebutton);
			// A null key leaves the prefab's title texts as they are. An empty string is still
			// applied.
			if (_titleKey != null)
			{
				SetTitle(_titleKey);
			}
		}

		/// <summary>
		/// Stores the key so a later OnValidate reapplies it. The key is sent to both the back
		/// button and the title label, whichever of them is visible.
		/// </summary>
		public void SetTitle(string titleKey)
		{
			_titleKey = titleKey;
			_gadgetList.CommonBackButton.SetTitle(titleKey);
			_gadgetList.TitleOnly.SetTitle(titleKey);
		}
	}
}
