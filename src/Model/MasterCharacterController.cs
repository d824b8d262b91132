namespace Minerel.Model
{
    /// <summary>
    /// The generic arguments are the master Character types, fully qualified because this file has
    /// no using for that namespace.
    /// </summary>
    public class MasterCharacterController : SOTableController<Minerel.Model.Master.Character, Minerel.Model.Master.CharacterContainer>
    {
        private MasterCharacterController () { }

        private static MasterCharacterController instance = new MasterCharacterController();
        protected override string ResourcePath => "Master/Character";

        public static MasterCharacterController GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Without that using, Character here is the game-side Minerel.Model.Character. It is built
        /// from the master record at the given level, 1 by default.
        /// </summary>
        public Character CreateCharacterByCharacterId(int characterId, int level = 1)
        {
            var chara = this.Get(characterId);
            return chara.CreateCharacter(level);
        }
    }
}
