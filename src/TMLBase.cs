/*
 * Builds a scrollable page from bracket-tag markup by splitting the source into plain text and
 * tags and instantiating one prefab per piece under parent. Each tag's name='value' attributes are
 * parsed and applied: text, heading size, alignment, image source and scale, and click actions
 * that play a voice, follow a link or scroll to a named anchor. Web images load in a coroutine and
 * are cached by path, so their scale is applied only once the download finishes; local images load
 * at once. Static helpers turn "help/" links into Help master rows, preferring a category and
 * order match over a plain id match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Scene;
using System.Text.RegularExpressions;
using Minerel.Manager;
using Minerel.GUI;
using Minerel.Model.Master;
using System.Linq;
using Minerel.Dialog;
using UniRx;

namespace Minerel
{
	public partial class TMLBase : MonoBehaviour
	{
		/// <summary>
		/// Announcement Tag
		/// </summary>
		public const string DelimitAllTagNameVerticalBar = "imageweb|imagelocal|button|move|div|h";
		public const string TagNameImageWeb = "imageweb";
		public const string TagNameImageLocal = "imagelocal";
		public const string TagNameButton = "button";
		public const string TagNameMove = "move";
		public const string TagNameDiv = "div";
		public const string TagNameH = "h";

		/// <summary>
		/// Alternation used by GetTagText to find attributes; each match is the whole name='value'
		/// pair, which consumers strip back to the value.
		/// </summary>
		public const string DelimitAllAttributeNameVerticalBar = "text|link|align|imageweb|imagelocal|move|id|scale|voice";
		public const string AttributeText = "text";
		public const string AttributeLink = "link";
		public const string AttributeAlign = "align";
		public const string AttributeImageWeb = "imageweb";
		public const string AttributeImageLocal = "imagelocal";
		public const string AttributeMove = "move";
		public const string AttributeId = "id";
		public const string AttributeImageScale = "scale";
		public const string AttributeVoice = "voice";

		/// <summary>
		/// TextTag
		/// </summary>
		public const string TagNewLine = "<br>";

		/// <summary>
		/// Marker that GetHelpData requires in a link and then removes.
		/// </summary>
		private const string helpLinkTag = "help/";
		/// <summary>
		/// Added above the first text-like block and below a block that is the last split element.
		/// </summary>
		private const int divTextPaddingTop = 40;
		private const int divTextPaddingBottom = 40;
		private const float widthOffsetForChromaPack = 1.5f;

		[SerializeField]
		private ScrollRect scrollRect;

		[SerializeField]
		protected GameObject parent;

		[SerializeField]
		private GameObject imageObject;
		[SerializeField]
		private GameObject imageObjectForChromaPack;

		[SerializeField]
		private GameObject buttonObject;

		[SerializeField]
		private GameObject divTextObject;

		/// <summary>
		/// Minimum width given to every text, div and h block so they fill the content area.
		/// </summary>
		[SerializeField]
		private int contentWidth = 0;

		/// <summary>
		/// Sprites downloaded by GetImageFromAsset, keyed by the path relative to the static
		/// server, kept for the component's lifetime.
		/// </summary>
		private Dictionary<string, Sprite> cachedSprites = new Dictionary<string, Sprite>();

		/// <summary>
		/// Appends to parent without removing earlier children; Destory clears them.
		/// showAfterAuthContent gates in-app links and non-http buttons.
		/// </summary>
		public virtual void InitContent(string announcementContent, bool showAfterAuthContent)
		{
			if (string.IsNullOrEmpty(announcementContent))
			{
				return;
			}

			int loopCounter = 0;
			int textLoopCounter = 0;
			// Because the split pattern has a capture group, tags stay in the array between text
			// runs: "Hi[div text='A']Bye" gives ["Hi", "[div text='A']", "Bye"].
			string[] lineTextArray = GetLineTextArray(announcementContent);

			foreach (var element in lineTextArray)
			{
				// Empty or newline-only pieces (for example between two adjacent tags) are skipped
				// but still counted, so the parity of loopCounter stays aligned with the array
				// index.
				if (element == string.Empty || element == "\n" || element == "\r\n")
				{
					loopCounter++;
					continue;
				}

				// Even indices are text between tags and odd indices are tags, as Regex.Split
				// alternates them.
				if (loopCounter % 2 == 0)
				{
					GameObject textComponent = GameObjectUtil.Instantiate(this.divTextObject, this.parent.transform, null);
					var layoutElement = textComponent.GetComponent<LayoutElement>();
					layoutElement.minWidth = this.contentWidth;
					SetTextPadding(loopCounter, textComponent, lineTextArray.Length, textLoopCounter);
					textLoopCounter++;
					Text text = textComponent.GetComponentInChildren<Text>();
					text.text = element;
				}
				else
				{
					#region [button]
					if (element.Contains("[button"))
					{
						// Before consent, a button is created only when the tag text contains
						// "http" somewhere; the counter is still advanced to keep parity.
						if (!showAfterAuthContent && (element.IndexOf("http") == -1))
						{
							loopCounter++;
							continue;
						}

						GameObject buttonObj = GameObjectUtil.Instantiate(this.buttonObject, this.parent.transform, null);
						Text text = buttonObj.transform.FindChild("Text").GetComponent<Text>();
						MatchCollection mc = GetTagText(element);
						string voiceTag = string.Empty;
						string linkTag = string.Empty;
						foreach (System.Text.RegularExpressions.Match m in mc)
						{
							SetAttributeText(text, m.Value);
							if (m.Value.StartsWith("voice="))
							{
								voiceTag = m.Value;
							}
							if (m.Value.StartsWith("link="))
							{
								linkTag = m.Value;
							}
						}
						// Empty tag strings make the Get helpers return null, so a click handler
						// is attached only when at least one of voice or link is present.
						if (!string.IsNullOrEmpty(voiceTag) || !string.IsNullOrEmpty(linkTag))
						{
							SetButtonAction(buttonObj, GetButtonAttributeVoice(voiceTag), GetButtonAttributeLink(linkTag, showAfterAuthContent));
						}
					}
					#endregion

					#region [imageweb]
					if (element.Contains("[imageweb"))
					{
						GameObject imageObj = GameObjectUtil.Instantiate(this.imageObject, this.parent.transform, null);
						MatchCollection resultMatches = GetTagText(element);
						string imageTag = string.Empty;
						string scaleTag = string.Empty;
						string voiceTag = string.Empty;
						string linkTag = string.Empty;
						foreach (System.Text.RegularExpressions.Match m in resultMatches)
						{
							if (m.Value.StartsWith("imageweb="))
							{
								imageTag = m.Value.Replace("imageweb=", string.Empty).Trim('\'');
							}
							if (m.Value.StartsWith("scale="))
							{
								scaleTag = m.Value;
							}
							if (m.Value.StartsWith("voice="))
							{
								voiceTag = m.Value;
							}
							if (m.Value.StartsWith("link="))
							{
								linkTag = m.Value;
							}
							SetButtonAttributeMove(imageObj, m.Value);
						}
						if (!string.IsNullOrEmpty(voiceTag) || !string.IsNullOrEmpty(linkTag))
						{
							SetButtonAction(imageObj, GetButtonAttributeVoice(voiceTag), GetButtonAttributeLink(linkTag, showAfterAuthContent));
						}
						Image image = imageObj.GetComponent<Image>();
						// Scale is applied in the callback because the web image's size is known
						// only after download; on a failed download the callback never runs and no
						// scale is set.
						this.StartCoroutine(GetImageFromAsset(imageTag, image, (scale) =>
						{
							SetImageScale(scaleTag, imageObj, scale);
						}));
					}
					#endregion

					#region [imagelocal]
					// Scale is handled inside the loop with originSize, which only the imagelocal
					// attribute sets, so scale takes effect only when it comes after imagelocal in
					// the tag; GetImageFromLocal otherwise resets the preferred size.
					if (element.Contains("[imagelocal"))
					{
						GameObject imageObj = GameObjectUtil.Instantiate(this.imageObjectForChromaPack, this.parent.transform, null);
						MatchCollection resultMatches = GetTagText(element);
						var originSize = Vector2.one;
						string voiceTag = string.Empty;
						string linkTag = string.Empty;
						foreach (System.Text.RegularExpressions.Match m in resultMatches)
						{
							if (m.Value.StartsWith("imagelocal="))
							{
								var imageTag = m.Value.Replace("imagelocal=", string.Empty).Trim('\'');
								var image = imageObj.GetComponent<Image>();
								GetImageFromLocal(imageTag, image, out originSize);
							}
							SetImageScale(m.Value, imageObj, originSize);
							if (m.Value.StartsWith("voice="))
							{
								voiceTag = m.Value;
							}
							if (m.Value.StartsWith("link="))
							{
								linkTag = m.Value;
							}
							SetButtonAttributeMove(imageObj, m.Value);
						}
						if (!string.IsNullOrEmpty(voiceTag) || !string.IsNullOrEmpty(linkTag))
						{
							SetButtonAction(imageObj, GetButtonAttributeVoice(voiceTag), GetButtonAttributeLink(linkTag, showAfterAuthContent));
						}
					}
					#endregion

					#region [div]
					// Like plain text but attributes may add alignment, a move target on the inner
					// Text and a click action on the whole block.
					if (element.Contains("[div"))
					{
						GameObject textComponent = GameObjectUtil.Instantiate(this.divTextObject, this.parent.transform, null);
						var layoutElement = textComponent.GetComponent<LayoutElement>();
						layoutElement.minWidth = this.contentWidth;
						SetTextPadding(loopCounter, textComponent, lineTextArray.Length, textLoopCounter);
						textLoopCounter++;
						Text text = textComponent.GetComponentInChildren<Text>();
						var layoutGroup = textComponent.GetComponent<VerticalLayoutGroup>();
						MatchCollection mc = GetTagText(element);
						string voiceTag = string.Empty;
						string linkTag = string.Empty;
						foreach (System.Text.RegularExpressions.Match m in mc)
						{
							SetAttributeText(text, m.Value);
							if (m.Value.StartsWith("voice="))
							{
								voiceTag = m.Value;
							}
							if (m.Value.StartsWith("link="))
							{
								linkTag = m.Value;
							}
							SetButtonAttributeMove(text.gameObject, m.Value);
							SetAlignment(layoutGroup, text, m.Value);
						}
						if (!string.IsNullOrEmpty(voiceTag) || !string.IsNullOrEmpty(linkTag))
						{
							SetButtonAction(textComponent, GetButtonAttributeVoice(voiceTag), GetButtonAttributeLink(linkTag, showAfterAuthContent));
						}
					}
					#endregion

					#region [div h]
					// Any tag starting with "[h" lands here; the text comes from its text
					// attribute and the font size from the digit after h.
					if (element.Contains("[" + TagNameH))
					{
						GameObject textComponent = GameObjectUtil.Instantiate(this.divTextObject, this.parent.transform, null);
						var layoutElement = textComponent.GetComponent<LayoutElement>();
						layoutElement.minWidth = this.contentWidth;
						SetTextPadding(loopCounter, textComponent, lineTextArray.Length, textLoopCounter);
						textLoopCounter++;
						Text text = textComponent.GetComponentInChildren<Text>();
						MatchCollection mc = GetTagText(element);
						foreach (System.Text.RegularExpressions.Match m in mc)
						{
							SetAttributeText(text, m.Value);
						}
						text.fontSize = GetHtagFontSize(element);                        
					}
					#endregion

					#region [move]
					// A move tag renders nothing visible; it leaves an empty RectTransform named
					// by id as a scroll target for move= attributes.
					if (element.Contains("[move"))
					{
						MatchCollection mc = GetTagText(element);
						foreach (System.Text.RegularExpressions.Match m in mc)
						{
							if (m.Value.StartsWith("id="))
							{
								string moveName = m.Value.Replace("id=", string.Empty).Trim('\'');
								GameObject move = new GameObject(moveName);
								move.transform.parent = this.parent.transform;
								move.AddComponent<RectTransform>();
							}
						}
					}
					#endregion
				}

				// Counts every element, including tags and text, so SetTextPadding can tell
				// whether the current one is last.
				loopCounter++;
			}

			// スクロールを画面上部に戻す
			this.scrollRect.verticalNormalizedPosition = 1;
		}

		/// <summary>
		/// Tag名で分割したテキスト配列を取得する
		/// </summary>
		private string[] GetLineTextArray(string text)
		{
			// Commas are removed from the whole source before splitting, so no text or attribute
			// value can keep a comma.
			text = text.Replace(",", string.Empty);
			// The lazy .*? stops at the first ']', so a tag ends at its first closing bracket.
			return Regex.Split(text, @"(\[(?:" + DelimitAllTagNameVerticalBar + @").*?\])");
		}

		/// <summary>
		/// テキストのPaddingを設定する
		/// </summary>
		private void SetTextPadding(int loopCounter, GameObject bodyTextObject, int arrayLength, int textLoopCounter)
		{
			// True only for the final split element, e.g. index 4 of a 5-element array.
			var textPaddingBottom = loopCounter + 1 >= arrayLength;
			// textLoopCounter counts text-like blocks already created, so only the first gets top
			// padding.
			var textPaddingTop = textLoopCounter == 0;
			var layoutGroup = bodyTextObject.GetComponent<VerticalLayoutGroup>();

			if (textPaddingBottom)
			{
				layoutGroup.padding.bottom = divTextPaddingBottom;
			}
			if (textPaddingTop)
			{
				layoutGroup.padding.top = divTextPaddingTop;
			}
		}

		private MatchCollection GetTagText(string bodyText)
		{
			// Strips "[name " (tag name plus one space) so only the attribute list is left for
			// matching.
			Regex rTagOnly = new Regex(@"\[(?:" + DelimitAllTagNameVerticalBar + ") ");
			Regex rAttribute = new Regex(@"(" + DelimitAllAttributeNameVerticalBar + ")='.*?'");

			string tagRemovedText = rTagOnly.Replace(bodyText, string.Empty);
			// Every ']' is removed, both the tag's closer and any inside values.
			tagRemovedText = tagRemovedText.Replace("]", string.Empty);
			return rAttribute.Matches(tagRemovedText);
		}

		private int GetHtagFontSize(string bodyText)
		{
			// h1 gives 34, h2 30, h3 26; any other h tag also gets 26.
			if (bodyText.Contains("[h1"))
			{
				return 34;
			}
			if (bodyText.Contains("[h2"))
			{
				return 30;
			}
			if (bodyText.Contains("[h3"))
			{
				return 26;
			}

			return 26;
		}

		/// <summary>
		/// Only the exact words center, right and left are recognised; anything else maps to
		/// UpperLeft.
		/// </summary>
		private TextAnchor GetTextAnchor(string linkTextAlign)
		{
			if (linkTextAlign == "center")
			{
				return TextAnchor.UpperCenter;
			}
			else if (linkTextAlign == "right")
			{
				return TextAnchor.UpperRight;
			}
			else if (linkTextAlign == "left")
			{
				return TextAnchor.UpperLeft;
			}

			return TextAnchor.UpperLeft;
		}

		/// <summary>
		/// Values use &lt;br&gt; for line breaks, e.g. text='A&lt;br&gt;B' shows A and B on two
		/// lines.
		/// </summary>
		private void SetAttributeText(Text targetText, string element)
		{
			if (element.StartsWith("text=") && targetText != null)
			{
				string linkText = element.Replace("text=", string.Empty).Trim('\'');
				if (linkText.Contains(TagNewLine))
				{
					linkText = linkText.Replace(TagNewLine, "\n");
				}
				targetText.text = linkText;
			}
		}

		private void SetAlignment(LayoutGroup layoutGroup, Text textComponent, string element)
		{
			// The whole match string, such as "text='A'", never equals a direction, so this sets
			// UpperLeft; only an align= match then sets another anchor on both the group and the
			// text.
			layoutGroup.childAlignment = this.GetTextAnchor(element);
			if (element.StartsWith("align="))
			{
				string linkTextAlign = element.Replace("align=", string.Empty).Trim('\'');
				layoutGroup.childAlignment = GetTextAnchor(linkTextAlign);
				textComponent.alignment = GetTextAnchor(linkTextAlign);
			}
		}

		/// <summary>
		/// Adds a Button to objects that lack one, so images and text blocks become clickable.
		/// </summary>
		private void SetButtonAction(GameObject buttonObj, Action voiceAction, Action linkAction)
		{
			if (buttonObj == null)
			{
				return;
			}

			var button = buttonObj.GetComponent<Button>();
			if (button == null)
			{
				button = buttonObj.AddComponent<Button>();
			}

			/*
             * ボタンバグ(二重送信)回避のため、ボタンのイベントが終了したタイミングでの再クリックは
             * 不可にするmethod
             */
			ButtonExtensions.OnOneClick(button, () =>
			{
				//TMLコンテンツのボタン音を再生,話しかける
				if (voiceAction != null)
				{
					// Any voice already playing is stopped first so clicks do not overlap voices.
					AudioManager.I.StopVoice();
					voiceAction();
				}
				// ボタンのみの場合はSEを再生
				else
				{
					// Sound effect 6 plays only when there is no voice action, even for link-only
					// buttons.
					AudioManager.I.PlaySe(6);
				}

				//TMLコンテンツのボタンにlinkが適用されている場合，指定先に遷移
				if (linkAction != null)
				{
					linkAction();
				}
			});
		}

		/// <summary>
		/// Expects voice='characterId/name', e.g. voice='12/greet' plays "greet" for character 12.
		/// </summary>
		private Action GetButtonAttributeVoice(string element)
		{
			if (!element.StartsWith("voice="))
			{
				return null;
			}

			string voiceTextUrl = element.Replace("voice=", string.Empty).Trim('\'');

			// 不適切な形式の場合は再生させず戻す
			string[] separateText = voiceTextUrl.Split('/');
			// A value without a '/' returns null, so no voice plays.
			if (separateText.Length < 2)
			{
				return null;
			}
			int characterId = -1;
			// int.TryParse writes 0 on failure, so a non-numeric id becomes character 0; only an
			// explicit negative number is rejected.
			int.TryParse(separateText[0], out characterId);
			if (characterId < 0)
			{
				return null;
			}

			// separateText is captured, so the split value is read again at click time.
			return () =>
			{
				AudioManager.I.PlayVoiceProfile(characterId, separateText[1], false);
			};
		}

		/// <summary>
		/// Returns null for an absent attribute, and before consent for anything that is not an
		/// http link.
		/// </summary>
		private Action GetButtonAttributeLink(string element, bool showAfterAuthContent)
		{
			if (!element.StartsWith("link="))
			{
				return null;
			}

			// Values starting with "http" go to the browser; those starting with "help" open the
			// help scene; anything else is treated as a scene path.
			string linkTextUrl = element.Replace("link=", string.Empty).Trim('\'');

			// NOTE: HTTPではない遷移し先かつ規約未同意の場合は何もしない
			if (!showAfterAuthContent && !linkTextUrl.StartsWith("http"))
			{
				return null;
			}

			return () =>
			{
				//リンクがhttpから始まる場合ダイアログを開いて Safariで開くようにシステムのダイアログを開く
				if (linkTextUrl.StartsWith("http"))
				{
					// NOTE: 外部遷移に関してはこのタイミングにダイアログを生成する
					// DialogMask有りだと制御が煩雑になる上に溜め込んだDialogを用意に吹き飛ばせていいのかが怪しい
					var argumentOpenDialog = new OkCancelDialog.Argument()
					{
						title = Localize.I.Get("ExternalSiteDialogTitle"),
						description = Localize.I.Get("ExternalSiteDialogContent"),
						okButton = new OkCancelDialog.ButtonParameter()
						{
							color = OkCancelDialog.ButtonColor.Yellow,
							text = Localize.I.Get("ExternalSiteButtonOK"),
							se = "se_006"
						},
						cancelButton = new OkCancelDialog.ButtonParameter()
						{
							color = OkCancelDialog.ButtonColor.White,
							text = Localize.I.Get("ExternalSiteButtonCancel"),
							se = "se_004"
						}
					};

					// The URL opens only when the dialog reports true for OK; cancelling does
					// nothing.
					OkCancelDialog.OpenAsObservable(argumentOpenDialog, true).Subscribe(result =>
					{
						if (result)
						{
							Application.OpenURL (linkTextUrl);
						}
					});
					return;
				}
				// プレイ中のみ処理するべきコンテンツ示す
				else if (showAfterAuthContent)
				{
					//次画面がヘルプだったら戻り先取得のためAdd
					if (linkTextUrl.StartsWith("help"))
					{
						// Loaded additively, with isBackNonHelpScene set, so the current scene
						// stays underneath.
						var argument = new HelpScene.Argument();
						argument.link = linkTextUrl;
						argument.isBackNonHelpScene = true;
						HelpScene.ChangeScene(argument, SceneOption.Additive);
					}
					else
					{
						// Any other non-http value is passed as a scene path unchanged.
						SceneUtility.ChangeSceneByPath(linkTextUrl);
					}
				}
			};
		}

		/// <summary>
		/// Makes the object scroll the view to the child of parent named by move= when clicked.
		/// </summary>
		private void SetButtonAttributeMove(GameObject addButtonTarget, string element)
		{
			if (element.StartsWith("move=") && addButtonTarget != null)
			{
				string moveName = element.Replace("move=", string.Empty).Trim('\'');

				Button button = addButtonTarget.GetComponent<Button>();
				if (button == null)
				{
					button = addButtonTarget.AddComponent<Button>();
				}
				button.OnOneClick(() =>
				{
					// FindChild looks only at direct children of parent, where the move tags put
					// their anchors.
					var moveTarget = this.parent.transform.FindChild(moveName) as RectTransform;
					if (null != moveTarget)
					{
						// スクロール領域の高さ分を上下から排除した top=1~down=0のスケールで計測する
						// なので0~1でRerative座標を出す
						float scrollRectHeight = this.scrollRect.GetComponent<RectTransform>().sizeDelta.y;
						float parentObjectHeight = Mathf.Abs(this.parent.GetComponent<RectTransform>().sizeDelta.y);
						// Example: content 2000 high, view 500, target at y=-750 gives 750/1500 =
						// 0.5.
						float relative = Mathf.Abs(moveTarget.localPosition.y / (parentObjectHeight - scrollRectHeight));

						// Normalized 1 is the top, so 1 - 0.5 scrolls halfway; the clamp holds
						// targets past the end at 0 or 1.
						this.scrollRect.verticalNormalizedPosition = Mathf.Clamp(1.0f - relative, 0.0f, 1.0f);
					}
				});
			}
		}

		private IEnumerator GetImageFromAsset(string imageUrl, Image image, Action<Vector2> OnCompleted)
		{
			string imageServerUrl = GameDefine.StaticServerUrl;

			// A cached sprite skips the download and goes straight to sizing.
			var sprite = cachedSprites.Get(imageUrl);
			if (sprite == null)
			{
				using (var www = new WWW(imageServerUrl + imageUrl))
				{
					yield return www;
					if (string.IsNullOrEmpty(www.error))
					{
						// Clamp stops edge pixels wrapping; the sprite covers the whole texture
						// with a centred pivot.
						var texture = www.textureNonReadable;
						texture.wrapMode = TextureWrapMode.Clamp;
						sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
						cachedSprites.Cache(imageUrl, sprite);
					}
					else
					{
						// On a network error the image is left untouched and OnCompleted is not
						// called.
						yield break;
					}
				}
			}

			image.sprite = sprite;
			image.SetNativeSize();
			var layout = image.gameObject.GetComponent<LayoutElement>();
			if (layout == null)
			{
				layout = image.gameObject.AddComponent<LayoutElement>();
			}
			//最初は画像のサイズをPreferredSizeにして渡す
			layout.preferredWidth = image.sprite.texture.width;
			layout.preferredHeight = image.sprite.texture.height;
			// Passes the texture's pixel size, which SetImageScale multiplies by the scale value.
			OnCompleted(new Vector2(sprite.texture.width, sprite.texture.height));

		}

		private void GetImageFromLocal(string imagePath, Image image, out Vector2 originSize)
		{
			// A missing sprite leaves the image as it is and the size at one pixel.
			originSize = Vector2.one;
			// The path is passed as given to the resource manager.
			var sprite = PersistentSingleton<ResourceManager>.I.LoadObject<Sprite>(imagePath);
			if (sprite == null)
			{
				return;
			}

			image.sprite = sprite;
			image.SetNativeSize();
			var layout = image.gameObject.GetComponent<LayoutElement>();
			if (layout == null)
			{
				layout = image.gameObject.AddComponent<LayoutElement>();
			}
			layout.preferredWidth = sprite.texture.width;
			layout.preferredHeight = sprite.texture.height;
			originSize = new Vector2(sprite.texture.width, sprite.texture.height);
		}

		private void SetImageScale(string element, GameObject imageObj, Vector2 originSize)
		{
			if (!element.StartsWith("scale=") || imageObj == null)
			{
				return;
			}
			// A scale attribute with an empty value changes nothing.
			string scaleText = element.Replace("scale=", string.Empty).Trim('\'');
			if (string.IsNullOrEmpty(scaleText))
			{
				return;
			}

			float scaleParam = 1.0f;
			// float.TryParse writes 0 on failure, so an unparsable scale gives a preferred size of
			// zero.
			float.TryParse(scaleText, out scaleParam);

			var layout = imageObj.GetComponent<LayoutElement>();
			if (layout == null)
			{
				layout = imageObj.AddComponent<LayoutElement>();
			}
			// Example: a 200x100 image with scale='0.5' becomes 100x50.
			layout.preferredWidth = originSize.x * scaleParam;
			layout.preferredHeight = originSize.y * scaleParam;
		}

		public void Destory()
		{
			// Unity's Destroy completes at the end of the frame, so IsContentExist still counts
			// these children until then.
			foreach (Transform child in this.parent.transform)
			{
				Destroy(child.gameObject);
			}
		}

		public bool IsContentExist()
		{
			// True when anything, including a move anchor, has been created under parent.
			return 0 < this.parent.transform.childCount;
		}

		/// <summary>
		/// linkからヘルプデータにアクセスできるIdを取得
		/// /help/{0}/{1}/{2}のような形式で受け取る
		/// 取得できないなら-1
		/// </summary>
		public static int[] GetHelpIds(string link)
		{
			// The returned array is always [helpId, categoryId, orderId], with -1 where the link
			// gives no value.
			var helpId = -1;
			var categoryId = -1;
			var orderId = -1;
			GetHelpData(link, out helpId, out categoryId, out orderId);

			return new int[]
			{
				helpId, categoryId, orderId,
			};
		}

		/// <summary>
		/// linkからヘルプデータの取得を試みる
		/// 存在するならデータを取得できるヘルプデータを、対応するデータが無いならnullを返す
		/// </summary>
		public static Help GetHelpData(string link)
		{
			var helpId = -1;
			var categoryId = -1;
			var orderId = -1;
			return GetHelpData(link, out helpId, out categoryId, out orderId);
		}

		/// <summary>
		/// linkからヘルプデータに変換を試みる
		/// </summary>
		/// <param name="link">遷移リンク</param>
		/// <param name="outHelpId">取得できたヘルプId 取得できないなら-1が入る</param>
		/// <param name="outCategoryId">取得できたカテゴリId 取得できないなら-1が入る</param>
		/// <param name="outOrderId">取得できたヘルプのかかれた順番 取得できないなら-1が入る</param>
		/// <returns>存在するならデータを取得できるヘルプデータを、対応するデータが無いならnullを返す</returns>
		private static Help GetHelpData(string link, out int outHelpId, out int outCategoryId, out int outOrderId)
		{
			outHelpId = -1;
			outCategoryId = -1;
			outOrderId = -1;

			// A link without "help/" gives null with all ids at -1.
			if (string.IsNullOrEmpty(link) || !link.Contains(helpLinkTag))
			{
				return null;
			}

			// Every "help/" in the link is removed, so "/help/3/2/1" becomes "/3/2/1" and its
			// leading slash is trimmed before splitting so ids[0] holds the help id.
			link = link.Replace(helpLinkTag, string.Empty);
			var ids = link.TrimStart('/').Split('/');
			// A missing segment gives -1, but TryParseStringToInt gives 0 for a present
			// non-numeric segment.
			var helpId = ids.Length <= 0 ? -1 : TryParseStringToInt(ids[0]);
			var categoryId = ids.Length <= 1 ? -1 : TryParseStringToInt(ids[1]);
			var orderId = ids.Length <= 2 ? -1 : TryParseStringToInt(ids[2]);

			outHelpId = helpId;
			outCategoryId = categoryId;
			outOrderId = orderId;

			// 一件特定できるものを見つける
			var helpData = orderId < 0 ? null : Manager.Master.Help.Where(a => a.categoryId == categoryId).FirstOrDefault(a => a.order == orderId);
			if (helpData != null)
			{
				return helpData;
			}

			// 一件特定できるものを見つける
			helpData = helpId < 0 ? null : Manager.Master.Help.FirstOrDefault(a => a.id == helpId);
			if (helpData != null)
			{
				return helpData;
			}

			// 遷移情報が概形をなしていない場合, nullを返す
			return null;
		}

		private static int TryParseStringToInt(string seed)
		{
			// int.TryParse overwrites the -1 with 0 when parsing fails, so only a missing value
			// keeps -1.
			int result = -1;
			int.TryParse(seed, out result);
			return result;
		}
	}
}
