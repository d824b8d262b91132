/*
 * Drives a large character cut-in. SetCutinMemberData stores the turn flag, picks the batting or
 * pitching line and applies the character's sprite, material and sound id. SetGameSituation fills
 * the inning, runner and out-count labels, and SetCamera binds the canvas to the cut-in camera.
 * StartAnimation stores a finish callback and shows the panel; FinishEventTriggered runs it, hides
 * the panel, destroys the stored material and clears both images, so the character image must be
 * set again before the next showing. PlayCutinVoice uses the turn flag and sound id left by
 * SetCutinMemberData.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;
using Minerel.Match.Data;

namespace Minerel.Match.UI
{
	public class CutinLarge : MonoBehaviour
	{
		/// <summary>
		/// Serializable so its labels are assigned in the inspector; any label may be left
		/// unassigned, and Set skips every null one.
		/// </summary>
		[System.Serializable]
		public class Situation
		{
			[SerializeField]
			private Text inningTop;
			[SerializeField]
			private Text inningTopBattingAndFielding;
			[SerializeField]
			private Text inningBot;
			[SerializeField]
			private Text inningBotBattingAndFielding;
			[SerializeField]
			private Text outCount;
			[SerializeField]
			private Text runner;
			[SerializeField]
			private Text noRunner;

			public void Set(AtBat atBat)
			{
				// The top flag decides which half-inning label gets the inning text, and the other
				// half's label is hidden, so at most one of them is visible.
				if(atBat.topFlag)
				{
					if(inningTop != null)
					{
						inningTop.text = Localize.I.Format("MatchAnimationInningNumTopOf", atBat.inningNumber);
						inningTop.gameObject.SetActive(true);
					}

					if(inningBot != null)
					{
						inningBot.gameObject.SetActive(false);
					}

					if (inningTopBattingAndFielding != null)
					{
						// Only the visible half's side label is written; it reads batting on the
						// player's turn and fielding otherwise.
						if (atBat.isPlayerTurn)
						{
							inningTopBattingAndFielding.text = Localize.I.Get("MatchAnimationInningNumBatting");
						}
						else
						{
							inningTopBattingAndFielding.text = Localize.I.Get("MatchAnimationInningNumFielding");
						}
					}
				}
				else
				{
					if(inningBot != null)
					{
						inningBot.text = Localize.I.Format("MatchAnimationInningNumBottomOf", atBat.inningNumber);
						inningBot.gameObject.SetActive(true);
					}

					if(inningTop != null)
					{
						inningTop.gameObject.SetActive(false);
					}

					if (inningBotBattingAndFielding != null)
					{
						if (atBat.isPlayerTurn)
						{
							inningBotBattingAndFielding.text = Localize.I.Get("MatchAnimationInningNumBatting");
						}
						else
						{
							inningBotBattingAndFielding.text = Localize.I.Get("MatchAnimationInningNumFielding");
						}
					}
				}

				// The situation before the at-bat decides the runner display: the no-runner label
				// or the runner string is shown, never both.
				if(atBat.beforeGameSituation.baseSituation.IsNoPerson)
				{
					if(noRunner != null)
					{
						noRunner.gameObject.SetActive(true);
					}

					if(runner != null)
					{
						runner.gameObject.SetActive(false);
					}
				}
				else
				{
					if(noRunner != null)
					{
						noRunner.gameObject.SetActive(false);
					}

					if(runner != null)
					{
						runner.text = atBat.beforeGameSituation.baseSituation.GetRunnerString();
						runner.gameObject.SetActive(true);
					}
				}

				// The out count is written in every case, whatever the runners.
				if(outCount != null)
				{
					outCount.text = atBat.beforeGameSituation.GetOutCountString();
				}
			}
		}

		[SerializeField]
		private Image charaImage;
		[SerializeField]
		private Image charaShadow;

		/// <summary>
		/// Holds the material applied in SetCharaImage so SetNull can destroy it later; it is not
		/// serialized.
		/// </summary>
		private Material charaMaterial;
		[SerializeField]
		private Text text;
		[SerializeField]
		private Canvas charaCanvas;
		[SerializeField]
		private Situation situation;

		/// <summary>
		/// Set by StartAnimation and invoked once per FinishEventTriggered.
		/// </summary>
		private System.Action finishCallback;

		/// <summary>
		/// Set by SetCutinMemberData and read by PlayCutinVoice to choose the voice clip.
		/// </summary>
		private bool isPlayerTurn;

		/// <summary>
		/// Only updated when the member has a character; otherwise the previous cut-in's value
		/// stays.
		/// </summary>
		private int soundId;

		public void SetActive(bool val)
		{
			gameObject.SetActive(val);
		}

		public void SetCamera()
		{
			if(charaCanvas != null)
			{
				charaCanvas.worldCamera = Context.Cameras.CutinCamera;
			}
			else
			{
				Debug.LogError("charaCanvas is null.");
			}
		}

		private void SetCharaImage(Character character)
		{
			Sprite sprite = character.GetCharacterSprite();
			Material material = character.GetCharacterMaterialInstance();
			// When either the sprite or the material is null nothing is changed, so the previous
			// image and charaMaterial are kept.
			if(sprite != null && material != null)
			{
				charaMaterial = material;
				if (charaImage != null)
				{
					charaImage.sprite = sprite;
					charaImage.material = material;
				}
				else
				{
					Debug.LogError("charaImage is null.");
				}

				if (charaShadow != null)
				{
					charaShadow.sprite = sprite;
					charaShadow.material = material;
				}
				else
				{
					Debug.LogError("charaShadow is null.");
				}
			}
		}

		public void SetGameSituation(AtBat atBat)
		{
			if(situation != null)
			{
				situation.Set(atBat);
			}
			else
			{
				Debug.LogError("situation is null.");
			}
		}

		/// <summary>
		/// カットインのセリフと、キャラ画像をセットするメソッド
		/// </summary>
		/// <param name="member">Member.</param>
		public void SetCutinMemberData(Member member, bool isPlayerTurn_)
		{
			// A null member returns before anything is stored, leaving the previous turn flag,
			// line, sound id and image in place.
			if(member == null)
			{
				return ;
			}

			isPlayerTurn = isPlayerTurn_;
			if(isPlayerTurn)
			{
				SetText(member.voiceBattingSerif);
			}
			else
			{
				SetText(member.voicePitchingSerif);
			}

			if (member.character != null)
			{
				soundId = member.character.soundId;
				SetCharaImage(member.character);
			}
		}

		/// <summary>
		/// カットインのセリフを設定するメソッド
		/// </summary>
		/// <param name="str">String.</param>
		private void SetText(string str)
		{
			if(text != null)
			{
				text.text = str;
			}
			else
			{
				Debug.LogError("text is null.");
			}
		}

		/// <summary>
		/// カットインボイスを再生するメソッド
		/// </summary>
		public void PlayCutinVoice()
		{
			if(isPlayerTurn)
			{
				// The clip name is zero-padded to three digits: 19 gives "voice_019" on the
				// player's turn, and 20 gives "voice_020" otherwise.
				PersistentSingleton<AudioManager>.I.PlayVoiceCard(soundId, string.Format("voice_{0:D3}", 19), false);
			}
			else
			{
				PersistentSingleton<AudioManager>.I.PlayVoiceCard(soundId, string.Format("voice_{0:D3}", 20), false);
			}
		}

		public void StartAnimation(System.Action callback = null)
		{
			// Replaces any earlier callback; null is allowed and simply nothing is invoked at
			// finish.
			finishCallback = callback;
			gameObject.SetActive(true);
		}

		public void FinishEventTriggered()
		{
			// The callback runs before the panel is hidden and the image is cleared.
			if(finishCallback != null)
			{
				finishCallback();
			}
			gameObject.SetActive(false);

			SetNull();
		}

		private void SetNull()
		{
			// Destroys the material stored by SetCharaImage, then clears both images so neither
			// keeps a reference to it.
			if(charaMaterial != null)
			{
				Destroy(charaMaterial);
				charaMaterial = null;
			}
			if(charaImage != null)
			{
				charaImage.material = null;
				charaImage.sprite = null;
			}

			if(charaShadow != null)
			{
				charaShadow.material = null;
				charaShadow.sprite = null;
			}
		}
	}
}
