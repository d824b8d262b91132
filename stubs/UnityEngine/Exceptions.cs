// Stand-in for the Unity engine (UnityEngine): the engine's exception types that the scripts catch.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    /// <summary>Thrown on the use of a serialized reference that the scene left unassigned.</summary>
    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException(string message) : base(message)
        {
        }
    }
}
