/*
 * Back button that runs OverrideBackButtonEvent when set, otherwise the global back action, and
 * plays sound effect 4 in both cases.
 */
using System;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class CommonBackButton : MonoBehaviour
	{
		[SerializeField]
		private Button button;

		[SerializeField]
		private LocalizeText title;

		/// <summary>
		/// Assign to replace the default back behaviour. Setting it to null restores the default.
		/// </summary>
		public Action OverrideBackButtonEvent;

		public void Awake()
		{
			button.OnOneClick(delegate
			{
				if (OverrideBackButtonEvent != null)
				{
					OverrideBackButtonEvent();
				}
				else
				{
					PersistentSingleton<BackActionManager>.I.BackAction();
				}
				PersistentSingleton<AudioManager>.I.PlaySe(4);
			});
		}

		public void PlayOnce()
		{
			AnimBase animBase = GetComponent<AnimBase>();
			if (animBase)
			{
				animBase.Play(false);
			}
		}

		public void SetTitle(string titleKey)
		{
			// A null key leaves the current title text unchanged.
			if (titleKey != null)
			{
				title.key = titleKey;
				title.Apply();
			}
		}
	}
}
