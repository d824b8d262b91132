/*
 * Supplies the current time, shifted to a given reference time once Sync has been called. Sync
 * stores the reference together with the realtime clock reading at that moment. From then on, Now
 * advances the reference by the elapsed realtime instead of reading the device clock.
 */
using System;

using UnityEngine;

namespace Minerel.Manager
{
    public static class TimeManager
    {
        static DateTime dateTime;
        static float syncedAt;
        static bool isSynced;

        /// <summary>
        /// 現在のユーザーの時刻
        /// </summary>
        public static DateTime Now
        {
            get
            {
                if (isSynced)
                {
                    return SyncedTime;
                }
                else
                {
                    return DateTime.Now;
                }
            }
        }

        /// <summary>
        /// 同期した時刻
        /// </summary>
        static DateTime SyncedTime
        {
            get
            {
                // Example: if synced to 10:00:00 when realtimeSinceStartup was 50, a read at 80
                // gives 10:00:30.
                return dateTime.AddSeconds(Time.realtimeSinceStartup - syncedAt);
            }
        }

        public static long ClientTimeStamp
        {
            get
            {
                return Now.ToUnixTime();
            }
        }

        public static void Sync(long timestamp)
        {
            Sync(timestamp.FromUnixTime());
        }

        public static void Sync(DateTime time)
        {
            // Each call replaces the earlier reference point, and there is no way here to return
            // to the device clock.
            dateTime = time;
            syncedAt = Time.realtimeSinceStartup;
            isSynced = true;
            Debug.Log("[TimeManager] DateTime synced");
        }

        public static void ShowSyncedDateTime()
        {
            if (!isSynced)
            {
                Debug.Log("[TimeManager] DateTime is not synced");
                return;
            }
            Debug.Log("[TimeManager] Synced DataTime : " + SyncedTime);
        }
    }
}
