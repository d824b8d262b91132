/*
 * Parses UTF-8 CSV bytes into rows of named cells and finds rows by index or by a field's value.
 * Load(byte[]) reads the first line as field names and pairs each later value with the name in the
 * same column; Load(string) reads a file and passes its bytes on. Problems are mostly reported
 * through Unity's Debug log, with lookups returning null or an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class csvPack
{
    /// <summary>
    /// Filled only by Load(byte[]) and reset by Unload, so a new pack has no rows.
    /// </summary>
    List<csvRow> csvRows = new List<csvRow>();
    public override string ToString()
    {
        if (csvRows.Count < 1)
        {
            Debug.LogWarning("[csvPack] ToString: there is no item in this csvPack!");
            return "[csvPack] ToString: (Empty)";
        }
        int i = 0;
        string str = string.Empty;
        str += "[csvPack] numRows: " + csvRows.Count + System.Environment.NewLine;
        // The first row is printed with its header line, every later row with values only.
        str += csvRows[i].ToString(true) + System.Environment.NewLine;
        for (i = 1; i < csvRows.Count; ++i)
        {
            str += csvRows[i].ToString(false) + System.Environment.NewLine;
        }

        return str;
    }
    /// <summary>
    /// 指定文字列から行リストを返す
    /// </summary>
    /// <param name="fieldName"> 指定文字列</param>
    /// <param name="value"> の文字列を含む</param>
    /// <returns> 行リスト</returns>
    public List<csvRow> GetRows(string fieldName, string value)
    {
        List<csvRow> retRows = new List<csvRow>();
        // An empty pack and a pack with no match both return an empty list; the empty case logs
        // two errors.
        if (csvRows.Count < 1)
        {
            Debug.LogError("[csvPack] no row in this csvPack!");
        }
        else
        {
            foreach (csvRow row in csvRows)
            {
                csvCell cell = row.GetCell(fieldName);

                // Rows lacking the field are skipped, with GetCell logging an error for each, and
                // values must match exactly using ordinal comparison.
                if (cell != null && cell.value.Equals(value))
                {
                    retRows.Add(row);
                }
            }
        }
        if (retRows.Count < 1)
        {
            Debug.LogError("[csvPack] no row with fieldName:" + fieldName + ",value:" + value);
        }
        return retRows;
    }

    /// <summary>
    /// 指定番号の行を返す
    /// </summary>
    /// <param name="index"> 指定番号</param>
    /// <returns> 行</returns>
    public csvRow GetRow(int index)
    {
        if (index >= 0 && index < csvRows.Count)
        {
            return csvRows[index];
        }
        else
        {
            Debug.LogError("[csvPack] index is out of range:" + index + "/" + (csvRows.Count - 1));
            return null;
        }
    }

    /// <summary>
    /// バイト配列的なものからcsvPack を生成する
    /// </summary>
    /// <param name="pData"> 配列</param>
    /// <returns> csvPack</returns>
    static public csvPack Load(byte[] pData)
    {
        List<string> fieldList = new List<string>();
        csvPack outpack = new csvPack();
        try
        {
            int pos = 0;
            // A leading UTF-8 byte order mark is skipped.
            if (pData[0] == 0xEF && pData[1] == 0xBB && pData[2] == 0xBF)
            {
                Debug.Log("[csvPack] loading csv UTF8 with BOM");
                pos += 3;
            }
            else
            {
                Debug.Log("[csvPack] loading csv UTF8 without BOM");
            }
            // Header bytes become chars one byte at a time rather than through UTF-8 decoding, and
            // every comma ends a field name; no quoting is recognized.
            char currentChar = (char)pData[pos];
            string fieldBuilder = string.Empty;
            while (currentChar != '\n')
            {
                if (currentChar == ',')
                {
                    fieldList.Add(fieldBuilder);
                    fieldBuilder = string.Empty;
                    pos++;
                    currentChar = (char)pData[pos];
                }
                else
                {
                    // A "\r" before the newline is dropped from the last field name.
                    if (currentChar != '\r')
                    {
                        fieldBuilder += currentChar;
                    }
                    pos++;
                    currentChar = (char)pData[pos];
                }
            }
            //最後の一個をadd
            fieldList.Add(fieldBuilder);

            Debug.Log("[csvPack] header line with " + fieldList.Count + " fields detected");

            string fieldListStr = string.Empty;
            foreach (string fieldName in fieldList)
            {
                fieldListStr += fieldName + " ";
            }
            Debug.Log("[csvPack] detected field names: " + fieldListStr);


            // Steps past the header's '\n'; cpos marks where the current value starts so it can be
            // decoded as one byte range.
            pos++; //\nなどの余分な文字を捨てる
            int cpos = pos; // copy base position
            int fieldIndex = 0; //フィールドリストから要素を取得するためのインデックス
            int nFields = fieldList.Count;

            // The end of the data is treated as a line end, so the final line needs no trailing
            // '\n'.
            while (pos < pData.Length)
            {
                List<csvCell> cellList = new List<csvCell>();
                while (true)
                {
                    //データの終端に達したら、csvRowを作ってループを抜ける
                    currentChar = pos < pData.Length ? (char)pData[pos] : '\n';
                    // Commas and newlines are found on raw bytes, which works for UTF-8 because
                    // bytes of multi-byte characters are never below 0x80. Example:
                    // "id,name\r\n1,Apple\r\n2,Pear" gives rows {id=1,name=Apple} and
                    // {id=2,name=Pear}, the final line ending at the data's end.
                    if (currentChar == ',')
                    {
                        // Values are matched to field names by column position through fieldIndex.
                        string fieldValue = System.Text.Encoding.UTF8.GetString(pData, cpos, pos - cpos);
                        cellList.Add(new csvCell(fieldList[fieldIndex], fieldValue));
                        pos++;
                        cpos = pos;
                        fieldIndex++;
                    }
                    else if (currentChar == '\n')
                    {
                        // Only a line's last value drops a trailing '\r', which handles CRLF
                        // files; fieldIndex then returns to the first column.
                        string fieldValue = System.Text.Encoding.UTF8.GetString(pData, cpos, pos - cpos).TrimEnd('\r');
                        cellList.Add(new csvCell(fieldList[fieldIndex], fieldValue));
                        pos++;
                        cpos = pos;
                        fieldIndex = 0;
                        break;
                    }
                    else
                    {
                        pos++;
                    }
                }
                // A blank line still adds a row holding one empty value under the first field
                // name, while a trailing newline adds no row because the outer loop stops at the
                // data's end.
                outpack.csvRows.Add(new csvRow(cellList));
            }
        }
        catch (UnityException e)
        {
            // Only UnityException is caught and rewrapped with a prefix; other exceptions reach
            // the caller.
            throw new UnityException("[csvPack] error during load from csv: " + e.ToString());
        }
        return outpack;
    }

    /// <summary>
    /// パスからcsvPack を生成する
    /// </summary>
    /// <param name="pPath"> パス</param>
    /// <returns> csvPack</returns>
    static public csvPack Load(string pPath)
    {
        csvPack outpack = new csvPack();
        //csvPackは短いので同期ロード
        try
        {
            System.IO.FileStream fs = new System.IO.FileStream(pPath, System.IO.FileMode.Open);
            System.IO.BinaryReader rd = new System.IO.BinaryReader(fs);

            byte[] pData = rd.ReadBytes((int)rd.BaseStream.Length);
            rd.Close();
            Debug.Log("[csvPack] reading " + pPath);
            if (pData != null)
            {
                outpack = csvPack.Load(pData);
            }
            return outpack;
        }
        catch (System.IO.FileNotFoundException e)
        {
            // A missing file or a UnityException while parsing yields null, unlike the byte
            // overload.
            Debug.LogError("[csvPack] " + pPath + " is not found!:" + e.ToString());
            return null;
        }
        catch (UnityException e)
        {
            Debug.LogError("[csvPack] error during load from: " + pPath + ":" + e.Message);
            return null;
        }
    }

    /// <summary>
    /// csvPackデータをアンロードする
    /// </summary>
    /// <param name="dataToUnload"> csvPack</param>
    static public void Unload(csvPack dataToUnload)
    {
        try
        {
            // Replaces the row list with a new empty one; a null argument raises
            // NullReferenceException here, which is caught and logged as a warning.
            dataToUnload.csvRows = new List<csvRow>();
            Debug.Log("[csvPack] unload");
        }
        catch (System.NullReferenceException e)
        {
            Debug.LogWarning("[csvPack] unload for null csvPack: " + e.ToString());
        }
    }
}
