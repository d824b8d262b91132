/*
 * Holds one CSV line as an ordered list of cells and finds a cell by field name.
 */
using System.Collections.Generic;
using UnityEngine;

public class csvRow
{
    List<csvCell> csvCellList = new List<csvCell>();
    public csvRow(List<csvCell> l)
    {
        // A null or empty list is rejected with an error, leaving the row with its own empty list;
        // otherwise the caller's list is kept by reference.
        if(l==null)
        {
            Debug.LogError("[csvRow] null List passed to constructor!");
            return;
        }
        else if (l.Count < 1)
        {
            Debug.LogError("[csvRow] List without cell is passed to constructor");
            return;
        }
        this.csvCellList = l;
    }
    /// <summary>
    /// 文字化
    /// </summary>
    /// <param name="isExtended"> 拡張するかどうか</param>
    /// <returns> 文字列 </returns>
    public string ToString(bool isExtended = true)
    {
        string str = string.Empty;
        int s = csvCellList.Count;
        // The extended form first lists field names separated by ",\t" and a dashed rule, then the
        // values joined by ", " with line breaks shown as <br>.
        if (isExtended)
        {
            for (int i = 0; i < s; ++i)
            {
                str += csvCellList[i].fieldName;
                if (i < s - 1) str += ",\t";
            }
            str += "\n---------------------------------\n";
        }
        for (int i = 0; i < s; ++i)
        {
            string tmpstr = csvCellList[i].value.Replace("\n", "<br>");
            str += tmpstr;
            if (i < s - 1) str += ", ";
        }
        return str;
    }

    /// <summary>
    /// 指定列名のセルを返す
    /// </summary>
    /// <param name="fieldName"> 指定列名</param>
    /// <returns> セル</returns>
    public csvCell GetCell(string fieldName)
    {
        List<csvCell> matchCellList = new List<csvCell>();
        foreach (csvCell cell in csvCellList)
        {
            if (cell.fieldName.Equals(fieldName))
            {
                matchCellList.Add(cell);
            }
        }
        // Names are compared exactly; duplicates return the first match with warnings, and no
        // match returns null with an error, so callers must check for null.
        if (matchCellList.Count > 1)
        {
            Debug.LogWarning("[csvRow] fields named " + fieldName + " duplicated in row.");
            Debug.LogWarning("[csvRow] 1st " + fieldName + " cell will be returned.");
            return matchCellList[0];
        }
        else if (matchCellList.Count < 1)
        {
            Debug.LogError("[csvRow] no field named " + fieldName + ". null will be returned.");
            return null;
        }
        else
        {
            return matchCellList[0];
        }
    }
}
