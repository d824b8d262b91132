/*
 * Tracks skill exchanges for a skill learning screen. SkillSelector filters the story's exchange
 * master rows once and builds one Learner per character from them, and each Learner holds that
 * character's exchange items and slot count. The selector owns the starting resource and shares it
 * across learners. Each Learner reports its own usage, the selector sums all learners and
 * subtracts that from the initial amount, and each Learner reads the remaining amount back through
 * the pool. Resetting the selector resets every learner in turn.
 */
using System.Linq;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Success.Data;
using Minerel.Success.Utility;
using Character = Minerel.Model.Character;
using UniRx;

namespace Minerel.Success.SkillSelection
{
    /// <summary>
    /// 交換しているスキルの状態を切り替えたり、交換可能かどうか判定したりする
    /// </summary>
    public class Learner : IExchangePool
    {
        private ILearnerPool pool;

        public Learner(ILearnerPool pool, Character character, SuccessPointExchange[] exchanges)
        {
            this.pool = pool;
            Character = character;

            // Only non-inborn entries from the character's master skill list count as learnable.
            var learnableSkills = Minerel.Manager.Master.CharacterSkill
                .GetByCharacterId(character.characterId)
                .Where(cs => !cs.isInborn)
                .ToList();

            var learnedSkillExchanges = character.Skills
                .Where(s => !s.isInborn)
                .Select(s => new Exchange(this, s.skillId));

            // A story exchange is offered only if its skill is a learnable entry for this
            // character and the character does not already hold that skill, inborn or not. Held
            // non-inborn skills come first in Exchanges, followed by these offers.
            var learnableExchanges = exchanges
                .Where(e => learnableSkills.Exists(s => s.skillId == e.skillId))
                .Where(e => !character.Skills.Exists(s => s.skillId == e.skillId))
                .Select(e => new Exchange(this, e));

            Exchanges = learnedSkillExchanges.Concat(learnableExchanges).ToArray().ToReadOnly();
            MaxSlots = character.SkillSlots;
        }

        public Character Character { get; private set; }

        public ReadOnlyArray<Exchange> Exchanges { get; private set; }

        public int MaxSlots { get; private set; }

        /// <summary>
        /// Counts selected items against the character's slots; for example, 4 slots with 3 items
        /// selected leaves 1.
        /// </summary>
        public int RemainingSlot { get { return (MaxSlots - Exchanges.Count(e => e.Selection)); } }

        /// <summary>
        /// 全交換項目での、使用リソースを集計する
        /// </summary>
        public ExchangeResource UsedResource
        {
            get
            {
                // Seeding the sum with Zero makes an empty Exchanges list total Zero.
                return Exchanges.Select(e => e.UsedResource).Aggregate(ExchangeResource.Zero, (a, b) => (a + b));
            }
        }

        public ExchangeResource CurrentResource
        {
            // Reads the shared remainder from the pool, so every learner of one selector sees the
            // same value.
            get { return pool.CurrentResource; }
        }

        /// <summary>
        /// 全項目をリセットする
        /// </summary>
        public void Reset()
        {
            // Every item is deselected before any is reselected, so the second pass starts from no
            // selections and then restores each item to its Learned value.
            foreach (var exchange in Exchanges) {
                exchange.SetSelection(false);
            }
            foreach (var exchange in Exchanges) {
                exchange.SetSelection(exchange.Learned);
            }
        }
    }

    /**
     * スキル習得画面でリソースを管理するコンポーネント
     **/
    public class SkillSelector : ILearnerPool
    {
        public SkillSelector(Character[] characters, int storyId, ExchangeResource resource)
        {
            InitialResource = resource;
            // Exchange rows are filtered to the story once, and the same array is passed to every
            // learner.
            var exchanges = Manager.Master.SuccessPointExchange.Where(e => e.storyId == storyId).ToArray();
            Learners = characters.Select(c => new Learner(this, c, exchanges)).ToArray().ToReadOnly();
        }

        public ReadOnlyArray<Learner> Learners { get; private set; }

        public ExchangeResource InitialResource { get; private set; }

        /// <summary>
        /// 全学習者での、使用リソースを集計する
        /// </summary>
        public ExchangeResource UsedResource
        {
            get
            {
                return Learners.Select(l => l.UsedResource).Aggregate((a, b) => (a + b));
            }
        }

        /// <summary>
        /// 使用できるリソース量　＝　全体　-　消費量
        /// </summary>
        public ExchangeResource CurrentResource
        {
            // For example, if learners use 30 and 20 out of an initial 100, 50 remains.
            get { return (InitialResource - UsedResource); }
        }

        /// <summary>
        /// 全学習者をリセットする
        /// </summary>
        public void Reset()
        {
            foreach (var learner in Learners) {
                learner.Reset();
            }
        }
    }
}
