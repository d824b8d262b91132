/*
 * Fills an announcement's title bar: the title text with <br> turned into line breaks, the date
 * and time from the start Unix time, and background sprites chosen by category. For "important"
 * and "other" it also moves the date badge left and changes the title padding. For a known
 * category it shows that category's icon and raises the bar's minimum height by one step per title
 * line.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;

namespace Minerel.Scene
{
	public class AnnouncementDetailTitle : MonoBehaviour
	{
		const int NoIconPaddingLeftTitle = 22;
		const int OneRowTitleHeight = 70;
		const int MultiRowAddTitleHeight = 35;
		const int DateBgPositionXNoIcon = -370;
		const float necessarySpaceAddedTitleLow = 30f;
		const float initSpacing = 5f;

		[SerializeField]
		Text titleText;

		[SerializeField]
		Image titleBgImage;

		[SerializeField]
		Sprite[] titleBgImageList;

		[SerializeField]
		Text dateText;

		[SerializeField]
		Text timeText;

		[SerializeField]
		Image dateBgImage;

		[SerializeField]
		Sprite[] dateBgImageList;

		[SerializeField]
		GameObject[] categoryImageObjectList;

		public void initTitle(AnnouncementContent announcementContent, VerticalLayoutGroup content)
		{
			AnnouncementScene.IndexCategory indexCategory = AnnouncementScene.GetCategoryByString(announcementContent.category);

			var originTitleText = announcementContent.title;
			if (originTitleText.Contains("<br>"))
			{
				originTitleText = originTitleText.Replace("<br>", "\n");
			}
			titleText.text = originTitleText;

			// For example, a start of March 5 at 09:30 gives "3/5" and "09:30", because "HH" is
			// the 24-hour clock.
			dateText.text = TimeUtil.FromUnixTime(announcementContent.startAt).ToString("M/d");
			timeText.text = TimeUtil.FromUnixTime(announcementContent.startAt).ToString("HH:mm");

			if (announcementContent.category == "important")
			{
				// Index 0 is used only for "important" and index 1 for every other category, so
				// both sprite arrays need at least two entries.
				titleBgImage.sprite = titleBgImageList[0];
				dateBgImage.sprite = dateBgImageList[0];
			}
			else
			{
				titleBgImage.sprite = titleBgImageList[1];
				dateBgImage.sprite = dateBgImageList[1];
			}

			if (announcementContent.category == "important" || announcementContent.category == "other")
			{
				// タイトル部分削除
				// localpositionが-370スタートとなってしまうアーカイブ画像は(もし個別で１件でもあれば)、
				// 個別アーカイブ登録時にlocalpositionを再度設定する必要がある
				var dateBgImagePosition = dateBgImage.rectTransform.localPosition;
				// Only x is changed; y and z keep their current values.
				dateBgImage.rectTransform.localPosition = new Vector3(DateBgPositionXNoIcon, dateBgImagePosition.y, dateBgImagePosition.z);

				titleBgImage.gameObject.GetComponent<VerticalLayoutGroup>().padding.left = NoIconPaddingLeftTitle;
			}

			if (indexCategory == AnnouncementScene.IndexCategory.Unknown)
			{
				// An unknown category returns here, so no icon is shown and neither the spacing
				// nor the height is changed.
				return;
			}

			// The length check skips a category that has no icon entry instead of throwing.
			if (categoryImageObjectList.Length > (int)indexCategory)
			{
				categoryImageObjectList[(int)indexCategory].SetActive(true);
			}

			//スペースの数に行の数を入れる
			var textArray = titleText.text.Split('\n');
			var rowCount = textArray.Length;

			//位置の調整：スペースを足す
			content.spacing = initSpacing;

			var layoutElement = this.gameObject.GetComponent<LayoutElement>();
			// Adds to the current minHeight, so a second call grows the bar again. One line adds
			// 35: for example, minHeight 70 with two lines becomes 70 + 2 × 35 = 140.
			var height = layoutElement.minHeight + rowCount * MultiRowAddTitleHeight;
			layoutElement.minHeight = height;
		}
	}
}
