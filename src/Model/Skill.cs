/*
 * Pairs a skill id with an inborn flag and looks up its master row on each access, leaving that
 * row out of JSON.
 */
using Pathfinding.Serialization.JsonFx;

namespace Minerel.Model
{
    using Manager;

    public class Skill
    {
        public int skillId;
        public bool isInborn;

        [JsonIgnore]
        public Master.Skill SkillMaster
        {
            get
            {
                return Manager.Master.Skill.Get(this.skillId);
            }
        }
    }
}
