/*
 * Array container type holding the TutorialTip master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class TutorialTipContainer : ArrayContainer<TutorialTip> { }
}
