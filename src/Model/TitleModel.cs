/*
 * Holds the title banner list, where each banner has an image path and a link.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
    public class TitleModel : PlayerModel
    {
        public List<TitleBanner> titleBanners { get; set; }
    }
    public class TitleBanner
    {
        public string imagePath;
        public string link;
    }
}
