/*
 * Gathers the program's master-data table controllers behind one static class: each public static
 * property returns its controller's GetInstance() result, and the two methods find those
 * properties by reflection instead of a hand-kept list. GetMasterPropertyList and Reset apply the
 * same filter, keeping only properties whose type's direct base class name contains
 * "SOTableController". Reset reads each matching property and calls a public method named Reset on
 * the object it gets back, then logs once. Master holds no fields, so any state lives in the
 * controllers themselves.
 */
using System.Collections.Generic;
using System.Linq;


using Minerel;
using Minerel.Model;

using System.Reflection;

using System;



namespace Minerel.Manager
{
	/// <summary>
	/// Static and without fields: every value comes from a controller's GetInstance(), so using
	/// Master needs no setup step of its own.
	/// </summary>
	public static class Master 
	{
		/// <summary>
		/// Returns the PropertyInfo of each table property rather than the controllers, so callers
		/// can read property names or call the getters themselves; the list is rebuilt by
		/// reflection on each call.
		/// </summary>
		public static List<PropertyInfo> GetMasterPropertyList()
		{
			// Only public static properties are scanned, and only the immediate BaseType is
			// checked, not classes further up the chain. A generic base still matches, because its
			// Type.Name is the plain name followed by a backtick and arity (for example
			// "SOTableController`1"), which contains the substring. A property typed as an
			// interface would give a null BaseType and throw on the Name access.
			return typeof(Master).GetProperties(
				System.Reflection.BindingFlags.Public
				| System.Reflection.BindingFlags.Static
				)
				.Where(a=>
					a.PropertyType.BaseType.Name.Contains("SOTableController")==true
					)
				.ToList();
		}

		/// <summary>
		/// Resets every table reachable through a matching property without naming any of them, so
		/// a table added as a property here is covered with no change to this method.
		/// </summary>
		public static void Reset()
		{
			// Same filter as GetMasterPropertyList, written out a second time; the two must stay
			// in step or the listed tables and the reset tables will differ.
			var list = typeof(Master).GetProperties(
				System.Reflection.BindingFlags.Public
				| System.Reflection.BindingFlags.Static
				).Where(a=>
					a.PropertyType.BaseType.Name.Contains("SOTableController")==true
					)
				.ToList();

			// Visits properties in the order GetProperties returns them, which reflection doesn't
			// promise to be declaration order, so this loop sets no reset order between tables.
			foreach( var pi in list)
			{
				// GetGetMethod() with no argument returns only a public getter; a property whose
				// getter is not public gives null and is skipped.
				MethodInfo getter = pi.GetGetMethod();
				if (getter == null)
					continue;

				// For a static getter, MethodInfo.Invoke ignores its target argument, so the
				// object passed here has no effect; the call just runs the property body, that is,
				// the controller's GetInstance().
				var value = getter.Invoke(pi.GetType(), null);
				// A null controller is skipped instead of failing the whole loop.
				if( value == null)
					continue;

				// Looked up on the runtime type of the returned object, not on the declared
				// property type, so a Reset declared on a derived controller is found. With no
				// binding flags only public methods match; more than one public overload named
				// Reset makes GetMethod throw AmbiguousMatchException.
				MethodInfo resetMethod = value.GetType().GetMethod("Reset");
				if( resetMethod == null)
					continue;

				// Called with no arguments, so Reset must be parameterless. An exception thrown
				// inside it comes out wrapped in TargetInvocationException and ends the loop,
				// leaving the remaining controllers unreset and the log line unwritten.
				resetMethod.Invoke(value, null);
			}

			// Written once, after the loop, and only if no reset threw.
			UnityEngine.Debug.Log("[Master] Master data reseted!");
		}


		/// <summary>
		/// Like every property below, this returns GetInstance() on each read and stores nothing in
		/// Master, so a read after Reset sees whatever GetInstance() returns at that point. Its
		/// declared type is what the reflection filter inspects: the property counts as a table
		/// only if that type's direct base class name contains SOTableController.
		/// </summary>
		public static MasterAwakeningCharacterRequirementController AwakeningCharacterRequirement
		{
			get
			{
				return MasterAwakeningCharacterRequirementController.GetInstance();
			}
		}


		public static MasterAwakeningController Awakening
		{
			get
			{
				return MasterAwakeningController.GetInstance();
			}
		}


		public static MasterAwakeningMaterialRequirementController AwakeningMaterialRequirement
		{
			get
			{
				return MasterAwakeningMaterialRequirementController.GetInstance();
			}
		}


		public static MasterBattingFormController BattingForm
		{
			get
			{
				return MasterBattingFormController.GetInstance();
			}
		}


		public static MasterBreakingBallController BreakingBall
		{
			get
			{
				return MasterBreakingBallController.GetInstance();
			}
		}


		public static MasterCharacterCardVoiceController CharacterCardVoice
		{
			get
			{
				return MasterCharacterCardVoiceController.GetInstance();
			}
		}


		public static MasterCharacterController Character
		{
			get
			{
				return MasterCharacterController.GetInstance();
			}
		}


		public static MasterCharacterExcessController CharacterExcess
		{
			get
			{
				return MasterCharacterExcessController.GetInstance();
			}
		}


		public static MasterCharacterFielderStatusController CharacterFielderStatus
		{
			get
			{
				return MasterCharacterFielderStatusController.GetInstance();
			}
		}


		public static MasterCharacterFielderSuitabilityController CharacterFielderSuitability
		{
			get
			{
				return MasterCharacterFielderSuitabilityController.GetInstance();
			}
		}


		public static MasterCharacterImagePositionCorrectionValueController CharacterImagePositionCorrectionValue
		{
			get
			{
				return MasterCharacterImagePositionCorrectionValueController.GetInstance();
			}
		}


		public static MasterCharacterPitcherStatusController CharacterPitcherStatus
		{
			get
			{
				return MasterCharacterPitcherStatusController.GetInstance();
			}
		}


		public static MasterCharacterPitcherSuitabilityController CharacterPitcherSuitability
		{
			get
			{
				return MasterCharacterPitcherSuitabilityController.GetInstance();
			}
		}


		public static MasterCharacterPotentialController CharacterPotential
		{
			get
			{
				return MasterCharacterPotentialController.GetInstance();
			}
		}


		public static MasterCharacterProfileController CharacterProfile
		{
			get
			{
				return MasterCharacterProfileController.GetInstance();
			}
		}


		public static MasterCharacterProfileVoiceController CharacterProfileVoice
		{
			get
			{
				return MasterCharacterProfileVoiceController.GetInstance();
			}
		}


		public static MasterCharacterSerifInVoiceController CharacterSerifInVoice
		{
			get
			{
				return MasterCharacterSerifInVoiceController.GetInstance();
			}
		}


		public static MasterCharacterSkillController CharacterSkill
		{
			get
			{
				return MasterCharacterSkillController.GetInstance();
			}
		}


		public static MasterCharacterVoiceConditionController CharacterVoiceCondition
		{
			get
			{
				return MasterCharacterVoiceConditionController.GetInstance();
			}
		}


		public static MasterCinderellaMatchPointRewardController CinderellaMatchPointReward
		{
			get
			{
				return MasterCinderellaMatchPointRewardController.GetInstance();
			}
		}


		public static MasterCinderellaMatchPromotionBattleController CinderellaMatchPromotionBattle
		{
			get
			{
				return MasterCinderellaMatchPromotionBattleController.GetInstance();
			}
		}


		public static MasterCinderellaMatchYouthRankConfigController CinderellaMatchYouthRankConfig
		{
			get
			{
				return MasterCinderellaMatchYouthRankConfigController.GetInstance();
			}
		}


		public static MasterCommonEvaluationParameterController CommonEvaluationParameter
		{
			get
			{
				return MasterCommonEvaluationParameterController.GetInstance();
			}
		}


		public static MasterEpisodeController Episode
		{
			get
			{
				return MasterEpisodeController.GetInstance();
			}
		}


		public static MasterEpisodeRewardController EpisodeReward
		{
			get
			{
				return MasterEpisodeRewardController.GetInstance();
			}
		}


		public static MasterEventMatchWinConditionController EventMatchWinCondition
		{
			get
			{
				return MasterEventMatchWinConditionController.GetInstance();
			}
		}


		public static MasterEventPointRewardController EventPointReward
		{
			get
			{
				return MasterEventPointRewardController.GetInstance();
			}
		}


		public static MasterEventStoryChapterController EventStoryChapter
		{
			get
			{
				return MasterEventStoryChapterController.GetInstance();
			}
		}


		public static MasterEventStorySectionController EventStorySection
		{
			get
			{
				return MasterEventStorySectionController.GetInstance();
			}
		}


		public static MasterGrowthTypeController GrowthType
		{
			get
			{
				return MasterGrowthTypeController.GetInstance();
			}
		}


		public static MasterHelpCategoryController HelpCategory
		{
			get
			{
				return MasterHelpCategoryController.GetInstance();
			}
		}


		public static MasterHelpController Help
		{
			get
			{
				return MasterHelpController.GetInstance();
			}
		}


		public static MasterItemAwakeningMaterialController ItemAwakeningMaterial
		{
			get
			{
				return MasterItemAwakeningMaterialController.GetInstance();
			}
		}


		public static MasterItemGachaTicketController ItemGachaTicket
		{
			get
			{
				return MasterItemGachaTicketController.GetInstance();
			}
		}


		public static MasterItemRecoverItemController ItemRecoverItem
		{
			get
			{
				return MasterItemRecoverItemController.GetInstance();
			}
		}


		public static MasterLocalController Local
		{
			get
			{
				return MasterLocalController.GetInstance();
			}
		}


		public static MasterLoginBonusContentController LoginBonusContent
		{
			get
			{
				return MasterLoginBonusContentController.GetInstance();
			}
		}


		public static MasterLoginBonusController LoginBonus
		{
			get
			{
				return MasterLoginBonusController.GetInstance();
			}
		}


		public static MasterLoginBonusPanelController LoginBonusPanel
		{
			get
			{
				return MasterLoginBonusPanelController.GetInstance();
			}
		}


		public static MasterLoginBonusSheetController LoginBonusSheet
		{
			get
			{
				return MasterLoginBonusSheetController.GetInstance();
			}
		}


		public static MasterMainStoryChapterController MainStoryChapter
		{
			get
			{
				return MasterMainStoryChapterController.GetInstance();
			}
		}


		public static MasterMainStorySectionController MainStorySection
		{
			get
			{
				return MasterMainStorySectionController.GetInstance();
			}
		}


		public static MasterMatchGradeEvaluateController MatchGradeEvaluate
		{
			get
			{
				return MasterMatchGradeEvaluateController.GetInstance();
			}
		}


		public static MasterMatchLiveCommentController MatchLiveComment
		{
			get
			{
				return MasterMatchLiveCommentController.GetInstance();
			}
		}


		public static MasterMatchLiveConditionAtbatController MatchLiveConditionAtbat
		{
			get
			{
				return MasterMatchLiveConditionAtbatController.GetInstance();
			}
		}


		public static MasterMatchLiveConditionAtbatResultController MatchLiveConditionAtbatResult
		{
			get
			{
				return MasterMatchLiveConditionAtbatResultController.GetInstance();
			}
		}


		public static MasterMatchLiveConditionEndController MatchLiveConditionEnd
		{
			get
			{
				return MasterMatchLiveConditionEndController.GetInstance();
			}
		}


		public static MasterMatchLiveConditionStartController MatchLiveConditionStart
		{
			get
			{
				return MasterMatchLiveConditionStartController.GetInstance();
			}
		}


		public static MasterMatchLiveEmotionController MatchLiveEmotion
		{
			get
			{
				return MasterMatchLiveEmotionController.GetInstance();
			}
		}


		public static MasterMatchLiveEmotionGroupController MatchLiveEmotionGroup
		{
			get
			{
				return MasterMatchLiveEmotionGroupController.GetInstance();
			}
		}


		public static MasterMatchWinConditionController MatchWinCondition
		{
			get
			{
				return MasterMatchWinConditionController.GetInstance();
			}
		}


		public static MasterRankingEventController RankingEvent
		{
			get
			{
				return MasterRankingEventController.GetInstance();
			}
		}


		public static MasterRankingController Ranking
		{
			get
			{
				return MasterRankingController.GetInstance();
			}
		}


		public static MasterRankingPointRewardController RankingPointReward
		{
			get
			{
				return MasterRankingPointRewardController.GetInstance();
			}
		}


		public static MasterRankingRankRewardContentController RankingRankRewardContent
		{
			get
			{
				return MasterRankingRankRewardContentController.GetInstance();
			}
		}


		public static MasterRankingRankRewardSheetController RankingRankRewardSheet
		{
			get
			{
				return MasterRankingRankRewardSheetController.GetInstance();
			}
		}


		public static MasterSkillConditionController SkillCondition
		{
			get
			{
				return MasterSkillConditionController.GetInstance();
			}
		}


		public static MasterSkillController Skill
		{
			get
			{
				return MasterSkillController.GetInstance();
			}
		}


		public static MasterSkillEffectController SkillEffect
		{
			get
			{
				return MasterSkillEffectController.GetInstance();
			}
		}


		public static MasterSkillGradeController SkillGrade
		{
			get
			{
				return MasterSkillGradeController.GetInstance();
			}
		}


		public static MasterSuccessCharacterCardController SuccessCharacterCard
		{
			get
			{
				return MasterSuccessCharacterCardController.GetInstance();
			}
		}


		public static MasterSuccessIntimacyCurveController SuccessIntimacyCurve
		{
			get
			{
				return MasterSuccessIntimacyCurveController.GetInstance();
			}
		}


		public static MasterSuccessMatchBonusController SuccessMatchBonus
		{
			get
			{
				return MasterSuccessMatchBonusController.GetInstance();
			}
		}


		public static MasterSuccessMatchController SuccessMatch
		{
			get
			{
				return MasterSuccessMatchController.GetInstance();
			}
		}


		public static MasterSuccessMonthController SuccessMonth
		{
			get
			{
				return MasterSuccessMonthController.GetInstance();
			}
		}


		public static MasterSuccessPartnerCharacterLevelController SuccessPartnerCharacterLevel
		{
			get
			{
				return MasterSuccessPartnerCharacterLevelController.GetInstance();
			}
		}


		public static MasterSuccessPlanningCardConditionController SuccessPlanningCardCondition
		{
			get
			{
				return MasterSuccessPlanningCardConditionController.GetInstance();
			}
		}


		public static MasterSuccessPlanningCardController SuccessPlanningCard
		{
			get
			{
				return MasterSuccessPlanningCardController.GetInstance();
			}
		}


		public static MasterSuccessPlanningCardEffectController SuccessPlanningCardEffect
		{
			get
			{
				return MasterSuccessPlanningCardEffectController.GetInstance();
			}
		}


		public static MasterSuccessPointExchangeController SuccessPointExchange
		{
			get
			{
				return MasterSuccessPointExchangeController.GetInstance();
			}
		}


		public static MasterSuccessPointGradeController SuccessPointGrade
		{
			get
			{
				return MasterSuccessPointGradeController.GetInstance();
			}
		}


		public static MasterSuccessSectionController SuccessSection
		{
			get
			{
				return MasterSuccessSectionController.GetInstance();
			}
		}


		public static MasterSuccessStoryController SuccessStory
		{
			get
			{
				return MasterSuccessStoryController.GetInstance();
			}
		}


		public static MasterTeamGradeScoreController TeamGradeScore
		{
			get
			{
				return MasterTeamGradeScoreController.GetInstance();
			}
		}


		public static MasterTeamGradeScorePotentialConversionController TeamGradeScorePotentialConversion
		{
			get
			{
				return MasterTeamGradeScorePotentialConversionController.GetInstance();
			}
		}


		public static MasterTeamSkillConditionController TeamSkillCondition
		{
			get
			{
				return MasterTeamSkillConditionController.GetInstance();
			}
		}


		public static MasterTeamSkillController TeamSkill
		{
			get
			{
				return MasterTeamSkillController.GetInstance();
			}
		}


		public static MasterTeamSkillCountConditionController TeamSkillCountCondition
		{
			get
			{
				return MasterTeamSkillCountConditionController.GetInstance();
			}
		}


		public static MasterTeamSkillEffectController TeamSkillEffect
		{
			get
			{
				return MasterTeamSkillEffectController.GetInstance();
			}
		}


		public static MasterTeamSkillOrderConditionController TeamSkillOrderCondition
		{
			get
			{
				return MasterTeamSkillOrderConditionController.GetInstance();
			}
		}


		public static MasterTeamSkillStreakConditionController TeamSkillStreakCondition
		{
			get
			{
				return MasterTeamSkillStreakConditionController.GetInstance();
			}
		}


		public static MasterTeamSkillTotalConditionController TeamSkillTotalCondition
		{
			get
			{
				return MasterTeamSkillTotalConditionController.GetInstance();
			}
		}


		public static MasterThrowingFormController ThrowingForm
		{
			get
			{
				return MasterThrowingFormController.GetInstance();
			}
		}


		public static MasterTotalLoginBonusContentController TotalLoginBonusContent
		{
			get
			{
				return MasterTotalLoginBonusContentController.GetInstance();
			}
		}


		public static MasterTotalLoginBonusController TotalLoginBonus
		{
			get
			{
				return MasterTotalLoginBonusController.GetInstance();
			}
		}


		/// <summary>
		/// To add a table, declare another public static property of this shape; its name and
		/// position don't matter to the reflection code. It matters only that its type's direct
		/// base name contains SOTableController and that the object has a public parameterless
		/// Reset for Reset() to call (an object with no Reset is skipped).
		/// </summary>
		public static MasterTutorialTipController TutorialTip
		{
			get
			{
				return MasterTutorialTipController.GetInstance();
			}
		}
	}

}
