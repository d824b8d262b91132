/*
 * Builds an announcement detail view. It destroys every child of the inherited parent transform,
 * adds a title bar from a prefab, and then lets the TMLBase content setup render the announcement
 * body.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;

namespace Minerel.Scene
{
	public class AnnouncementDetail : TMLBase
	{
		[SerializeField]
		GameObject announcementTitleObject;

		[SerializeField]
		VerticalLayoutGroup contentLayoutElement;

		// TMLコンテント初期化
		public void InitContent(AnnouncementContent announcementContent, bool showAfterAuthContent)
		{
			foreach (Transform cmp in parent.transform)
			{
				// Destroy takes effect at the end of the frame, so the old children still exist
				// while the new title is added.
				Destroy(cmp.gameObject);
			}
			// お知らせタイトルバー
			var title = GameObjectUtil.Instantiate(announcementTitleObject, parent.transform);
			var detailTitle = title.GetComponent<AnnouncementDetailTitle>();
			// The title receives the content layout group so it can reset that group's spacing.
			detailTitle.initTitle(announcementContent, contentLayoutElement);

			// 個別お知らせ
			base.InitContent(announcementContent.content, showAfterAuthContent);
		}
	}
}
