using UnityEngine;

namespace Minerel.GUI
{
    /// <summary>
    /// Layer names and sorting layer names are separate Unity lists. UiLayerName "UI" and
    /// UiSortingLayerName "Ui" must each match their own list exactly, including case. The
    /// reference size is 16:9, 1280/720 ≈ 1.78.
    /// </summary>
    public static class GUIDefine
    {
        /// <summary>
        /// UIアーキテクチャが想定をしている解像度の幅
        /// </summary>
        public const float ReferenceWidth = 1280;

        /// <summary>
        /// UIアーキテクチャが想定をしている解像度の高さ
        /// </summary>
        public const float ReferenceHeight = 720;

        /// <summary>
        /// UIアーキテクチャが想定をしているピクセル単位
        /// </summary>
        public const float ReferencePixelParUnit = 100;

        /// <summary>
        /// カリングをする距離
        /// </summary>
        public const float CullingRange = 1000f;

        /// <summary>
        /// UIのレイヤー名
        /// </summary>
        public const string UiLayerName = "UI";

        /// <summary>
        /// UIのSortingレイヤー名
        /// </summary>
        public const string UiSortingLayerName = "Ui";

        /// <summary>
        /// Dialogのレイヤー名
        /// </summary>
        public const string DialogSortingLayerName = "Dialog";

        /// <summary>
        /// モーダルスクリーンのレイヤー名
        /// </summary>
        public const string ModalScreenLayerName = "ModalWindow";

        /// <summary>
        /// メインカメラのカリングマスクに設定するレイヤー名
        /// </summary>
        public static readonly string[] mainCameraCullingMasks = new string[] { 
            UiLayerName 
        };
    }
}
