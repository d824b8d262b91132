// Stand-in for the iTween library (iTweenEvent, iTweenPath): a tween event holds its values, and playing it
// lands it at its end at once, as nothing is animated here; a path is found by its name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    private static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    public string pathName = string.Empty;
    public List<Vector3> nodes = new List<Vector3>();

    private void OnEnable()
    {
        paths[pathName] = this;
    }

    private void OnDisable()
    {
        iTweenPath path;
        if (paths.TryGetValue(pathName, out path) && path == this)
        {
            paths.Remove(pathName);
        }
    }

    // The nodes of the enabled path of that name, or null.
    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath path;
        if (requestedName != null && paths.TryGetValue(requestedName, out path))
        {
            return path.nodes.ToArray();
        }
        return null;
    }
}

public class iTweenEvent : MonoBehaviour
{
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public string tweenName = string.Empty;

    public Dictionary<string, object> Values
    {
        get { return values; }
    }

    // A move along a path ends at the path's last node.
    public void Play()
    {
        object pathName;
        if (values.TryGetValue("path", out pathName) && pathName is string)
        {
            Vector3[] path = iTweenPath.GetPath((string)pathName);
            if (path != null && path.Length > 0)
            {
                transform.position = path[path.Length - 1];
            }
        }
    }

    public void Stop() { }
}
