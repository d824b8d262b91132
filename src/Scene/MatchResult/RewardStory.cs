/*
 * Shows the story-release dialog after a match and decides where to go next. Story builds one
 * localized line per released episode from main or event story master data, chosen by whether
 * eventId is null, and opens the dialog. A positive answer goes to the story list with StoryBack
 * as the return intent. Any other answer, or no usable episode, runs actionNoStory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;

namespace Minerel.Scene.MatchResult
{
	public class RewardStory : MonoBehaviour
	{
		/// <summary>
		/// ストーリー開放演出
		/// </summary>
		/// <param name="episodeIds">新規開放エピソードID一覧</param>
		/// <param name="eventId">イベントID（メインの場合はnull）</param>
		/// <param name="StoryBack">戻り遷移するストーリー画面のIntent</param>
		/// <param name="actionNoStory">新規ストーリー無しだった時のための処理</param>
		public static void Story(List<uint> episodeIds, uint? eventId, Intent StoryBack, Action actionNoStory)
		{
			if (episodeIds != null && 0 < episodeIds.Count)
			{
				var bodies = new List<string>();
				int transitionId = 0;

				for (int i = 0; i < episodeIds.Count; ++i)
				{
					string body = null;
					// Episode ids are read as section ids in the chosen master table.
					int sectionId = (int)episodeIds[i];

					if (eventId == null)
					{
						// メインストーリー

						var section = Minerel.Manager.Master.MainStorySection.Get(sectionId);
						if (section == null)
						{
							Debug.LogError("Master record was not found: MainStorySection, sectionId: " + sectionId);
						}
						else
						{
							var chapter = Minerel.Manager.Master.MainStoryChapter.Get(section.chapterId);
							if (chapter == null)
							{
								Debug.LogError("Master record was not found: MainStoryChapter, section.chapterId: " + section.chapterId);
							}
							else
							{
								// Appending to a null string yields the formatted text, so body
								// stays null only when a lookup failed.
								body += string.Format(
									NonMonoSingleton<Localize>.I.Get("MatchResultStoryDialogBodyEpisodeCinderella"),
									chapter.chapterNumber,
									section.sectionNumber);
								body += section.title;

								// transitionId keeps the last resolved section, which is the one
								// opened if the player chooses to view the story.
								transitionId = section.id;
							}
						}
					}
					else
					{
						// 選手イベントストーリー

						var section = Minerel.Manager.Master.EventStorySection.Get(sectionId);
						if (section == null)
						{
							Debug.LogError("Master record was not found: EventStorySection, sectionId: " + sectionId);
						}
						else
						{
							body += string.Format(
								NonMonoSingleton<Localize>.I.Get("MatchResultStoryDialogBodyEpisodeEvent"),
								section.sectionNumber);
							body += section.title;

							transitionId = section.id;
						}
					}

					if (body == null)
					{
						Debug.LogError("ストーリー解放がありましたが、タイトルが取得できないものがありました sectionId: " + sectionId);
						continue;
					}

					bodies.Add(body);
				}

				// If every lookup failed, the dialog is skipped and actionNoStory runs below
				// instead.
				if (0 < bodies.Count)
				{
					MatchResultRewardStoryDialog.OpenAsObservable(bodies, false).Subscribe(result =>
					{
						if (result)
						{
							// 移動先
							if (eventId == null)
							{
								// メインストーリー
								StoryListScene.ChangeMainSection(transitionId, StoryBack);
							}
							else
							{
								// 選手イベントストーリー 
								StoryListScene.ChangeEventSection(transitionId, StoryBack);
							}
						}
						else
						{
							actionNoStory();
						}
					});
					return;
				}
			}

			actionNoStory();
		}
	}
}
