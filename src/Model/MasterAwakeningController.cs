/*
 * Singleton table controller for Awakening rows, each linking a baseCharacterId to the
 * resultCharacterId it awakens into, so the rows form chains. Lookups find the first row by either
 * end; counting and upper-limit methods walk a chain backward through result ids or forward
 * through base ids. For rows A→B and B→C, B has one step done, one step left, and C as its final
 * form.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterAwakeningController : SOTableController<Minerel.Model.Master.Awakening, Minerel.Model.Master.AwakeningContainer>
    {
        private MasterAwakeningController() { }

        private static MasterAwakeningController instance = new MasterAwakeningController();
        protected override string ResourcePath => "Master/Awakening";

        public static MasterAwakeningController GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Returns the first row whose base is this character, or null when it cannot awaken
        /// further.
        /// </summary>
        public Awakening GetByBaseCharacterId(int baseCharacterId)
        {
            return this.ObjectList.Find(a => a.baseCharacterId == baseCharacterId);
        }

        /// <summary>
        /// Returns the first row whose result is this character, or null when it is not an awakened
        /// form.
        /// </summary>
        public Awakening GetByResultCharacterId(int resultCharacterId)
        {
            return this.ObjectList.Find(a => a.resultCharacterId == resultCharacterId);
        }

        public bool CanAwakening(int baseCharacterId)
        {
            return this.GetByBaseCharacterId(baseCharacterId) != null;
        }

        /// <summary>
        /// Walks backward: each step finds the row that produced the current character and moves to
        /// its base. With A→B and B→C, C counts 2, B counts 1, A counts 0.
        /// </summary>
        public int GetCurrentAwakeningNum(int characterId)
        {
            var count = 0;
            var record = GetByResultCharacterId(characterId);
            while (record != null)
            {
                count = count + 1;
                record = GetByResultCharacterId(record.baseCharacterId);
            }
            return count;
        }

        /// <summary>
        /// Walks forward through base ids, counting steps still ahead; with A→B and B→C, A gives 2,
        /// B gives 1, C gives 0.
        /// </summary>
        private int GetRemainingAwakeningNum(int characterId)
        {
            var count = 0;
            var record = GetByBaseCharacterId(characterId);
            while (record != null)
            {
                count = count + 1;
                record = GetByBaseCharacterId(record.resultCharacterId);
            }
            return count;
        }

        /// <summary>
        /// Total chain length seen from any member: with A→B and B→C, every one of A, B and C gives
        /// 2, since done and remaining steps always add up.
        /// </summary>
        public int GetLimitAwakeningNum(int characterId)
        {
            return this.GetCurrentAwakeningNum(characterId) + this.GetRemainingAwakeningNum(characterId);
        }

        /// <summary>
        /// 上限覚醒した際のキャラクターIDを算出します。
        /// </summary>
        /// <param name="characterId">キャラクターID</param>
        /// <returns>上限覚醒した際のキャラクターID</returns>
        public int GetUpperLimitAwakeningCharacterId(int characterId)
        {
            // With A→B and B→C, A recurses to B, then to C, which has no row as a base, so C is
            // returned; a character with no row returns itself unchanged.
            var record = this.GetByBaseCharacterId(characterId);
            // 覚醒元キャラクターのデータが存在した場合
            if (record != null)
            {
                 // 再帰的に上限覚醒キャラクターとして適切なものを取得する。
                return GetUpperLimitAwakeningCharacterId(record.resultCharacterId);
            }
            // 存在しなかったら現在の結果が上限覚醒キャラクター
            return characterId;
        }
    }
}
