/*
 * Holds the state of one story run. The story, supporter, start response, card game progress,
 * step, result and final score live in a StorySessionData object, which Flush passes to
 * CryptedStoryStore unless the run is a tutorial. A session is built either by Create at the card
 * game step or by CreateFromBackup, which reloads that object for a matching story and rebuilds
 * match results from server progress. FinishCardGame advances the step and saves.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Network;
using Minerel.SuccessCardGame;
using Minerel.Success.Utility;
using Character = Minerel.Model.Character;
using SuccessPlanningCard = Minerel.Model.SuccessPlanningCard;
using SuccessMatch = Minerel.Model.SuccessMatch;
using SuccessStory = Minerel.Model.SuccessStory;

namespace Minerel.Success.Data {
	// 一時保存データ
	public class StorySessionData {
		public SuccessStory story = null;
		public Supporter supporter = null;
		public StoryStartResponse response = null;
		// カードゲームの進行データ（主にゲーム再開のために使用）
		public SuccessCardGameData cardGameData = null;
		// カードゲームの結果（以下の項目）
		public StorySessionStep currentStep;
		public StoryResultStatus resultStatus;
		public SerializableSuccessScore finalScore;
		// チュートリアルかどうか
		public bool tutorial;
	}

	// カードゲーム無しでは復帰しない
	public class StorySession {
		public const string HistoryKey = "SuccessCardHistory";
		private StorySessionData data = null;

		private StorySession() {
			// MatchResults is not part of the stored data, so it starts empty here and is refilled
			// from server progress when a session is restored.
			this.MatchResults = new Dictionary<int, bool>();
		}

		public SuccessStory Story {
			get { return this.data.story; }
		}
		public Supporter Supporter {
			get { return this.data.supporter; }
		}
		public int PrologueEpisodeId {
			get { return this.data.response.prologueEpisodeId; }
		}
		public SuccessCardGameData CardGameData {
			get { return this.data.cardGameData; }
		}
		public List<SuccessMatch> Matches {
			// ToList returns a new list on each call, so changes to it do not reach the response.
			get { return this.data.response.matches.ToList(); }
		}

		public StorySessionStep CurrentStep {
			get { return this.data.currentStep; }
			private set { this.data.currentStep = value; }
		}
		public StoryResultStatus ResultStatus {
			get { return this.data.resultStatus; }
			private set { this.data.resultStatus = value; }
		}
		public SuccessScore FinalScore {
			// The score is rebuilt from its stored form on every read, including the reward master
			// lookups.
			get { return this.data.finalScore.GetScore(); }
			private set { this.data.finalScore = new SerializableSuccessScore(value); }
		}
		public StoryStartResponse ResponseData {
			get { return this.data.response; }
		}

		// 進行中の試合結果を保存する
		public Dictionary<int, bool> MatchResults { get; private set; }
		// プロローグで消化した分のコスト
		public int ConvertedClubBudget { get; set; }

		// チュートリアルかどうか
		public bool Tutorial {
			get { return this.data.tutorial; }
		}

		// カードゲーム用初期化情報を作成
		public SuccessCardInitialData CreateInitialData() {
			// 通常の進学でもサポーター戦力を考慮する
			Character[] characters = Player.Team.Get.order.GetStartingMembers().Select(t => { return t.Character; })
				.Concat(new[] { this.Supporter == null ? null : this.Supporter.captainCharacter }).ToArray();

			// 特殊デッキ処理（プランニングカード扱いに変換）
			var specialDeck = new List<SuccessPlanningCard>(characters.Length);
			// The card at index 9 is treated as the supporter card and takes its level from the
			// character at the same index. Every other card takes the level of the first character
			// whose characterId equals the card id.
			specialDeck.AddRange(this.data.response.specialDeckCards.Select((t, i) => {
				return CreateSpecialCard(t, i == 9, (i != 9 ? characters.First(c => { return c.characterId == t.id; }).level : characters[i].level));
			}));

			var result = new SuccessCardInitialData {
				storyId = Story.storyId,
				OriginalDeckList = this.data.response.normalDeckCards
					.Select(card => new SuccessPlanningCard(
						Master.SuccessPlanningCard.Get(card.id),
						(SuccessPlanningCard.CardRootCategory)card.category
					)).ToList(),
				ShopLineup = this.data.response.shopCards
					.Select(card => new SuccessPlanningCard(
						Master.SuccessPlanningCard.Get(card.id),
						(SuccessPlanningCard.CardRootCategory)card.category
					)).ToList(),
				SpecialDeckList = specialDeck,
				PartnerCharacterEncounters = this.data.response.partnerCharacterEncounters.ToList(),
				EpisodeEncounters = this.data.response.episodeEncounters.ToList()
			};

			return result;
		}

		// 特殊デッキデータを取得（データがない場合null）
		public List<SuccessPlanningCard> GetSpecialDeckList() {
			if (this.data == null) {
				return null;
			}
			return this.data.response.specialDeckCards
				.Select(s => CreateSpecialCard(s))
				.ToList();
		}

		// ゲーム進行の結果を反映
		public void FinishCardGame(SuccessScore score, StoryResultStatus status) {
			// This only acts during the card game step, so a repeated call after the step has
			// moved on changes nothing.
			if (this.CurrentStep != StorySessionStep.CardGame) {
				return;
			}

			switch (status) {
				// An unfinished game ends the session without recording a score.
				case StoryResultStatus.Unfinished:
					this.CurrentStep = StorySessionStep.Finished;
					break;

				case StoryResultStatus.Clear:
				case StoryResultStatus.Gameover:
					this.CurrentStep = StorySessionStep.SkillSelection;
					this.FinalScore = score;
					break;
			}

			// Any other status leaves the step unchanged, but it is still recorded and saved.
			this.ResultStatus = status;
			Flush();
		}

		// 現在の試合結果をバックアップに反映する
		public void Flush() {
			// Tutorial runs are never written to the backup.
			if (this.Tutorial) {
				return;
			}
			CryptedStoryStore.SaveBackup(this.data);
		}

		public static StorySession Create(SuccessStory story, StoryStartResponse response, Supporter supporter) {
			// A new session starts at the card game step with empty progress and an empty score;
			// tutorial stays false until SetTutorialData is called.
			return new StorySession {
				data = new StorySessionData {
					story = story,
					supporter = supporter,
					response = response,
					cardGameData = new SuccessCardGameData(),
					currentStep = StorySessionStep.CardGame,
					finalScore = new SerializableSuccessScore()
				}
			};
		}

		// バックアップからセッションを復元する
		public static StorySession CreateFromBackup(PlayerSuccessProgress progress) {
			if (progress == null) {
				return null;
			}
			var data = CryptedStoryStore.LoadBackup<StorySessionData>();
			if (data == null) {
				return null;
			}
			// A backup from a different story than the server's progress is ignored, and null is
			// returned.
			if (data.story.storyId != progress.storyId) {
				return null;
			}

			var result = new StorySession { data = data };
			if (progress.matchRecords != null) {
				foreach (PlayerSuccessProgress.MatchRecord record in progress.matchRecords) {
					// Indexing instead of Add means a repeated match id keeps the last record
					// rather than throwing.
					result.MatchResults[record.successMatchId] = record.isWon;
				}
			}

			return result;
		}

		// チュートリアルのデータを設定
		public void SetTutorialData(SuccessCardGameData tutorialData) {
			// Marking the data as tutorial also stops Flush from saving it.
			this.data.tutorial = true;
			this.data.cardGameData = tutorialData;
		}

		//ローカルのバックアップを削除する.
		public static void DeleteBackup() {
			CryptedStoryStore.DeleteBackup();
		}

		private static SuccessPlanningCard CreateSpecialCard(StoryStartResponse.SpecialDeckCard data, bool supporter = false, int level = 0) {
			var result = new SuccessPlanningCard(data, level, supporter);
			// Effects and conditions are copied from the response with id 0 and are tied to the
			// card by its id.
			result.SetEffects(data.effects.Select(e => {
				return new SuccessPlanningCardEffect {
					id = 0,
					planningCardId = data.id,
					positive = e.positive,
					effect = e.effect,
					value = e.value
				};
			}));
			result.SetConditions(data.conditions.Select(c => {
				return new SuccessPlanningCardCondition {
					id = 0,
					planningCardId = data.id,
					condition = c.condition,
					value = c.value
				};
			}));
			return result;
		}
	}
}
