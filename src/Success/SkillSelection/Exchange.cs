/*
 * Tracks one skill offered for exchange: its cost, whether it is selected, and whether it can be
 * selected, reading the remaining resource and slot count from the shared pool.
 */
using Minerel.Manager;
using Minerel.Model.Master;
using Minerel.Success.Data;
using Minerel.SuccessCardGame;

namespace Minerel.Success.SkillSelection {
	/// <summary>表示上の遷移を処理するクラス</summary>
	public class Exchange {
		// 表示のプール
		private IExchangePool pool = null;

		/// <summary>
		/// スキル表示の初期化
		/// </summary>
		/// <param name="pool">スキルを格納するプール</param>
		/// <param name="exchange">スキルの表示状態を保存するクラス</param>
		public Exchange(IExchangePool pool, SuccessPointExchange exchange) {
			this.pool = pool;
			Skill = Master.Skill.Get(exchange.skillId);
			Learned = false;
			Selection = false;
			RequireResource = new ExchangeResource {
				cardScore = new SuccessCardScore {
					Power = exchange.requirePointPower,
					Speed = exchange.requirePointSpeed,
					Technique = exchange.requirePointTechnique
				},
				bondsEvidence = new SuccessBondsEvidence {
					Power = exchange.requireBondsEvidencePower,
					Speed = exchange.requireBondsEvidenceSpeed,
					Technique = exchange.requireBondsEvidenceTechnique
				}
			};
		}

		/// <summary>
		/// スキル表示の初期化（編成画面用）
		/// </summary>
		/// <param name="pool">スキルを格納するプール</param>
		/// <param name="skillId">スキルID</param>
		public Exchange(IExchangePool pool, int skillId) {
			this.pool = pool;
			Skill = Master.Skill.Get(skillId);
			// Skills that are already learned start selected and keep RequireResource at its
			// default.
			Learned = true;
			// 取消不可能
			Selection = true;
		}

		/// <summary>スキルデータ</summary>
		public Skill Skill { get; private set; }

		/// <summary>編成済みかどうか</summary>
		public bool Learned { get; private set; }

		/// <summary>選択中かどうか</summary>
		public bool Selection { get; private set; }

		/// <summary>交換に必要なポイント</summary>
		public ExchangeResource RequireResource { get; private set; }

		/// <summary>使用するポイント</summary>
		public ExchangeResource UsedResource {
			// Only a selected skill contributes its cost; an unselected one counts as Zero.
			get { return Selection ? this.RequireResource : ExchangeResource.Zero; }
		}

		/// <summary>交換可能かどうか</summary>
		public bool Available {
			// The pool's current resource must cover the full cost and at least one slot must be
			// free; with RemainingSlot at 0, nothing more can be picked.
			get { return pool.CurrentResource.IsEnoughOf(this.RequireResource) && 0 < pool.RemainingSlot; }
		}

		/// <summary>選択を切り替える</summary>
		/// <param name="selection">プールで選択された数を増減する時の偽真</param>
		public void SetSelection(bool selection) {
			// 未選択から選択する時、交換できなければ選択しない
			if (selection && !Selection && !Available) {
				// Only the step from unselected to selected is checked, so deselecting, or
				// reselecting an already selected skill, always goes through.
				return;
			}
			Selection = selection;
		}
	}
}
