/*
 * Recovers act with a PUT to /user/recover_act, using the Star or RecoverItem resource type set in
 * Param. When the reply has a user, it replaces Player.User. A returned item replaces the owned
 * recovery item with the same id.
 */
using Minerel.Model;
using Minerel.Manager;

namespace Minerel.Network
{
    public class UserRecoveryActTask : ApiTask
    {
        public UserRecoveryActTask()
            : base()
        {
            Param = new RequestParameter();
        }

        public override string Path
        {
            get { return "/user/recover_act"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Put; }
        }

        protected override void PrepareRequest()
        {
            // The enum name is sent as text, so RecoverItem becomes "RecoverItem". resource_id is
            // added only for that type, so a Star request carries no id.
            AddRequestBody("resource_type", Param.resourceType.ToString());

            if (Param.resourceType == ResourceType.RecoverItem)
            {
                AddRequestBody("resource_id", Param.resourceId);
            }
        }

        public override bool Parse()
        {
            return Parse<RecoveryActResponse>();
        }

        public override void UpdateModel()
        {
            var res = GetDeserialized<RecoveryActResponse>();

            // A missing reply leaves every Player model untouched.
            if (res == null)
            {
                return;
            }

            if (res.user != null)
            {
                var user = new PlayerUser { user = res.user };
                Player.User.Set(user);
            }

            // Skipped when Player.Item reports IsNull, so Get is dereferenced only once a model is
            // held.
            if (res.item != null && !Player.Item.IsNull())
            {
                // Only an owned recovery item with the same id is swapped out. If none is found,
                // the returned item is not added at all.
                var findItem = Player.Item.Get.GetByItemId(ItemType.RecoverItem, res.item.itemId);

                if (findItem != null)
                {
                    Player.Item.Get.items.Remove(findItem);
                    Player.Item.Get.items.Add(res.item);
                }
            }
        }

        public RequestParameter Param { get; private set; }

        public class RequestParameter
        {
            /// <summary>
            /// resourceId is read only when resourceType is RecoverItem.
            /// </summary>
            public ResourceType resourceType { get; set; }

            public int resourceId { get; set; }
        }

        public class RecoveryActResponse
        {
            public User user;
            public Item item;
        }

        public enum ResourceType
        {
            Star,
            RecoverItem
        }
    }
}
