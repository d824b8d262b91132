/*
 * Singleton controllers for master-data tables are declared here. Each binds one row type and its
 * container to a path under "Master/" through SOTableController and exposes its rows through the
 * inherited ObjectList. Most add nothing beyond that binding. The others add lookups over
 * ObjectList: sections by chapter, conversion between total experience and level, a grade by id,
 * live-commentary text by condition type and id, and condition ids for an at-bat, an at-bat result
 * and the end of a match. The condition lookups return -1 when no row matches.
 */
namespace Minerel.Model {
    /// <summary>
    /// The constructor is private and the static field is built once, so GetInstance is the only
    /// way to reach this controller. Every controller below repeats this pattern with its own row
    /// type and path.
    /// </summary>
    public class MasterEventPointRewardController : SOTableController<Minerel.Model.Master.EventPointReward, Minerel.Model.Master.EventPointRewardContainer> {
		private MasterEventPointRewardController() { }
		static MasterEventPointRewardController instance = new MasterEventPointRewardController();

		/// <summary>
		/// The base class reads this override to know which table to use. The value is a relative
		/// path with no file extension.
		/// </summary>
		protected override string ResourcePath { get { return "Master/EventPointReward"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterEventPointRewardController GetInstance() {
			return instance;
		}
	}
    public class MasterEventStoryChapterController : SOTableController<Minerel.Model.Master.EventStoryChapter, Minerel.Model.Master.EventStoryChapterContainer> {
		private MasterEventStoryChapterController() { }
		static MasterEventStoryChapterController instance = new MasterEventStoryChapterController();

		protected override string ResourcePath { get { return "Master/EventStoryChapter"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterEventStoryChapterController GetInstance() {
			return instance;
		}
	}
    public class MasterEventStorySectionController : SOTableController<Minerel.Model.Master.EventStorySection, Minerel.Model.Master.EventStorySectionContainer> {
		private MasterEventStorySectionController() { }
		static MasterEventStorySectionController instance = new MasterEventStorySectionController();

		protected override string ResourcePath { get { return "Master/EventStorySection"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterEventStorySectionController GetInstance() {
			return instance;
		}
        public System.Collections.Generic.List<Minerel.Model.Master.EventStorySection> GetByChapterId(int chapterId)
        {
            // FindAll returns a new list, which is empty rather than null when no section has this
            // chapterId. Its order follows ObjectList.
            return ObjectList.FindAll(a => a.chapterId == chapterId);
        }
	}
    public class MasterGrowthTypeController : SOTableController<Minerel.Model.Master.GrowthType, Minerel.Model.Master.GrowthTypeContainer> {
		private MasterGrowthTypeController() { }
		static MasterGrowthTypeController instance = new MasterGrowthTypeController();

		protected override string ResourcePath { get { return "Master/GrowthType"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterGrowthTypeController GetInstance() {
			return instance;
		}

		/// <summary>
		/// 成長タイプと総獲得経験値で、適したレベルを返す
		/// </summary>
		/// <param name="growthType">成長タイプ</param>
		/// <param name="totalExp">総獲得経験値</param>
		public int GetLevelFromTotalExp(int growthType, int totalExp) {
			// Keeps the rows of this growth type whose exp threshold is at or below totalExp,
			// sorts them by exp from high to low, and returns the level of the first. With
			// thresholds 0→1, 100→2 and 250→3, a totalExp of 180 leaves 0 and 100, so it returns
			// level 2. First throws InvalidOperationException when nothing qualifies, such as an
			// unknown growth type or a totalExp below the lowest threshold. OrderByDescending is
			// stable, so among equal exp values the row earliest in ObjectList wins.
			return System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(ObjectList, a => a.growthType == growthType && a.exp <= totalExp), a => a.exp)).level;
		}

		/// <summary>
		/// 成長タイプとレベルで、必要な総経験値を返す
		/// </summary>
		/// <param name="growthType">成長タイプ</param>
		/// <param name="level">レベル</param>
		public int GetTotalExpLevelAt(int growthType, int level) {
			// This is the reverse of GetLevelFromTotalExp. With the table above, level 2 gives
			// 100. If several rows share the type and level, the smallest exp is returned. Min on
			// an empty int sequence throws InvalidOperationException, so an unknown type or level
			// fails instead of returning zero.
			return System.Linq.Enumerable.Min(System.Linq.Enumerable.Where(ObjectList, a => a.growthType == growthType && a.level == level), a => a.exp);
		}
	}
    public class MasterHelpCategoryController : SOTableController<Minerel.Model.Master.HelpCategory, Minerel.Model.Master.HelpCategoryContainer> {
		private MasterHelpCategoryController() { }
		static MasterHelpCategoryController instance = new MasterHelpCategoryController();

		protected override string ResourcePath { get { return "Master/HelpCategory"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterHelpCategoryController GetInstance() {
			return instance;
		}
	}
    public class MasterHelpController : SOTableController<Minerel.Model.Master.Help, Minerel.Model.Master.HelpContainer> {
		private MasterHelpController() { }
		static MasterHelpController instance = new MasterHelpController();

		protected override string ResourcePath { get { return "Master/Help"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterHelpController GetInstance() {
			return instance;
		}
	}
    public class MasterItemAwakeningMaterialController : SOTableController<Minerel.Model.Master.ItemAwakeningMaterial, Minerel.Model.Master.ItemAwakeningMaterialContainer> {
		private MasterItemAwakeningMaterialController() { }
		static MasterItemAwakeningMaterialController instance = new MasterItemAwakeningMaterialController();

		protected override string ResourcePath { get { return "Master/ItemAwakeningMaterial"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterItemAwakeningMaterialController GetInstance() {
			return instance;
		}
	}
    public class MasterItemGachaTicketController : SOTableController<Minerel.Model.Master.ItemGachaTicket, Minerel.Model.Master.ItemGachaTicketContainer> {
		private MasterItemGachaTicketController() { }
		static MasterItemGachaTicketController instance = new MasterItemGachaTicketController();

		protected override string ResourcePath { get { return "Master/ItemGachaTicket"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterItemGachaTicketController GetInstance() {
			return instance;
		}
	}
    public class MasterItemRecoverItemController : SOTableController<Minerel.Model.Master.ItemRecoverItem, Minerel.Model.Master.ItemRecoverItemContainer> {
		private MasterItemRecoverItemController() { }
		static MasterItemRecoverItemController instance = new MasterItemRecoverItemController();

		protected override string ResourcePath { get { return "Master/ItemRecoverItem"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterItemRecoverItemController GetInstance() {
			return instance;
		}
	}
    public class MasterLocalController : SOTableController<Minerel.Model.Master.Local, Minerel.Model.Master.LocalContainer> {
		private MasterLocalController() { }
		static MasterLocalController instance = new MasterLocalController();

		protected override string ResourcePath { get { return "Master/Local"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterLocalController GetInstance() {
			return instance;
		}
	}
    public class MasterLoginBonusContentController : SOTableController<Minerel.Model.Master.LoginBonusContent, Minerel.Model.Master.LoginBonusContentContainer> {
		private MasterLoginBonusContentController() { }
		static MasterLoginBonusContentController instance = new MasterLoginBonusContentController();

		protected override string ResourcePath { get { return "Master/LoginBonusContent"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterLoginBonusContentController GetInstance() {
			return instance;
		}
	}
    public class MasterLoginBonusController : SOTableController<Minerel.Model.Master.LoginBonus, Minerel.Model.Master.LoginBonusContainer> {
		private MasterLoginBonusController() { }
		static MasterLoginBonusController instance = new MasterLoginBonusController();

		protected override string ResourcePath { get { return "Master/LoginBonus"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterLoginBonusController GetInstance() {
			return instance;
		}
	}
    public class MasterLoginBonusPanelController : SOTableController<Minerel.Model.Master.LoginBonusPanel, Minerel.Model.Master.LoginBonusPanelContainer> {
		private MasterLoginBonusPanelController() { }
		static MasterLoginBonusPanelController instance = new MasterLoginBonusPanelController();

		protected override string ResourcePath { get { return "Master/LoginBonusPanel"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterLoginBonusPanelController GetInstance() {
			return instance;
		}
	}
    public class MasterLoginBonusSheetController : SOTableController<Minerel.Model.Master.LoginBonusSheet, Minerel.Model.Master.LoginBonusSheetContainer> {
		private MasterLoginBonusSheetController() { }
		static MasterLoginBonusSheetController instance = new MasterLoginBonusSheetController();

		protected override string ResourcePath { get { return "Master/LoginBonusSheet"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterLoginBonusSheetController GetInstance() {
			return instance;
		}
	}
    public class MasterMainStoryChapterController : SOTableController<Minerel.Model.Master.MainStoryChapter, Minerel.Model.Master.MainStoryChapterContainer> {
		private MasterMainStoryChapterController() { }
		static MasterMainStoryChapterController instance = new MasterMainStoryChapterController();

		protected override string ResourcePath { get { return "Master/MainStoryChapter"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterMainStoryChapterController GetInstance() {
			return instance;
		}
	}
    public class MasterMainStorySectionController : SOTableController<Minerel.Model.Master.MainStorySection, Minerel.Model.Master.MainStorySectionContainer> {
		private MasterMainStorySectionController() { }
		static MasterMainStorySectionController instance = new MasterMainStorySectionController();

		protected override string ResourcePath { get { return "Master/MainStorySection"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterMainStorySectionController GetInstance() {
			return instance;
		}
	}
    public class MasterMatchGradeEvaluateController : SOTableController<Minerel.Model.Master.MatchGradeEvaluate, Minerel.Model.Master.MatchGradeEvaluateContainer> {
		private MasterMatchGradeEvaluateController() { }
		static MasterMatchGradeEvaluateController instance = new MasterMatchGradeEvaluateController();

		protected override string ResourcePath { get { return "Master/MatchGradeEvaluate"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterMatchGradeEvaluateController GetInstance() {
			return instance;
		}

        public Minerel.Model.Master.MatchGradeEvaluate GetById(int id)
        {
            // Returns the first row with this id in ObjectList order, or default for the row type
            // when none matches.
            return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(ObjectList, a => a.id == id));
        }
	}
    public class MasterMatchLiveCommentController : SOTableController<Minerel.Model.Master.MatchLiveComment, Minerel.Model.Master.MatchLiveCommentContainer> {
		       /// <summary>
		       /// These values are compared with == against each row's conditionType string, which
		       /// is an ordinal, case-sensitive match. Pass them as the conditionType argument of
		       /// SelectCommentList and SelectCommentRandom.
		       /// </summary>
		       public const string ConditionTypeStart = "1";
               public const string ConditionTypeEnd = "2";
               public const string ConditionTypeAtbat = "3";
               public const string ConditionTypeAtbatResult = "4";
        
    
		private MasterMatchLiveCommentController() { }
		static MasterMatchLiveCommentController instance = new MasterMatchLiveCommentController();

		protected override string ResourcePath { get { return "Master/MatchLiveComment"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterMatchLiveCommentController GetInstance() {
			return instance;
		}
		
		/// <summary>
		/// Rows must match both the condition type and the id. Null rows are skipped. The result is
		/// never null: an empty list comes back both when ObjectList is null and when nothing
		/// matches. Order follows ObjectList.
		/// </summary>
		public System.Collections.Generic.List<System.String> SelectCommentList(System.String conditionType, System.Int32 conditionId)
        {
            if (ObjectList == null)
            {
                return new System.Collections.Generic.List<string>();
            }
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(ObjectList, a => a != null && a.conditionType == conditionType && a.conditionId == conditionId), a => a.comment));
        }

        public System.String SelectCommentRandom(System.String conditionType, System.Int32 conditionId)
        {
            var list = SelectCommentList(conditionType, conditionId);
            // Returning string.Empty here keeps Random.Range from being called with an empty
            // range. Callers get an empty string, not null, when no comment exists.
            if (list.Count == 0)
            {
                return string.Empty;
            }
            // The int overload of UnityEngine.Random.Range excludes the upper bound. With three
            // comments it yields 0, 1 or 2, so the index always stays in range.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
	}
    public class MasterMatchLiveConditionAtbatController : SOTableController<Minerel.Model.Master.MatchLiveConditionAtbat, Minerel.Model.Master.MatchLiveConditionAtbatContainer> {
		private MasterMatchLiveConditionAtbatController() { }
		static MasterMatchLiveConditionAtbatController instance = new MasterMatchLiveConditionAtbatController();

		protected override string ResourcePath { get { return "Master/MatchLiveConditionAtbat"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterMatchLiveConditionAtbatController GetInstance() {
			return instance;
		}
		
		/// <summary>
        /// 打席のリアルタイム実況条件から、idを選択する
        /// </summary>
        public System.Int32 SelectConditionId(System.Int32 inning, System.Int32 outCount, System.Int32 runnerCount, System.Int32 pointDiff)
        {
            if (ObjectList == null)
            {
                // -1 is the "not found" value for both a missing table and no matching row.
                // Callers must check for it before using the result as an id.
                return -1;
            }
            // All six filters must hold at once, so their order changes nothing. The non-null
            // filter comes first so that the later ones never read a field from a null row.
            var condition = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(ObjectList, a => a != null), a => a.inning == inning), a => a.outCount == outCount), a => a.runnerCount == runnerCount), a => a.pointDiffFrom <= pointDiff), a => a.pointDiffTo >= pointDiff));
            if (condition != null)
            {
                return condition.id;
            }
            return -1;
        }
	}
    public class MasterMatchLiveConditionAtbatResultController : SOTableController<Minerel.Model.Master.MatchLiveConditionAtbatResult, Minerel.Model.Master.MatchLiveConditionAtbatResultContainer> {
		private MasterMatchLiveConditionAtbatResultController() { }
		static MasterMatchLiveConditionAtbatResultController instance = new MasterMatchLiveConditionAtbatResultController();

		protected override string ResourcePath { get { return "Master/MatchLiveConditionAtbatResult"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterMatchLiveConditionAtbatResultController GetInstance() {
			return instance;
		}
		
		/// <summary>
        /// 打席結果のリアルタイム実況条件から、idを選択する
        /// </summary>
        public System.Int32 SelectConditionId(System.Int32 offenceFlag, System.Int32 atbatResult)
        {
            if (ObjectList == null)
            {
                return -1;
            }
            // The null-row filter runs before the field comparisons so that they never read a
            // field from a null row.
            var condition = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(ObjectList, a => a != null), a => a.offenceFlag == offenceFlag), a => a.atbatResult == atbatResult));
            if (condition != null)
            {
                return condition.id;
            }
            return -1;
        }
	}
    public class MasterMatchLiveConditionEndController : SOTableController<Minerel.Model.Master.MatchLiveConditionEnd, Minerel.Model.Master.MatchLiveConditionEndContainer> {
		/// <summary>
		/// SelectConditionId takes a plain int, so a caller casts these values. For example,
		/// (int)Result.Win gives 1, which is then compared with each row's result field.
		/// </summary>
		public enum Result
        {
            Win = 1,
            Lose = 2,
            Draw = 3,
        }
        
    
		private MasterMatchLiveConditionEndController() { }
		static MasterMatchLiveConditionEndController instance = new MasterMatchLiveConditionEndController();

		protected override string ResourcePath { get { return "Master/MatchLiveConditionEnd"; }}

		/// <summary>
		/// インスタンスを取得
		/// </summary>
		public static MasterMatchLiveConditionEndController GetInstance() {
			return instance;
		}
		
		/// <summary>
        /// 試合終了のリアルタイム実況条件から、idを選択する
        /// </summary>
        public System.Int32 SelectConditionId(System.Int32 result, System.Int32 pointDiff)
        {
            if (ObjectList == null)
            {
                // A table that has not been filled gives the same -1 as a search with no match, so
                // callers cannot tell the two cases apart from the return value.
                return -1;
            }
            // Results outside the three enum values are not rejected. They simply match no row
            // unless the table holds such a value, and then the method returns -1.
            var condition = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(ObjectList, a => a != null), a => a.result == result), a => a.pointDiffFrom <= pointDiff), a => a.pointDiffTo >= pointDiff));
            if (condition != null)
            {
                return condition.id;
            }
            return -1;
        }
	}
}
