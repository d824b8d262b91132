/*
 * Closes ArrayContainer over BattingForm; MasterBattingFormController pairs it with BattingForm
 * records.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class BattingFormContainer : ArrayContainer<BattingForm> { }
}
