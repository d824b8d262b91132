/*
 * PATCHes /login_bonuses with a Reset-Login-Bonus header whose value is empty, added at
 * construction. The response is stored in TempDataManager only when it carries bonuses.
 */
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
    public class LoginBonusTask : ApiTask
    {
        public LoginBonusTask() :base()
        {
            AddHeader("Reset-Login-Bonus", string.Empty);
        }

        public override string Path { get { return "/login_bonuses"; } }
        public override RequestMethod Method { get { return RequestMethod.Patch; } }

        public override bool Parse()
        {
            return Parse<LoginBonus>();
        }

        public override void UpdateModel()
        {
            var ret = GetDeserialized<LoginBonus>();
            // When there are no bonuses, the earlier temp data is left as it was rather than
            // cleared.
            if (ret.HasBonuses)
            {
                // The bonus data is stored first, then flagged as received.
                TempDataManager.LoginBonusData.LoginBonus = ret;
                TempDataManager.LoginBonusData.IsReceived = true;
            }
        }
    }
}
