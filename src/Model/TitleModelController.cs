/*
 * Keeps one shared controller for TitleModel, reached through GetInstance. The data counts as
 * absent until a model with a non-null banner list is stored.
 */
namespace Minerel.Model
{
    public class TitleModelController : PlayerModelController<TitleModel>
    {
        private TitleModelController() { }

        private static TitleModelController _instance = new TitleModelController();

        public static TitleModelController GetInstance()
        {
            return _instance;
        }

        public override bool IsNull()
        {
            return Get == null || Get.titleBanners == null;
        }
    }
}
