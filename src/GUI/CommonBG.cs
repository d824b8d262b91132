/*
 * Supplies the common background prefab to RuntimePresenter. It loads the prefab on first use and
 * drops the reference on destroy.
 */
using Minerel.Manager;
using UnityEngine;

namespace Minerel.GUI
{
	public class CommonBG : RuntimePresenter
	{
		private const string PrefabPath = "Background/CommonBG/CommonBG";

		private GameObject prefab;

		protected override GameObject Prefab
		{
			get
			{
				if (!prefab)
				{
					prefab = ResourceManager.I.LoadObject<GameObject>("Background/CommonBG/CommonBG");
				}
				return prefab;
			}
		}

		/// <summary>
		/// Hides the base method with new, so it calls base.OnDestroy first to keep its cleanup.
		/// </summary>
		protected new void OnDestroy()
		{
			base.OnDestroy();
			prefab = null;
		}
	}
}
