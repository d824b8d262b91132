// Stand-in for the Unity engine (UnityEngine): the object model that the project's scripts and the
// other stand-ins build on. Written from what the callers use; plain where nothing is drawn.
using System;

namespace UnityEngine
{
    public partial class Object
    {
        public string name { get; set; }
    }

    public partial class Component : Object
    {
    }

    public partial class Behaviour : Component
    {
    }

    public partial class MonoBehaviour : Behaviour
    {
    }

    public partial class ScriptableObject : Object
    {
    }

    public sealed partial class GameObject : Object
    {
    }

    public partial class Transform : Component
    {
    }

    public partial class RectTransform : Transform
    {
    }

    public partial class YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
    }

    /// <summary>
    /// The frame loop that the player and the tests drive: one frame is 1/60 s of game time.
    /// FrameStarted runs before the frame's Update messages, FrameEnded after its LateUpdate.
    /// </summary>
    public static partial class EngineLoop
    {
        public static event Action FrameStarted;
        public static event Action FrameEnded;
    }
}
