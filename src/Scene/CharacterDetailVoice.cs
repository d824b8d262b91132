/*
 * Plays one card voice per call, taking entries in descending priority from a MyPageVoice playlist
 * cached for the current character. Any playing voice is stopped when this component is disabled.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model.Master;
using UnityEngine;

namespace Minerel.Scene
{
	public class CharacterDetailVoice : MonoBehaviour
	{
		private MyPageVoice instance;

		public void PlayVoice(Character character)
		{
			if (character == null) return;
			PlayNextVoice(character);
		}

		private void PlayNextVoice(Character character)
		{
			var voice = GetMyPageVoice(character);
			var data = voice.Next();
			// When Next returns null the playlist is rebuilt from the master and read once more;
			// if it is still null, nothing plays.
			if (data == null)
			{
				instance = null;
				voice = GetMyPageVoice(character);
				data = voice.Next();
			}
			if (data == null) return;
			AudioManager.I.StopVoice();
			data.Play();
		}

		private MyPageVoice GetMyPageVoice(Character character)
		{
			// The cached playlist is replaced when none exists or when it belongs to a different
			// character.
			if (instance == null || !instance.Same(character))
			{
				var voices = GetVoices(character).ToList();

				instance = new MyPageVoice(new MyPageVoice.Voices(character, new LinkedList<MyPageVoice.Voice>(voices)));
			}
			return instance;
		}

		private static IEnumerable<MyPageVoice.Voice> GetVoices(Character character)
		{
			return Master.CharacterCardVoice
				.Where(a => a.soundId == character.soundId)
				.FilterByRarity(character.Rarity)
				.ToVoice()
				.OrderByDescending(a => a.priority);
		}

		private void OnDisable()
		{
			AudioManager.I.StopVoice();
		}
	}
}
