/*
 * Holds a title banner's id, icon resource path and action scheme.
 */
using UniRx;


namespace Minerel.Scene.Title
{
    public class TitleBannerInfo 
    {
        public int id { get; set; }

        public string iconResourcePath { get; set; }

        public string actionScheme { get; set; }
    }

}
