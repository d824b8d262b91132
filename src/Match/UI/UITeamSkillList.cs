/*
 * Presents team skills in pages through an Animator. SetSkills queues the entries and
 * PlayAnimation stores the finish callback and shows the object. SetNextState then fills the rows
 * page by page and fires the animator's "ready" trigger. SetSkills must run before SetNextState,
 * because the queue is created only there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameData = Minerel.Match.Data.Game;
using static Minerel.PersistentSingleton<Minerel.Manager.AudioManager>;
using ResourceManager = Minerel.Manager.ResourceManager;
using AudioManager = Minerel.Manager.AudioManager;

namespace Minerel.Match.UI
{
	public class UITeamSkillList : MonoBehaviour
	{
		[SerializeField]
		private UITeamSkill[] skills = new UITeamSkill[6];
		[SerializeField]
		private Animator 	animator;

		private Action 	finishCallback;

		private Queue<Data.TeamSkill>		skillQueue;

		public void SetActive(bool val) {
			gameObject.SetActive(val);

			if (animator != null) {
				animator.Stop();
			} else {
				Debug.LogError("animator is null.");
			}
		}

		public void SetSkills(List<Data.TeamSkill> skillList) {
			skillQueue = new Queue<Data.TeamSkill>(skillList);
		}

		public void PlayAnimation(Action callback = null) {
			finishCallback = callback;

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Example with 8 skills and 6 rows: the first call shows 6; the second sets haveAnySkills
		/// true, shows 2 and hides 4; the third sets it false and hides all rows.
		/// </summary>
		public void SetNextState() {
			if (animator == null) {
				Debug.LogError("animator is null.");

				// Without an animator the callback runs at once, so whoever waits on the sequence
				// is not left hanging.
				if (finishCallback != null) {
					finishCallback();
				}
				return;
			}

			if (skillQueue.Count > 0) {
				animator.SetBool("haveAnySkills", true);
			} else {
				animator.SetBool("haveAnySkills", false);
			}

			for (int i = 0; i < skills.Length; i++) {
				if (skillQueue.Count > 0) {
					var data = skillQueue.Dequeue();
					skills[i].SetActive(true);
					skills[i].SetSkill(data);
				} else {
					skills[i].SetActive(false);
				}
			}

			animator.SetTrigger("ready");
		}

		public void FinishEventTriggered() {
			if (finishCallback != null) {
				finishCallback();
			}
		}

		public void OnSeEventTriggered(string name) {
			I.PlaySe(name);
		}

		public void PlayStartSkillSe(int skillObjNum) {
			// This guards only against an empty array; skillObjNum must still be a valid row
			// index.
			if (skills.Length <= 0) {
				return;
			}

			// Cue 10 resolves to "se_010" in UITeamSkill.
			skills[skillObjNum].PlaySkillSe(10);
		}

		public void PlayEndSkillSe() {
			I.PlaySe("se_032");
		}

	}
}
