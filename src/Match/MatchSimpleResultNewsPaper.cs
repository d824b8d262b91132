/*
 * Fills a result newspaper panel with a title, body text and up to one sprite per character image
 * slot. It also wires the next button to an optional completion callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Match
{
	public class MatchSimpleResultNewsPaper : MonoBehaviour 
	{
	    [SerializeField]
	    private Image[] charaImgs = null;
		[SerializeField]
		private Text contentTex=null;
		[SerializeField]
		private Text titleTex=null;
	    [SerializeField]
	    private Button nextBtn=null;


		/// <summary>
		/// 記事を投稿する
		/// </summary>
		/// <param name="title"></param>
		/// <param name="content"></param>
		/// <param name="sprites"></param>
		/// <param name="completeAct"></param>
		public void Init(string title,string content, Sprite[] sprites , Action completeAct=null)
		{
			titleTex.text = title;
			contentTex.text = content;
		    if (sprites != null)
		    {
		        // Sprites beyond the number of image slots are dropped. Slots beyond the given
		        // sprites keep whatever sprite they already had.
		        for (int i = 0; i < sprites.Length; i++)
		        {
		            if (i < charaImgs.Length)
		            {
		                charaImgs[i].sprite = sprites[i];
		            }
		        }
		    }
	            

	        // The listener is added, not replaced, so each Init call on the same instance adds one
	        // more callback that runs on every click.
	        nextBtn.onClick.AddListener(() =>
		    {
		        if (completeAct != null)
		            completeAct();
		    });
		}
	}
}
