/*
 * Serves random tips read once from a CSV text asset, optionally filtered by tag. The first
 * PickTip call runs Standby, which parses the asset: column 0 of each row becomes a tip, and every
 * later non-empty column is a tag that points back to that tip's index. The loaded flag, tipsList
 * and tagMap are shared static state. Reset clears all three, so the next PickTip loads again. A
 * failed load leaves loaded false, so each later call retries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Minerel.Util;

namespace Minerel.Manager {

    public static class TipsManager {

        const string TipsPath = "UI/Tips";

        /// <summary>
        /// Tips in CSV row order; a tip's position here is the index that tagMap stores.
        /// </summary>
        static List<string> tipsList = new List<string>();
        /// <summary>
        /// Maps each tag to indexes into tipsList; a row adds its index to a tag at most once
        /// because tags are de-duplicated per row.
        /// </summary>
        static Dictionary<string, List<int>> tagMap = new Dictionary<string, List<int>>();
        static bool loaded = false;

        /// <summary>
        /// Returns null if loading fails, the table is empty or the tag is unknown; a null or empty
        /// tag picks from all tips. The int Random.Range excludes its upper bound, so n = 3 yields
        /// 0, 1 or 2.
        /// </summary>
        public static string PickTip(string tag = null) {

            if (Standby() == false) {
                return null;
            }

            int n;
            if (string.IsNullOrEmpty(tag)) {
                n = tipsList.Count;
                if (n == 0) {
                    return null;
                }
                return tipsList[Random.Range(0, n)];
            }

            List<int> indexes;
            if (!tagMap.TryGetValue(tag, out indexes)) {
                return null;
            }
            n = indexes.Count;
            if (n == 0) {
                return null;
            }

            int pick = indexes[Random.Range(0, n)];
            return tipsList[pick];
        }

        public static void Reset() {
            tipsList.Clear();
            tagMap.Clear();
            loaded = false;
        }

        static bool Standby() {

            if (loaded) {
                return true;
            }

            var csv = ResourceManager.I.LoadObject<TextAsset>(TipsPath);
            if (csv == null) {
                return false;
            }

            List<List<string>> rows = null;
            // A parse exception is logged and then handled like a missing table.
            try {
                rows = CSVReader.Read(csv.text);
            }
            catch (System.Exception e) {
                Debug.LogException(e);
            }
            if (rows == null) {
                return false;
            }

            foreach(var columns in rows) {
                // Rows with no columns add no tip, so the indexes stay contiguous.
                if (columns.Count < 1) {
                    continue;
                }
                // The index is read before Add. For a row "Tip,batting,batting" at Count 4, the
                // tip is stored at 4 and "batting" gets 4 only once.
                int index = tipsList.Count;
                tipsList.Add(columns[0]);

                foreach (var tag in columns.Skip(1).Where(t => !string.IsNullOrEmpty(t)).Distinct()) {
                    List<int> indexes;
                    if (!tagMap.TryGetValue(tag, out indexes)) {
                        indexes = new List<int>();
                        tagMap.Add(tag, indexes);
                    }
                    indexes.Add(index);
                }
            }

            loaded = true;
            return true;
        }
    }
}
