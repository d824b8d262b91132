/*
 * Loads the player's items via GET /items, cached by default, and replaces the stored item model.
 * GachasVariationsTask looks up owned items in this same model.
 */
namespace Minerel.Network
{
    public class ItemsTask : ApiTask
    {
        public ItemsTask() : base() { }
        public override string Path { get { return "/items"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        protected override bool CacheEnabledDefault { get { return true; } }

        public override bool Parse()
        {
            return Parse<Model.PlayerItem>();
        }

        public override void UpdateModel()
        {
            var ret = GetDeserialized<Model.PlayerItem>();
            Manager.Player.Item.Set(ret);
        }
    }
}
