/*
 * Singleton controller for the Master/SuccessPointExchange table, with a lookup of every exchange
 * row tied to one skill id.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
    public class MasterSuccessPointExchangeController : SOTableController<SuccessPointExchange, SuccessPointExchangeContainer>
    {
        MasterSuccessPointExchangeController()
        {
        }

        private static readonly MasterSuccessPointExchangeController instance = new MasterSuccessPointExchangeController();

        protected override string ResourcePath
        {
            get
            {
                return "Master/SuccessPointExchange";
            }
        }

        public static MasterSuccessPointExchangeController GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Every story's row for the skill, in table order.
        /// </summary>
        public System.Collections.Generic.List<SuccessPointExchange> GetBySkillId(int skillId)
        {
            // Compares only skillId, so several rows can match. A skill with no rows gives an
            // empty list, and ObjectList must already be set.
            return ObjectList.FindAll(a => a.skillId == skillId);
        }
    }

}
