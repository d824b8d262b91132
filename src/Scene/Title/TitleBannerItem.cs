/*
 * Displays one banner. Set stores the info and downloads its image with WWW, assigning the texture
 * only when no error is reported. A click opens the link only when it starts with "http".
 */
using Minerel.GUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.Title
{

	public class TitleBannerItem : MonoBehaviour
	{
		TitleBannerInfo Info;

		[SerializeField]
		private Button bannerButton;

		[SerializeField]
		private RawImage bannerImage;

		// Use this for initialization
		void Start()
		{
			bannerButton.OnOneClick(() =>
			{
				// Links with any other prefix are ignored on click.
				if (Info != null && Info.actionScheme.StartsWith("http"))
				{
					Application.OpenURL(Info.actionScheme);
				}
			});
		}

		public void Set(TitleBannerInfo info)
		{
			if (info == null) return;
			Info = info;
			StartCoroutine(GetImage(Info.iconResourcePath));
		}

		private IEnumerator GetImage(string imageUrl)
		{
			// The using block disposes the request after the texture has been taken.
			using (WWW www = new WWW(imageUrl))
			{
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					bannerImage.texture = www.textureNonReadable;
				}
			}
		}
	}

}
