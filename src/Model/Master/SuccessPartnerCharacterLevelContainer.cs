/*
 * Array container type holding the SuccessPartnerCharacterLevel master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessPartnerCharacterLevelContainer : ArrayContainer<SuccessPartnerCharacterLevel> { }
}
