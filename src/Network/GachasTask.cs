/*
 * Loads gachas with GET /gachas and replaces the player's stored gacha model with the parsed
 * PlayerGacha.
 */
namespace Minerel.Network
{
    public class GachasTask : ApiTask
    {
        public GachasTask() : base() { }
        public override string Path { get { return "/gachas"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public override bool Parse() { return Parse<Model.PlayerGacha>(); }
        public override void UpdateModel() { Manager.Player.Gacha.Set(GetDeserialized<Model.PlayerGacha>()); }
    }
}
