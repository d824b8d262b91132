/*
 * Supplies random default names for the registration form: one school name and one user name, each
 * picked uniformly from a fixed list of 30 entries. RegisterPlayerData creates instances and calls
 * the two getters from InitData to prefill its fields. Each instance builds its own copies of both
 * lists when constructed, and the getters only read them, so calls never change the lists and may
 * return the same name twice. Every entry is shorter than the limits RegisterPlayerData checks, 8
 * characters for the school name and 10 for the user name, so an unedited default passes the
 * length check.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Tutorial
{
    /// <summary>
    /// Holds no state beyond the two readonly lists, so an instance can be dropped after a single
    /// call.
    /// </summary>
    public class RegisterPlayerDataDefault
    {
        // 校名のデフォルト 学校名を追加する場合こちらに追加してください。
        private readonly List<string> defaultNameList = new List<string>
                                                         {
                                                             "朝顔台",
                                                             "向日葵ヶ丘",
                                                             "秋桜坂",
                                                             "百合ヶ丘第三",
                                                             "白浜第九",
                                                             "長浜第九",
                                                             "九十九里北",
                                                             "幕張第四",
                                                             "芝浜南",
                                                             "大浜南",
                                                             "岩本川",
                                                             "有明川",
                                                             "美ヶ原",
                                                             "あずま川第四",
                                                             "三ツ野沢",
                                                             "平ヶ丘",
                                                             "豊口第二",
                                                             "あさひ岳第四",
                                                             "小黒川東",
                                                             "五色川第七",
                                                             "おくら西",
                                                             "桃ケ浜",
                                                             "阿波南",
                                                             "豪球第一",
                                                             "快音東",
                                                             "安打第九",
                                                             "本塁南",
                                                             "中三第一",
                                                             "右元第二",
                                                             "遊撃ヶ丘"
                                                         };

        // キャプテン名のデフォルト 追加する場合こちらに追加してください。
        private readonly List<string> defaultUserNameList = new List<string>
                                                            {
                                                                "たくみ",
                                                                "だいすけ",
                                                                "ゆきお",
                                                                "ますみ",
                                                                "ゆうき",
                                                                "さだはる",
                                                                "まさひろ",
                                                                "まさお",
                                                                "じろう",
                                                                "えいぞう",
                                                                "えいじ",
                                                                "きゅうと",
                                                                "るい",
                                                                "きゅうじ",
                                                                "はじめ",
                                                                "あき",
                                                                "あゆむ",
                                                                "うみ",
                                                                "しのぶ",
                                                                "そら",
                                                                "しょうへい",
                                                                "かずひろ",
                                                                "しんたろう",
                                                                "ゆうと",
                                                                "しょう",
                                                                "ともあき",
                                                                "まこと",
                                                                "ゆうや",
                                                                "しんのすけ",
                                                                "しんご"
                                                            };

        /// <summary>
        /// Returns one school name entry. UnityEngine.Random.Range with int arguments excludes the
        /// upper bound, so with 30 entries the index runs from 0 to 29 and never goes past the end.
        /// </summary>
        public string GetRandomSchoolDefaultName()
        {
            // Count is read on each call, so entries added to the list are picked up without
            // changing this method.
            var count = defaultNameList.Count;

            // With an empty list, Range(0, 0) returns 0 and the indexer below throws
            // ArgumentOutOfRangeException, so the list must keep at least one entry.
            var random = Random.Range(0, count);

            return defaultNameList[random];
        }

        /// <summary>
        /// Works the same way as GetRandomSchoolDefaultName, but over the user name list. The two
        /// picks are independent, so any school name can pair with any user name.
        /// </summary>
        public string GetRandomUserDefaultName()
        {
            var count = defaultUserNameList.Count;

            // Uses Unity's shared random generator, so the pick depends on whatever state other
            // callers have left in it.
            var random = Random.Range(0, count);

            return defaultUserNameList[random];
        }
    }
}
