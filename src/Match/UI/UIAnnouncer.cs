/*
 * Shows announcer commentary in a Text. Each Say method turns match state into a condition id
 * through a master condition table. It then picks a random comment for that id in a category
 * string ("1" start, "2" end, "3" at-bat, "4" at-bat result) and replaces the @ keys with school
 * names and batter or pitcher last names. The result is shown and the view activated. SetText
 * falls back to the localized default comment when a comment is null or empty. The replacement
 * table is rebuilt from Context.GameData for each comment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model.Master;

namespace Minerel.Match.UI
{
	public class UIAnnouncer : MonoBehaviour
	{
		/// <summary>
		/// May be unassigned; SetText then writes nothing, though the Say methods still activate
		/// the view.
		/// </summary>
		[SerializeField]
		private Text text;

		//--------- replace key ---------

		private static readonly string ReplaceKeyPlayerSchoolName = "@player_school_name";
		private static readonly string ReplaceKeyRivalSchoolName = "@rival_school_name";
		private static readonly string ReplaceKeyOffenseSchoolName = "@offense_school_name";
		private static readonly string ReplaceKeyDefenseSchoolName = "@defense_school_name";
		private static readonly string ReplaceKeyBatterLastName = "@batter_last_name";
		private static readonly string ReplaceKeyPitcherLastName = "@pitcher_last_name";

		/// <summary>
		/// Used by CheckWord to spot replacement keys inside inserted school names.
		/// </summary>
		private static readonly List<string> KeyList = new List<string> {
			ReplaceKeyPlayerSchoolName, ReplaceKeyRivalSchoolName,
			ReplaceKeyOffenseSchoolName, ReplaceKeyDefenseSchoolName,
			ReplaceKeyBatterLastName, ReplaceKeyPitcherLastName
		};

		//-------------------------------

		private void Start()
		{
			SetText(Localize.I.Format("MatchAnnouncerDefaultComment"));
		}

		/// <summary>
		/// アナウンサーのView切り替えを主にやるメソッド
		/// </summary>
		/// <param name="val">if set to <c>true</c> [val].</param>
		public void SetActive(bool val)
		{
			gameObject.SetActive(val);
		}

		/// <summary>
		/// アナウンサーのコメントを変更するメソッド
		/// </summary>
		/// <param name="str">String.</param>
		public void SetText(string str)
		{
			if(text != null)
			{
				// A null or empty lookup result still shows the default comment rather than a
				// blank line.
				if (string.IsNullOrEmpty(str))
				{
					 str = Localize.I.Format("MatchAnnouncerDefaultComment");
				}
				text.text = str;
			}
		}

		/// <summary>
		/// 試合が始められた時に、初期コメントを表示
		/// </summary>
		public void SayStartComment()
		{
			SetText(GetStartComment());
			SetActive(true);
		}

		/// <summary>
		/// 試合が終了したときに、終了コメントを表示
		/// </summary>
		public void SayEndComment()
		{
			SetText(GetEndComment());
			SetActive(true);
		}

		/// <summary>
		/// 打席開始時に、コメントを表示するメソッド
		/// </summary>
		public void SayAtBatComment(Data.AtBat atBat)
		{
			SetText(GetAtBatComment(atBat));
			SetActive(true);
		}

		public void SayAtBatResultComment(Data.AtBat atBat)
		{
			SetText(GetAtBatResultComment(atBat));
			SetActive(true);
		}

		/// <summary>
		/// キャラスキル発動時に、コメントを表示するメソッド
		/// </summary>
		public void SaySkillComment()
		{
			SetText(GetSkillComment());
			SetActive(true);
		}

		/// <summary>
		/// リセット時のコメントを付与するメソッド
		/// </summary>
		public void Reset()
		{
			SetText(Localize.I.Format("MatchAnnouncerDefaultComment"));
			SetActive(true);
		}

		/// <summary>
		/// アナウンサーのコメント文を土台となるDBから検索してコメントを取得するメソッド
		/// </summary>
		private string GetStartComment()
		{
			// The start comment uses the condition id looked up with 0, and no at-bat, so the four
			// at-bat keys become empty.
			int noMatchAnyCondition = MatchLiveConditionStart.SelectConditionId(0);
			string startComment = MatchLiveComment.SelectCommentRandom("1", noMatchAnyCondition);

			return ReplaceComment(startComment);
		}

		/// <summary>
		/// アナウンサーのコメント文を土台となるDBから検索してコメントを取得するメソッド
		/// </summary>
		private string GetEndComment()
		{
			//勝敗条件の処理
			int conditionHandler = 3;

			if (Context.GameData.IsWin)
			{
				conditionHandler = 1;
			}
			else if (Context.GameData.IsLose)
			{
				conditionHandler = 2;
			}

			// The difference is from the player's side: 5 to 3 gives 2, and 2 to 4 gives -2.
			int point = Context.GameData.playerScore - Context.GameData.rivalScore;

			int conditionIdEnd = MatchLiveConditionEnd.SelectConditionId(conditionHandler, point);
			string endComment = MatchLiveComment.SelectCommentRandom("2", conditionIdEnd);

			return ReplaceComment(endComment);
		}

		/// <summary>
		/// アナウンサーのコメント文を土台となるDBから検索してコメントを取得するメソッド
		/// </summary>
		private string GetAtBatComment(Data.AtBat atBat)
		{
			int inningNumber = atBat.inningNumber;
			int outCount = atBat.beforeGameSituation.outCount;
			int personCount = atBat.beforeGameSituation.baseSituation.NumOfPerson;
			// All four inputs come from the situation before the at-bat.
			int point = atBat.beforeGameSituation.PointDiff;

			int conditionIdAtbat = MatchLiveConditionAtbat.SelectConditionId(inningNumber, outCount, personCount, point);
			string atbatComment = MatchLiveComment.SelectCommentRandom("3", conditionIdAtbat);

			return ReplaceComment(atbatComment, atBat);
		}

		/// <summary>
		/// アナウンサーのコメント文を土台となるDBから検索してコメントを取得するメソッド
		/// </summary>
		private string GetAtBatResultComment(Data.AtBat atBat)
		{
			// Convert.ToInt32 maps true to 1 and false to 0, so the handler is 1 on the player's
			// turn.
			int handler = System.Convert.ToInt32(atBat.isPlayerTurn);
			int atBatResult = atBat.result;

			int conditionIdAtBatResult = MatchLiveConditionAtbatResult.SelectConditionId(handler, atBatResult);
			string comment = MatchLiveComment.SelectCommentRandom("4", conditionIdAtBatResult);

			return ReplaceComment(comment, atBat);
		}

		private string GetSkillComment()
		{
			// A fixed string that bypasses the comment tables and key replacement.
			return "スキル発動";
		}

		/// <summary>
		/// DBから取得したコメントが、プレイアブルキャラ、対戦キャラの名前を動的に変更するために存在する、@学校名などのキーワードを置き換えるためのメソッド
		/// </summary>
		private string ReplaceComment(string comment, Data.AtBat atBat = null)
		{
			// School names pass through CheckWord first, so a name containing a key cannot be
			// rewritten by another replacement.
			var replaceDic = GetReplaceWordDictionary(atBat);

			foreach(var pair in replaceDic)
			{
				string newWord = pair.Value;
				comment = ReplaceCommentInternal(comment, pair.Key, newWord);
			}

			return comment;
		}

		private string ReplaceCommentInternal(string comment, string oldWord, string newWord)
		{
			// string.Replace swaps every occurrence, matching case-sensitively.
			string text = comment.Replace(oldWord, newWord);
			return text;
		}

		/// <summary>
		/// plyアブルキャラと対戦キャラの名前を置き換える辞書
		/// </summary>
		private Dictionary<string,string> GetReplaceWordDictionary(Data.AtBat atBat = null)
		{
			// Both school names are always added, and each branch below adds the other four keys,
			// so all six keys are present and none is left in the comment.
			var replaceDic = new Dictionary<string,string>();

			replaceDic.Add(ReplaceKeyPlayerSchoolName, CheckWord(Context.GameData.playerTeam.SchoolName));
			replaceDic.Add(ReplaceKeyRivalSchoolName, CheckWord(Context.GameData.rivalTeam.SchoolName));

			if (atBat != null)
			{
				ulong batterMemberId = atBat.batter.memberId;
				ulong pitcherMemberId = atBat.pitcher.memberId;
				bool isPlayerTurn = atBat.isPlayerTurn;
				// On the player's turn the player's school is offense, the batter comes from the
				// player's team and the pitcher from the rival's; otherwise the sides swap.
				if (isPlayerTurn)
				{
					//攻守チームの処理
					replaceDic.Add(ReplaceKeyOffenseSchoolName, CheckWord(Context.GameData.playerTeam.SchoolName));
					replaceDic.Add(ReplaceKeyDefenseSchoolName, CheckWord(Context.GameData.rivalTeam.SchoolName));

					var batterMember = Context.GameData.playerTeam.GetMember(batterMemberId);
					// A member id not found in the team gives an empty last name.
					if (batterMember != null)
					{
						CharacterProfile chara = batterMember.character.GetCharacterProfile();
						replaceDic.Add(ReplaceKeyBatterLastName, chara.lastName);
					}
					else
					{
						replaceDic.Add(ReplaceKeyBatterLastName, string.Empty);
					}
					var pitcherMember = Context.GameData.rivalTeam.GetMember(pitcherMemberId);
					if (pitcherMember != null)
					{
						CharacterProfile chara = pitcherMember.character.GetCharacterProfile();
						replaceDic.Add(ReplaceKeyPitcherLastName, chara.lastName);
					}
					else
					{
						replaceDic.Add(ReplaceKeyPitcherLastName, string.Empty);
					}
				}
				else
				{
					//攻守チームの処理
					replaceDic.Add(ReplaceKeyOffenseSchoolName, CheckWord(Context.GameData.rivalTeam.SchoolName));
					replaceDic.Add(ReplaceKeyDefenseSchoolName, CheckWord(Context.GameData.playerTeam.SchoolName));

					var batterMember = Context.GameData.rivalTeam.GetMember(batterMemberId);
					if (batterMember != null)
					{
						CharacterProfile chara = batterMember.character.GetCharacterProfile();
						replaceDic.Add(ReplaceKeyBatterLastName, chara.lastName);
					}
					else
					{
						replaceDic.Add(ReplaceKeyBatterLastName, string.Empty);
					}
					var pitcherMember = Context.GameData.playerTeam.GetMember(pitcherMemberId);
					if (pitcherMember != null)
					{
						CharacterProfile chara = pitcherMember.character.GetCharacterProfile();
						replaceDic.Add(ReplaceKeyPitcherLastName, chara.lastName);
					}
					else
					{
						replaceDic.Add(ReplaceKeyPitcherLastName, string.Empty);
					}
				}
			}
			else
			{
				//攻守チームの処理
				replaceDic.Add(ReplaceKeyOffenseSchoolName, string.Empty);
				replaceDic.Add(ReplaceKeyDefenseSchoolName, string.Empty);
				replaceDic.Add(ReplaceKeyBatterLastName, string.Empty);
				replaceDic.Add(ReplaceKeyPitcherLastName, string.Empty);
			}

			return replaceDic;
		}

		private string CheckWord(string word)
		{
			foreach(var key in KeyList)
			{
				// The school name must not be null. If it contains any key, every '@' in it
				// becomes full-width '＠', so "@rival_school_name High" is inserted as
				// "＠rival_school_name High".
				if (word.IndexOf(key) >= 0)
				{
					word = word.Replace("@", "＠");
				}
			}

			return word;
		}
	}
}
