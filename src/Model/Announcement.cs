/*
 * Keeps announcement state in player prefs. One entry is a JSON list of read announcement ids. The
 * other is a Unix time before which the announcement signboard stays skipped. Read ids go through
 * JsonUtility wrapped in AnnouncementReadEntity, because JsonUtility needs an object rather than a
 * bare list at the root. AnnouncementContents and AnnouncementContent hold the announcement data
 * itself.
 */
using System;
using System.Collections.Generic;
using Const = Minerel.Manager.SharedConstants;
using UnityEngine;

namespace Minerel.Model
{
    [Serializable]
    public class AnnouncementReadEntity
    {
        public List<int> ids;
    }

    public static class Announcement
    {
        public enum PageType
        {
            Index,
            IndexCategory,
            Show,
        }

        private static string ReadIdJson
        {
            set { PrefUtil.SetString("AnnouncementReadIdJson", value); }
            get { return PrefUtil.GetString("AnnouncementReadIdJson"); }
        }
        
        private static long NextDisplay
        {
            set { PrefUtil.SetLong("AnnouncementNextDisplay", value); }
            // Defaults to 0, so the skip counts as expired until UpdateDisplaySkip is first
            // called.
            get { return PrefUtil.GetLong("AnnouncementNextDisplay", 0L); }
        }

        /// <summary>
        /// NextDate displayを更新します
        /// 時刻は翌日AM00:00 時刻
        /// </summary>
        public static void UpdateDisplaySkip()
        {
            // Example: called at 15:00 on one day, this stores the next day's 00:00 local time.
            var datetime = DateTime.Today.AddDays(1);
            datetime = new DateTime(datetime.Year, datetime.Month, datetime.Day, 0, 0, 0, DateTimeKind.Local);
            NextDisplay = TimeUtil.ToUnixTime(datetime);
        }

        /// <summary>
        /// お知らせの表示スキップ時間を超えたかどうか（看板表示の場合のみ使用）
        /// </summary>
        /// <returns>true:超えた false:超えてない</returns>
        public static bool IsDisplaySkipExpired()
        {
            return NextDisplay < TimeUtil.ToUnixTime(DateTime.UtcNow);
        }

        public static void UpdateReadIdJson(int saveId)
        {
            var entity = GetAnnouncementReadIds();
            // An id already present is neither added again nor written back.
            if (entity.ids.Contains(saveId))
                return;
            entity.ids.Add(saveId);
            ReadIdJson = JsonUtility.ToJson(entity);
        }

        private static AnnouncementReadEntity GetAnnouncementReadIds()
        {
            // Each call parses the prefs string again. If parsing yields null, a fresh empty list
            // stands in.
            var entity = JsonUtility.FromJson<AnnouncementReadEntity>(ReadIdJson);
            if (entity == null)
            {
                entity = new AnnouncementReadEntity();
                entity.ids = new List<int>();
            }
            return entity;
        }

        /// <summary>
        /// Returns the parsed list when it is non-empty, otherwise a new empty list. Either way it
        /// is a fresh object, so changes to it are not saved.
        /// </summary>
        public static List<int> GetAnnouncementReadIdsList()
        {
            var ids = GetAnnouncementReadIds();
            if (ids.ids.Count != 0)
                return ids.ids;
            return new List<int>();
        }

        public static List<int> GetAnnouncementReadIdList()
        {
            return GetAnnouncementReadIds().ids;
        }

        /// <summary>
        /// NextDateをリセットします
        /// </summary>
        public static void ResetNextDisplayDate()
        {
            // A zero stamp makes IsDisplaySkipExpired return true on the next check.
            NextDisplay = 0L;
        }
    }

    public class AnnouncementContents
    {
        public List<AnnouncementContent> announcements { get; set; }
    }

    public class AnnouncementContent
    {
        public int id;
        public string category;
        public string title;
        public string bannerImagePath = string.Empty;
        public string content;
        public int priority;
        public int startAt;
    }
}
