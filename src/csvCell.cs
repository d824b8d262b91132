/*
 * Holds one field name and value pair; ToString joins them with a comma and ends with a newline.
 */
using UnityEngine;

/// <summary>
/// リストのセル
/// </summary>
public class csvCell
{
    public string fieldName, value;
    public csvCell(string f,string v)
    {
        fieldName = f;
        value = v;
    }
    public override string ToString()
    {
        return fieldName + "," + value + System.Environment.NewLine;
    }
}
