/*
 * Sets the face image of each SD character in the serialized array, substituting the mob profile
 * id where no real id is given.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Match;
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    /// <summary>
    /// SDの画像は非同期で生成していて、タイミングが合わいと正しいアニメーションが適用されないことがあるので、
    /// このスクリプトにそれらをまとめる
    /// </summary>
    public class SdCharacterAnimationController : SuccessCardAnimationController
    {
        [SerializeField] SDCharaMotion[] _sdCharacters;

        /// <summary>
        /// Substituted when SetAllCharacterHeadToSame gets 0 or when SetCharacterHeads has fewer
        /// ids than characters.
        /// </summary>
        const int MobCharacterProfileId = 999;

        public void SetAllCharacterHeadToSame(int profileId)
        {
            foreach(var sdCharactor in _sdCharacters)
            {
                sdCharactor.SetImage(profileId == 0 ? MobCharacterProfileId : profileId);
            }
        }

        public void SetCharacterHeads(List<int> profileIdList)
        {
            for (var i = 0; i < _sdCharacters.Count(); i++)
            {
                // Extra characters get the mob id: three characters and the list [5] give 5, 999,
                // 999. A zero id is passed through unchanged here.
                _sdCharacters[i].SetImage(profileIdList.Count <= i ?
                                                    MobCharacterProfileId
                                                    : profileIdList[i]);
            }
        }
    }
}
