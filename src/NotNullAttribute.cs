/*
 * Checks, by reflection, that fields marked with this attribute hold a value, starting from a root
 * object and walking down through arrays, List<T> instances and types carrying [Serializable].
 * Each null it meets is logged with a path to it, and the walk carries on, so every failure is
 * reported in one pass.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class NotNullAttribute : System.Attribute
{
    /// <summary>
    /// Both public and private instance fields are inspected; static fields are not.
    /// </summary>
    const BindingFlags TargetFieldFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// Root objectから列挙できるフィールドが
    /// NotNullAttribute属性を付けられていた場合にチェックする機能
    /// NullだったPathをログに出力する
    /// 
    /// ・プロパティはチェックに行かない。
    /// ・配列な値はサポートしています。
    /// ・シリアライズできているオブジェクトならどこまでも探しに行く
    /// </summary>
    /// <param name="target">ルートオブジェクト</param>
    /// <returns>チェックの結果</returns>
    public static bool Test(object target)
    {
        if (target == null)
            return false;

        // Only a MonoBehaviour root is exempt from the destroyed-object test below; nested calls
        // never pass isRoot.
        var isRoot = target is MonoBehaviour;
        return Test(target, null, isRoot);
    }

    static bool Test(object target, string path = null, bool isRoot = false)
    {
        // Unity's bool conversion treats a destroyed UnityEngine.Object as null, so such a
        // reference fails here just like a real null.
        if (target == null || (!isRoot && target is Object && !(target as Object)))
        {
            Debug.LogErrorFormat("[{0}] Not nullable field is null.", path);
            return false;
        }

        var type = target.GetType();

        // Example: root Foo with a field items of type Item[] gives "Foo.items/Item[]" for the
        // array and "Foo.items/Item[]:0/Item" for its first element.
        path = path == null ? type.Name : (path + '/' + type.Name);
        var successfulCheck = true;

        if (target is System.Array)
        {
            var index = 0;
            foreach (object element in target as System.Array)
                successfulCheck &= Test(element, path + ':' + index++);
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var index = 0;
            foreach (object element in target as IEnumerable)
                successfulCheck &= Test(element, path + ':' + index++);
        }
        else if (type.IsDefined(typeof(System.SerializableAttribute), true))
        {
            foreach (var field in type.GetFields(TargetFieldFlags))
            {
                if (!field.FieldType.IsSubclassOf(typeof(object)))
                    continue;

                if (!field.IsDefined(typeof(NotNullAttribute), true))
                    continue;

                successfulCheck &= Test(field.GetValue(target), path + '.' + field.Name);
            }
        }

        return successfulCheck;
    }
}
