/*
 * Marks one skill slot as empty, normal or rare, and keeps at most one effect instance under
 * itself, replacing it on each SetEffect.
 */
using Minerel.Model.Master;
using UnityEngine;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class SkillIndicator : MonoBehaviour
    {
        [SerializeField]
        GameObject normalSkill;

        [SerializeField]
        GameObject rareSkill;

        GameObject effectObject;
        
        public void SetSkill(Skill skill)
        {
            // A null skill hides both marks; rarity 0 shows the normal mark and any rarity above 0
            // shows the rare one.
            normalSkill.SetActive(skill != null && skill.rarity == 0);
            rareSkill.SetActive(skill != null && skill.rarity > 0);
        }

        public void SetEffect(GameObject gameObjectOrigin)
        {
            // The earlier instance is destroyed first so effects never pile up, and a null origin
            // just clears the slot.
            if (effectObject)
            {
                Destroy(effectObject);
                effectObject = null;
            }

            if (gameObjectOrigin)
            {
                effectObject = GameObjectUtil.Instantiate(gameObjectOrigin, this.transform);
            }
        }
    }
}
