/*
 * Fills the child SkillIndicator slots in order, either from a plain skill array or from a
 * learner's selected exchanges, and hides slots beyond the allowed count. For a learner it also
 * attaches a new-skill effect, chosen by rarity, to each selected skill not yet learned.
 */
using System.Linq;
using Minerel.Model.Master;
using Minerel.Success.SkillSelection;
using UnityEngine;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class SkillIndicatorList : MonoBehaviour
    {
        [SerializeField]
        GameObject normalNewSkillEffect;

        [SerializeField]
        GameObject rareNewSkillEffect;        

        public void SetSkills(Skill[] skills, int maxSkills)
        {
            // Inactive children are included so slots hidden by an earlier call can be shown
            // again.
            var indicators = GetComponentsInChildren<SkillIndicator>(true);

            // E.g. 6 indicators, maxSkills 5 and 3 skills: slots 0 to 2 get skills, 3 and 4 show
            // empty, and 5 is hidden.
            for (int i = 0; i < indicators.Length; i++)
            {
                if (i < maxSkills)
                {
                    var skill = i >= skills.Length ? null : skills[i];
                    indicators[i].SetSkill(skill);
                    indicators[i].gameObject.SetActive(true);
                }
                else
                {
                    indicators[i].gameObject.SetActive(false);
                }
            }
        }

        public void SetLearner(Learner leaner)
        {
            var indicators = GetComponentsInChildren<SkillIndicator>(true);
            // Selected exchanges fill the slots in list order, and selections past MaxSlots get no
            // indicator.
            var skills = leaner.Exchanges.Where((e) => e.Selection).ToArray();

            for (int i = 0; i < indicators.Length; i++)
            {
                indicators[i].gameObject.SetActive(i < leaner.MaxSlots);
                if (i < leaner.MaxSlots)
                {
                    var exchange = i >= skills.Length ? null : skills[i];

                    indicators[i].SetSkill(exchange == null ? null : exchange.Skill);
                    indicators[i].SetEffect(GetNewEffectPrefab(exchange));
                }
            }
        }

        GameObject GetNewEffectPrefab(Exchange exchange)
        {
            // No effect for an empty slot or an already learned skill; the null makes SetEffect
            // clear any earlier effect.
            if (exchange == null || exchange.Learned)
            {
                return null;
            }

            if (exchange.Skill.rarity > 0)
            {
                return rareNewSkillEffect;
            }
            else
            {
                return normalNewSkillEffect;
            }
        }
    }
}
