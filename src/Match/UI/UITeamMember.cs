/*
 * Shows the player team's member icons, moves a highlight effect onto one icon, and pops speech
 * balloons above icons. Balloons are created lazily, one per icon index and style, and kept in two
 * dictionaries (normal and spike) so later calls reuse them. HideAllBalloons deactivates every
 * balloon created so far. SetCharaImage reads the team from the match context and resolves each
 * member through the player's character data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameData = Minerel.Match.Data.Game;
using static Minerel.PersistentSingleton<Minerel.Manager.ResourceManager>;
using ResourceManager = Minerel.Manager.ResourceManager;
using Player = Minerel.Manager.Player;
using Minerel.GUI;

namespace Minerel.Match.UI
{
	public class UITeamMember : MonoBehaviour
	{
		[SerializeField] private Canvas			 canvas;
		[SerializeField] private CharacterListItem[] icons;
		[SerializeField] private GameObject		 activeEffectObj;
		private Dictionary<int, GameObject>			balloonDictNormal = new Dictionary<int, GameObject>();
		private Dictionary<int, GameObject>			balloonDictSpike = new Dictionary<int, GameObject>();
		/// <summary>
		/// Balloons sit 75 units above the icon's local position.
		/// </summary>
		private Vector3 balloonOffset = new Vector3(0, 75, 0);

		private void Awake()
		{
			// The highlight stays hidden until Activate places it on an icon.
			if (activeEffectObj)
			{
				activeEffectObj.SetActive(false);
			}
		}

		private void Start()
		{
		}

		public void SetActive(bool val)
		{
			gameObject.SetActive(val);
		}

		public void Activate(int idx)
		{
			if (idx < icons.Length)
			{
				if (activeEffectObj != null)
				{
					activeEffectObj.transform.localPosition = icons[idx].gameObject.transform.localPosition;
					activeEffectObj.SetActive(true);
				}
				else
				{
					Debug.LogError("activeEffectObj is null.");
				}
			}
		}

		public void SetComment(int idx, string cmnt)
		{
			if (idx >= icons.Length)
			{
				return;
			}

			// The int overload of Random.Range excludes its maximum, so rand is 0 or 1. That picks
			// the normal or the spike balloon style with equal odds.
			int rand = UnityEngine.Random.Range(0, 2);

			GameObject normalBalloon = null;
			// If either style's balloon for this icon is still showing, the call returns without
			// showing anything. This keeps one icon from showing two balloons at once.
			if (balloonDictNormal.ContainsKey(idx))
			{
				UIBalloon uIBalloon = balloonDictNormal[idx].GetComponent<UIBalloon>();
				if (!uIBalloon.IsActive)
				{
					normalBalloon = balloonDictNormal[idx];
				}
				else
				{
					return;
				}
			}

			GameObject spikeBalloon = null;
			if (balloonDictSpike.ContainsKey(idx))
			{
				UIBalloon uIBalloon = balloonDictSpike[idx].GetComponent<UIBalloon>();
				if (!uIBalloon.IsActive)
				{
					spikeBalloon = balloonDictSpike[idx];
				}
				else
				{
					return;
				}
			}

			Dictionary<int, GameObject> dict = (rand == 0) ? balloonDictNormal : balloonDictSpike;
			GameObject go = (rand == 0) ? normalBalloon : spikeBalloon;

			// 吹き出しがなければ生成
			if (go == null && !dict.ContainsKey(idx))
			{
				GameObject prefab;
				if (rand == 0)
				{
					prefab = I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchCharaGayaBalloon1");
				}
				else
				{
					prefab = I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchCharaGayaBalloon2");
				}
				go = GameObjectUtil.Instantiate(prefab, transform);
				if (go == null)
				{
					return;
				}
				// The balloon is registered only after it was created, so a failed instantiation
				// leaves no dictionary entry and is retried on a later call.
				dict.Add(idx, go);
			}

			if (go == null)
			{
				return;
			}

			go.transform.localPosition = icons[idx].gameObject.transform.localPosition + balloonOffset;
			// Moving it to the last sibling draws it above the icons and the other balloons.
			go.transform.SetAsLastSibling();
			go.GetComponent<UIBalloon>().SetText(cmnt);
		}

		public void HideAllBalloons()
		{
			foreach (GameObject go in balloonDictNormal.Values)
			{
				go.SetActive(false);
			}

			foreach (GameObject go in balloonDictSpike.Values)
			{
				go.SetActive(false);
			}
		}

		public void SetCharaImage()
		{
			Data.Team		  team = Context.GameData.playerTeam;

			if (Player.Character.IsNull())
			{
				return;
			}

			for (int i = 0 ; i < icons.Length ; i++)
			{
				// Icons past the team size keep their previous content. A member missing from
				// character data is logged and its icon is left unchanged.
				if (i < team.members.Length)
				{
					ulong id = team.members[i].id;
					var character = Player.Character.GetCharacterById(id);
					if (character == null)
                    {
						Debug.LogError("character is null. charaId : " + id);
						continue;
                    }

					icons[i].SetCharacter(character);
					icons[i].SetConditionIconForce(team.members[i].condition);
				}
			}
		}

	}
}
