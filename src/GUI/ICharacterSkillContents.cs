using Minerel.Model;

namespace Minerel.GUI
{
    /// <summary>
    /// The contents of CharacterSkillScene for one way of upgrading a skill (flowering or
    /// worrying): the character it is for, and the skill level shown against the one owned.
    /// </summary>
    public interface ICharacterSkillContents
    {
        Character Character { get; set; }

        void SetSkill(Model.Master.Skill skill, Model.Master.Skill currentSkill);
    }
}
