/*
 * Keeps a single selection among the skill check items under characterList. It numbers the items
 * from 1 and turns item clicks into SetSelection calls that raise OnSelected.
 */
namespace Minerel.Scene.SuccessPreparation
{
	using System;
	using UnityEngine;
	using Minerel.Model;

	public class SkillCheckCharacterList : MonoBehaviour
	{
		[SerializeField]
		private Transform characterList;

		private SkillCheckCharacterItem[] items;

		public int Selection { get; private set; }

		private SkillCheckCharacterItem[] Items
		{
			get
			{
				// Items are fetched once and cached; GetComponentsInChildren without arguments
				// skips children that are inactive at that moment.
				if (items == null)
				{
					items = characterList.GetComponentsInChildren<SkillCheckCharacterItem>();
				}
				return items;
			}
		}

		public event Action<int> OnSelected;

		protected SkillCheckCharacterList()
		{
			this.Selection = -1;
		}

		private void Awake()
		{
			for (int i = 0; i < Items.Length; ++i)
			{
				var item = Items[i];
				item.Init(i + 1);
				var index = i;
				item.OnClicked += () =>
				{
					SetSelection(index);
				};
			}
		}

		public void SetCharacters(Character[] characters)
		{
			for (int i = 0; i < Items.Length; ++i)
			{
				if (i < characters.Length)
				{
					Items[i].SetCharacter(characters[i]);
				}
			}

			// Selection starts at -1, so the first call clamps it to 0, selects the first item and
			// raises OnSelected; later calls with an unchanged selection do nothing.
			SetSelection(this.Selection);
		}

		public void SetSelection(int index)
		{
			index = Mathf.Clamp(index, 0, Items.Length - 1);

			if (this.Selection == index)
				return;

			this.Selection = index;

			for (int i = 0; i < Items.Length; ++i)
			{
				Items[i].SetSelection(i == index);
			}

			if (OnSelected != null)
			{
				OnSelected(index);
			}
		}
	}
}
