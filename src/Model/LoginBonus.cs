using System;
using System.Collections.Generic;
using System.Linq;

namespace Minerel.Model
{
    /// <summary>
    /// The day's login bonuses from /login_bonuses; a kind the player did not get today is null.
    /// </summary>
    public class LoginBonus
    {
        public NormalLoginBonus normalLoginBonus;
        public TotalLoginBonus totalLoginBonus;
        public SpecialLoginBonus specialLoginBonus;

        public bool HasNomalLoginBonus { get { return normalLoginBonus != null; } }

        public bool HasSpecialLoginBonus { get { return specialLoginBonus != null; } }

        public bool HasBonuses { get { return HasNomalLoginBonus || HasSpecialLoginBonus; } }
    }

    public class NormalLoginBonus
    {
        /// <summary>
        /// One stamp panel of the sheet and what it gives.
        /// </summary>
        public class Panel
        {
            public int panelNumber;
            public List<Master.LoginBonusContent> contents;
        }

        public int loginBonusSheetId;
        public Panel today;
        public Panel tomorrow;

        /// <summary>
        /// The start dash bonus is a login bonus of type "StartDash", with its own background.
        /// </summary>
        public bool IsStartDash
        {
            get
            {
                var sheet = Manager.Master.LoginBonusSheet.Get(loginBonusSheetId);
                if (sheet == null)
                    return false;
                var bonus = Manager.Master.LoginBonus.Get(sheet.loginBonusId);
                return bonus != null && bonus.loginBonusType == "StartDash";
            }
        }

        /// <summary>
        /// The background follows today's panel, 1 for the first day of the sheet.
        /// </summary>
        public int PanelImageNumber()
        {
            return today.panelNumber;
        }
    }

    /// <summary>
    /// The cumulative login bonus: the player's login days, and whether a cumulative reward came
    /// today; the next reward is looked up in the master.
    /// </summary>
    public class TotalLoginBonus
    {
        public int loginDaysCount;
        public bool acquired;

        public bool IsAcquired { get { return acquired; } }

        /// <summary>
        /// The first reward of the next day count still ahead, or null when none is left.
        /// </summary>
        public Master.TotalLoginBonusContent NextContent
        {
            get
            {
                var next = Next;
                if (next == null)
                    return null;
                return Manager.Master.TotalLoginBonusContent.FirstOrDefault(a => a.totalLoginBonusId == next.id);
            }
        }

        public int DaysLeft
        {
            get
            {
                var next = Next;
                return next == null ? 0 : next.loginDaysCount - loginDaysCount;
            }
        }

        private Master.TotalLoginBonus Next
        {
            get
            {
                return Manager.Master.TotalLoginBonus
                    .Where(a => a.loginDaysCount > loginDaysCount)
                    .OrderBy(a => a.loginDaysCount)
                    .FirstOrDefault();
            }
        }
    }

    /// <summary>
    /// A campaign's stamp card: today's panel (1-based) and what it gave; the card's panels and
    /// their rewards come from the master.
    /// </summary>
    public class SpecialLoginBonus
    {
        public int loginBonusSheetId;
        public int panelNumber;
        public List<Master.LoginBonusContent> contents;
        public long startAt;
        public long endAt;

        public DateTime StartAt { get { return TimeUtil.FromUnixTime(startAt); } }
        public DateTime EndAt { get { return TimeUtil.FromUnixTime(endAt); } }

        public List<Master.LoginBonusPanel> PanelList
        {
            get
            {
                return Manager.Master.LoginBonusPanel
                    .Where(a => a.loginBonusSheetId == loginBonusSheetId)
                    .OrderBy(a => a.panelNumber)
                    .ToList();
            }
        }

        /// <summary>
        /// The first reward of each panel, in panel order.
        /// </summary>
        public List<Master.LoginBonusContent> ContentList
        {
            get
            {
                return PanelList
                    .Select(p => Manager.Master.LoginBonusContent.FirstOrDefault(c => c.loginBonusPanelId == p.id))
                    .ToList();
            }
        }
    }
}
