/*
 * Lists the scenes an inning can show and the three kinds of inning presentation; Game ranks
 * HomeRun through Single when choosing pickups.
 */
namespace Minerel.Match.Data
{
    /// <summary>
    /// イニングで見せる場面
    /// </summary>
    public enum AnimationScene
    {
        None,
        HomeRun,
        Triple,
        Double,
        Single,
        Score,
        Out,
        Retire
    }

    /// <summary>
    /// イニングの演出の種類
    /// </summary>
    public enum AnimationType
    {
        Announce,
        Cutin,
        Pickup
    }
}
