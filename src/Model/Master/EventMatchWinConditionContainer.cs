/*
 * Array container type holding the EventMatchWinCondition master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class EventMatchWinConditionContainer : ArrayContainer<EventMatchWinCondition> { }
}
