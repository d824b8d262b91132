/// <summary>
/// A null check that also sees an engine object that has been destroyed as null.
/// </summary>
public static class ObjectExtensions {

  public static bool IsNull<T>(this T obj) where T : class {
    var engineObject = obj as UnityEngine.Object;
    if (!ReferenceEquals(engineObject, null)) {
      return engineObject == null;
    }
    return obj == null;
  }
}
