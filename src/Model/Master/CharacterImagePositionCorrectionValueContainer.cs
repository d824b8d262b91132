/*
 * Array container for CharacterImagePositionCorrectionValue rows, paired in its master controller.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class CharacterImagePositionCorrectionValueContainer : ArrayContainer<CharacterImagePositionCorrectionValue> { }
}
