/*
 * Makes this object's UI graphics ignore every pointer raycast, letting hits pass through.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Minerel
{
    public class RaycastIgnorer : MonoBehaviour,ICanvasRaycastFilter
    {
        public bool IsRaycastLocationValid(Vector2 v, Camera cam)
        {
            return false;
        }
    }
}
