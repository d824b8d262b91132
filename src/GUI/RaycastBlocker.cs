/*
 * Draws nothing, since its mesh is cleared and dirty calls are ignored, yet as a Graphic it can
 * still catch UI raycasts and block input behind it.
 */
namespace Minerel.GUI
{
    using UnityEngine.UI;

    /// <summary>
    /// 透明なRaycastターゲットを持っている通常感じになるやつ
    /// </summary>
    public class RaycastBlocker : Graphic
    {
        public override void SetMaterialDirty()
        {
        }

        public override void SetVerticesDirty()
        {
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
