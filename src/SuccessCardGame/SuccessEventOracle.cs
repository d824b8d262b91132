/*
 * Turns master episode data into scenario events for a run. It keeps the encounters keyed by month
 * and turn and hands out their events one per call. It also builds prologue, epilogue, match and
 * special-practice episodes on request. Every event or parameter it creates shares the same
 * EpisodeLog and FastForwardStatus instances, so log and fast-forward state carry across all of
 * them. Rewards are attached by summing the master reward rows of the chosen episode ids through
 * SuccessScore.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Charageki;
using Minerel.Charageki.Data;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Success.Data;

namespace Minerel.SuccessCardGame
{
	public class SuccessEventOracle
	{
		readonly List<EpisodeEncounter> _episodeEncounters;

		Queue<SuccessEvent> _charagekiListNow = new Queue<SuccessEvent>();
		SuccessSection _sectionNow;
		int _monthidNow;
		int _turnNow;
        public EpisodeLog Log;
        public FastForwardStatus FastForwardStatus;

		public SuccessEventOracle()
		{
			_episodeEncounters = new List<EpisodeEncounter>();
			_sectionNow = null;
			_monthidNow = 0;
			_turnNow = 0;
		    FastForwardStatus = new FastForwardStatus();
		    Log = new EpisodeLog();
		}

		public void SetEpisodeEncounter( IEnumerable<EpisodeEncounter> list )
		{
			// The list can be set only once; later calls are ignored while it holds entries, but
			// an empty list leaves it open to a later call.
			if ( _episodeEncounters.Count > 0 ) return;
			_episodeEncounters.AddRange( list );
		}

		public SuccessEvent GetEvent( int monthid, int turn )
		{
			// Repeated calls for the same month and turn drain the queue one event per call and
			// return null once it is empty, while a new month or turn rebuilds the queue first.
			// Both start at 0, so a first call with 0 and 0 skips the rebuild and gets null.
			if ( _monthidNow == monthid && _turnNow == turn )
			{
				return _charagekiListNow.Count != 0 ? _charagekiListNow.Dequeue() : null;
			}
			_monthidNow = monthid;
			_turnNow = turn;
			RefreshCharagekiList();
			return _charagekiListNow.Count != 0 ? _charagekiListNow.Dequeue() : null;
		}

        public CharagekiParameter GetMatchEvent( int sectionId, bool win )
        {
            var match = Minerel.Manager.Master.SuccessMatch.GetBySectionId( sectionId );
            // An episode id of 0 means no follow-up episode, and null is returned.
            var next = win ? match.afterWinEpisodeId : match.afterLoseEpisodeId;

            return next == 0 ? null : new CharagekiParameter
            {
                File = Minerel.Manager.Master.Episode.Get( next ).scriptName,
                Reward = new SuccessRewardData(new SuccessScore(next)),
                FastForward = FastForwardStatus,
                Log = Log
            };
        }

        public CharagekiParameter GetMatchBeforeEvent( int sectionId )
        {
            var match = Minerel.Manager.Master.SuccessMatch.GetBySectionId( sectionId );
            var next = match.beforeEpisodeId;
            return next == 0 ? null : new CharagekiParameter
            {
                File = Minerel.Manager.Master.Episode.Get( next ).scriptName,
                FastForward = FastForwardStatus,
                Log = Log
            };
        }

		void RefreshCharagekiList()
		{
			// Events come out in the encounter list's order, filtered to the current month and
			// turn.
			var targetList = _episodeEncounters.FindAll( a => a.monthId == _monthidNow && a.turn == _turnNow );
			if (targetList.Count == 0)
			{
				_charagekiListNow = new Queue<SuccessEvent>( );
				return;
			}
            _charagekiListNow = new Queue<SuccessEvent>(
				_episodeEncounters.FindAll(a => a.monthId==_monthidNow && a.turn == _turnNow)
				.ConvertAll(a => new SuccessEvent(Minerel.Manager.Master.Episode.Get(a.episodeId), Log, FastForwardStatus))
			);
		}

        public SuccessScore RewardObtain( int monthid, int turn )
        {
            // Sums the rewards of every encounter at that month and turn, whatever has already
            // been dequeued by GetEvent.
            var ids = _episodeEncounters.FindAll(a => a.monthId == monthid && a.turn == turn).Select(e => e.episodeId);
            return new SuccessScore( ids );
        }

        public SuccessScore GetMatchRewardBySectionId( int sectionId, bool win )
        {
            var match = Minerel.Manager.Master.SuccessMatch.GetBySectionId(sectionId);
            var episodeId = win ? match.afterWinEpisodeId : match.afterLoseEpisodeId;
            return new SuccessScore( episodeId );
        }

		public SuccessEvent GetProlog(SuccessSection section)
		{
		    // The prologue is given out only when the section differs from the current one; asking
		    // for the same section again returns null.
		    if ( _sectionNow == section )
		    {
		        return null;
		    }
			_sectionNow = section;
			// A prologue id of 0 means there is no prologue.
			return _sectionNow.prologueEpisodeId != 0 ? new SuccessEvent(Minerel.Manager.Master.Episode.Get(_sectionNow.prologueEpisodeId),
                                                                            Log,
                                                                            FastForwardStatus) : null;
		}

        public CharagekiParameter GetEpilog( SuccessSection section )
        {
            // The section is recorded only when none has been seen yet; an epilogue id of 0 yields
            // null.
            if ( _sectionNow == null )
            {
                _sectionNow = section;
            }
            return _sectionNow.epilogueEpisodeId != 0 ? new CharagekiParameter
                                                        {
                                                            File = Minerel.Manager.Master.Episode.Get(section.epilogueEpisodeId).scriptName,
                                                            FastForward = FastForwardStatus,
                                                            Log = Log
                                                        } : null;
        }

		/// <summary>
		/// Built from the practice's win episode id, with the shared log and fast-forward state.
		/// </summary>
		public SuccessEvent GetSpecialPracticeClearEpisode( ISpecialPractice specialPractice ) => 
			new SuccessEvent( Minerel.Manager.Master.Episode.Get( specialPractice.WinEpisodeId ), Log, FastForwardStatus );

		/// <summary>
		/// Bundles an episode's script, its summed rewards and the shared log and fast-forward
		/// state, plus the episode's id and category for callers.
		/// </summary>
		public class SuccessEvent
		{
			public CharagekiParameter CharagekiParameter;
			public readonly Episode.EpisodeCategoryEnum EpisodeCategory;
			public readonly int EpisodeId;
		    public SuccessEvent(Episode episode, EpisodeLog log, FastForwardStatus fastForwardStatus)
			{
				CharagekiParameter = new CharagekiParameter
				{
					File = episode.scriptName,
					Reward = new SuccessRewardData( new SuccessScore(episode.id) ),
					Log = log,
                    FastForward = fastForwardStatus
				};
				EpisodeCategory = episode.EpisodeCategory;
				EpisodeId = episode.id;
			}
		}
	}
}
