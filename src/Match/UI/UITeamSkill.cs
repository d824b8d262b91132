/*
 * A single team skill row. It copies a TeamSkill entry's name and effect text into two Text fields
 * and plays a numbered sound effect while the row is active.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData = Minerel.Match.Data.Game;
using static Minerel.PersistentSingleton<Minerel.Manager.AudioManager>;
using ResourceManager = Minerel.Manager.ResourceManager;
using AudioManager = Minerel.Manager.AudioManager;

namespace Minerel.Match.UI
{
    public class UITeamSkill : MonoBehaviour
    {
        [SerializeField]
        private Text skillName;
        [SerializeField]
        private Text skillEffect;

        public void SetActive(bool val) {

            gameObject.SetActive(val);
        }

        public void SetSkill(Data.TeamSkill skill) {
            // Each missing Text reference is logged on its own, so the other field is still
            // filled.
            if (skillName != null) {
                skillName.text = skill.skillName;
            } else {
                Debug.LogError("skillName is null.");
            }

            if (skillEffect != null) {
                skillEffect.text = skill.skillEffect;
            } else {
                Debug.LogError("skillEffect is null.");
            }
        }

        public void PlaySkillSe(int cueId) {
            // activeSelf checks only this object's own flag, so an inactive parent does not
            // suppress the sound.
            if (gameObject.activeSelf) {
                // The cue id is zero-padded to three digits, for example 10 becomes "se_010".
                I.PlaySe(string.Format("se_{0:d3}", cueId));
            }
        }
    }
}
