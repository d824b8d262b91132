/*
 * Array container type holding the SuccessPointExchange master rows as one class.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class SuccessPointExchangeContainer : ArrayContainer<SuccessPointExchange> { }
}
