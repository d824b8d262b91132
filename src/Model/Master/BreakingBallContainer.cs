/*
 * Closes ArrayContainer over BreakingBall; MasterBreakingBallController pairs it with BreakingBall
 * records.
 */
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    public class BreakingBallContainer : ArrayContainer<BreakingBall> { }
}
