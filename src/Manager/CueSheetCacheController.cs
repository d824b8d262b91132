using System;
using System.Collections.Generic;
using System.Text;

namespace Minerel.Manager
{
    /// <summary>
    /// CueSheetのキャッシュを管理するコントローラクラス
    /// </summary>
    public class CueSheetCacheController
    {
        /// <summary>
        /// Upper bound on cached sheets; Shrink runs after every Add, so the list holds at most
        /// this many plus one only between the append and the trim.
        /// </summary>
        private const int CueSheetCacheMax = 20;
        
        /// <summary>CueSheetのキャッシュ情報</summary>
        private List<string> cache;
        /// <summary>アプリ起動時から存在しているACBのリスト</summary>
        private List<string> preInstallAcb;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize(List<string> preInstalledList)
        {
            cache = new List<string>();
            preInstallAcb = preInstalledList;
        }

        /// <summary>
        /// 状態リセット
        /// </summary>
        public void Reset()
        {
            cache.Clear();
        }
        
        /// <summary>
        /// キャッシュ追加
        /// </summary>
        public void Add(string name)
        {
            // Pre-installed sheets and calls made before Initialize are ignored, so they are never
            // counted or unloaded here.
            if (!Validate(name)) return;

            // キャッシュ済だったら一度外して末尾に追加し直す
            if (cache.Contains(name))
            {
                // Removing then appending keeps the list ordered from least to most recently used,
                // with no duplicates.
                cache.Remove(name);
            }
            cache.Add(name);
            // Drops at most one entry per Add, which is enough because each Add grows the list by
            // at most one.
            Shrink();
        }

        /// <summary>
        /// 20を超えた時、キャッシュを1件削減
        /// </summary>
        private void Shrink()
        {
            if (cache.Count <= CueSheetCacheMax)
            {
                return;
            }

            // The oldest entry is the eviction candidate; a name the runtime no longer knows is
            // only dropped from the list.
            var cs = CriAtom.GetCueSheet(cache[0]);
            if (cs != null)
            {
                // cache[0]が再生中のBGMの場合はcache[1]をキャッシュ削除しcache[0]を残す
                if (!string.IsNullOrEmpty(AudioManager.I.CurrentBgmName) && AudioManager.I.CurrentBgmName.Equals(cs.name))
                {
                    // If the oldest sheet is the playing music, the second oldest is evicted
                    // instead, so the music survives even as the oldest entry; a second name the
                    // runtime no longer knows is only dropped from the list.
                    var csNew = CriAtom.GetCueSheet(cache[1]);
                    if (csNew != null)
                    {
                        CriAtom.RemoveCueSheet(cache[1]);
                    }
                    cache.RemoveAt(1);
                    return;
                }

                // cache削除
                CriAtom.RemoveCueSheet(cache[0]);
            }
            // Reached when the sheet was not loaded or was already unloaded above, so the list
            // always shrinks by one.
            cache.RemoveAt(0);
        }

        /// <summary>
        /// キャッシュへ追加可能条件チェック
        /// </summary>
        private bool Validate(string name)
        {
            if (cache == null || preInstallAcb == null) return false;

            // preInstallAcbに含まれている場合はキャッシュ対象外
            if (preInstallAcb.Contains(name))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// キャッシュ状態ログ
        /// </summary>
        private void LogCacheNow()
        {
            // Nothing to log before Initialize or while empty.
            if (cache == null || cache.Count < 1) return;
            
            var sb = new StringBuilder();
            sb.Append("<color=green>CheSheetCache[");
            int cnt = 0;
            foreach (string name in cache)
            {
                if (cnt++ > 0)
                {
                    sb.Append(",");
                }
                sb.Append(name);
            }
            sb.Append("]</color>");
            UnityEngine.Debug.Log(sb.ToString());
        }
    }
}
