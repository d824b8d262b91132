/*
 * A ScriptableObject asset, loaded once on first access from "UI/GachaNotice" through
 * ResourceManager. It maps each rarity to a weighted list of notice effects, and GetNoticeType
 * draws one of them at random by weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Minerel.Scene
{
	public class GachaNotice : ScriptableObject
	{
		public enum NoticeType
		{
			None,
			FallingStar,
			FallingStars,
			Fluff,
			Cat,
			Rocket
		}

		[Serializable]
		public class NoticeWeight
		{
			public NoticeType noticeType;
			public int weight;
		}
 
		[Serializable]
		public class Notice
		{
			public RarityEnum rarity;
			public List<NoticeWeight> weight;
		}

		[SerializeField] private List<Notice> notices;

		private static GachaNotice instance;
		public static GachaNotice I
		{
			get
			{
				if(instance == null)
				{
					instance = ResourceManager.I.LoadObject<GachaNotice>("UI/GachaNotice");
				}

				return instance;
			}
		}

		/// <summary>
		/// レアリティに応じたConditionでキャラを取得した時に表示する演出を返す
		/// </summary>
		/// <param name="rarity"></param>
		/// <returns></returns>
		public NoticeType GetNoticeType(int rarity)
		{
			// A rarity with no entry gives None. If several entries share a rarity, Find takes the
			// first.
			var notice = notices.Find(a => (int)a.rarity == rarity);
			if(notice == null)
			{
				return NoticeType.None;
			}

			// Each weight is expanded into that many list entries. For example, FallingStar with
			// weight 3 and Cat with weight 1 give four entries, so FallingStar is chosen 3 times
			// in 4.
			var list = new List<NoticeType>();
			foreach(var item in notice.weight)
			{
				for(int i = 0; i < item.weight; i++)
				{
					list.Add(item.noticeType);
				}
			}

			// The integer overload of Random.Range excludes its upper bound, so every index from 0
			// to Count-1 can be drawn.
			return list[Random.Range(0, list.Count)];
		}
	}
}
