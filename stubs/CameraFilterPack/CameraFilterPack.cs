// Stand-in for the Camera Filter Pack image effects that the story player switches on its
// effect camera: components that hold their enabled state and settings and draw nothing.
using UnityEngine;

public class CameraFilterPack_Color_Blue : MonoBehaviour
{
}

public class CameraFilterPack_Color_GrayScale : MonoBehaviour
{
}

public class CameraFilterPack_Color_Green : MonoBehaviour
{
}

public class CameraFilterPack_Color_Invert : MonoBehaviour
{
}

public class CameraFilterPack_Color_Red : MonoBehaviour
{
}

public class CameraFilterPack_Color_Sepia : MonoBehaviour
{
}

public class CameraFilterPack_Blur_Bloom : MonoBehaviour
{
    public float Blur;
    public float Bloom;
}
