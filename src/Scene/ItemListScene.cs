/*
 * Starts the item list scene by asking its filtered list view for items in the All tab mode.
 */
using Minerel.GUI;

namespace Minerel.Scene
{
    [SceneManifest("ItemList", ClearHistory = true)]
    public class ItemListScene : SceneBase<ItemListScene>
    {
        [UnityEngine.SerializeField]
        private ItemListViewFiltered listView;

        public override void SceneStart()
        {
            listView.ItemsRequest(ItemListViewFiltered.TabMode.All);
        }
    }
}
