/*
 * Builds the announcement list and its two category buttons. InitContent creates one row for each
 * announcement not in the "other" category, keeps the rows and the "important"/"other"
 * announcements, and wires each button to report its category. The two Display methods then
 * compare these against the stored read-ID list: one hides the New mark on rows already read, and
 * the other shows a button's New icon when any of its announcements is unread. Both return early
 * unless InitContent has filled their lists.
 */
using Minerel.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class AnnouncementIndex : MonoBehaviour
	{
		[SerializeField]
		GameObject announcementContent;

		[SerializeField]
		Transform contentRange;

		[SerializeField]
		Button importantButton;

		[SerializeField]
		GameObject importantNewIcon;

		[SerializeField]
		Button otherButton;

		[SerializeField]
		GameObject otherNewIcon;

		List<AnnouncementIndexContent> indexContentList;
		List<AnnouncementContent> otherContentList;

		/// <summary>
		/// 個別アーカイブ以外のお知らせ
		/// </summary>
		public void InitContent(AnnouncementContents announcementContents, Action<int> contentClickAction, Action<string, bool> otherButtonClickAction)
		{
			if (announcementContents == null)
			{
				return;
			}

			// "important" announcements stay in the list, but "other" ones are reachable only
			// through the other button.
			var contentList = announcementContents.announcements.Where(a => a.category != "other").ToList();

			// すでに読んでいるかのフラグは入っているので、初期化時に一括で作成
			indexContentList = new List<AnnouncementIndexContent>();
			foreach (var content in contentList)
			{
				// Rows are appended under contentRange without removing existing children, so
				// calling InitContent again adds a second set while indexContentList is replaced.
				var Object = GameObjectUtil.Instantiate(announcementContent, contentRange);
				var indexContent = Object.GetComponent<AnnouncementIndexContent>();
				indexContent.SetAnnouncement(content, contentClickAction);
				indexContentList.Add(indexContent);
			}

			// お知らせ個別以外の全てのお知らせ
			otherContentList = announcementContents.announcements.Where(a => a.category == "important" || a.category == "other").ToList();

			// 個別ボタン
			importantButton.OnOneClick(() =>
			{
				// Null-checked, so the buttons can be wired without an action; false is always
				// passed as the second argument.
				if (otherButtonClickAction != null)
				{
					otherButtonClickAction("important", false);
				}
			});

			// その他ボタン
			otherButton.OnOneClick(() =>
			{
				if (otherButtonClickAction != null)
				{
					otherButtonClickAction("other", false);
				}
			});
		}

		/// <summary>
		/// すでに読んだお知らせのNewマークを非表示にします
		/// </summary>
		public void DisplayNewImage()
		{
			if (indexContentList == null || indexContentList.Count <= 0)
			{
				return;
			}

			// すでに読んだIdリストを取得し、indexContentの呼んだフラグに反映
			var readIdList = Model.Announcement.GetAnnouncementReadIdList();
			AnnouncementIndexContent indexContent;
			foreach (var content in indexContentList)
			{
				indexContent = content;
				// A row's mark is only hidden here and never shown again, so unread rows keep the
				// state SetAnnouncement gave them.
				if (readIdList.Contains(indexContent.announcementId))
				{
					indexContent.setDisplayNewImage(false);
				}
			}
		}

		/// <summary>
		///　個別以外の全てのお知らせ読んでいるかの確認、全部読み終わっていないとNewマーク表示
		/// </summary>
		public void DisplayButtonNewImage()
		{
			// With no "important" or "other" announcements, both icons keep whatever state they
			// already had.
			if (otherContentList == null || otherContentList.Count <= 0)
			{
				return;
			}

			// 初期化
			importantNewIcon.SetActive(false);
			// Both icons are turned off first, so a fully read category ends up hidden. Example:
			// one unread "important" and every "other" read → only importantNewIcon is shown.
			otherNewIcon.SetActive(false);

			// 全てのお知らせの＋を表示させるか確認
			var readIdList = Model.Announcement.GetAnnouncementReadIdList();
			foreach (var content in otherContentList)
			{
				if (!readIdList.Contains(content.id))
				{
					if (content.category == "important")
					{
						importantNewIcon.SetActive(true);
					}
					else if (content.category == "other")
					{
						otherNewIcon.SetActive(true);
					}
				}
			}
		}
	}
}
