/*
 * Uses the base cut's setup and playback unchanged.
 */
namespace Minerel.Match {
  public class PickupAnimationInfieldGoroCut : PickupAnimationCut {
  }
}
