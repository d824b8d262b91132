using UnityEngine;

public class OmniRotation : MonoBehaviour
{
    public bool autoRotate = false;//是否自動旋轉
    public float rotSpeed = 1.0f;

    // Use this for initialization
    public void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {
        if (!autoRotate) return;

        Vector3 euler = transform.localEulerAngles;
        // Adds rotSpeed degrees per frame, not per second, so the speed depends on frame rate; at
        // 60 fps and 1.0 that is 60 degrees a second.
        euler.z += rotSpeed; // 旋轉
        // Keeps z below 360 in magnitude; Unity normalises the stored euler angle anyway.
        euler.z = euler.z % 360;
        transform.localEulerAngles = euler;
    }
}
