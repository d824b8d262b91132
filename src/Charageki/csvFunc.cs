/*
 * Resolves codes of the form file@field::value@targetField into rows, or a single cell, of a
 * registered CSV pack. ParseCode splits the code, InternalGetRowFromCode looks the file up through
 * CharagekiManager and filters its rows by field value, and GetCellFromCode reads the target field
 * from the first matching row. Parse and lookup failures are logged, not thrown.
 */
using System;
using System.Collections.Generic;

namespace Minerel.Charageki
{
    public class csvFunc
    {
        /// <summary>
        /// Returns an empty list, never null, when the name is not registered or its data is not of
        /// type CSVPACK; otherwise the rows whose fieldname cell equals fieldvalue.
        /// </summary>
        private static List<csvRow> InternalGetRowFromCode(string csvfilename, string fieldname, string fieldvalue)
        {
            List<csvRow> rowlist = new List<csvRow>();

            ExternalData csvdata = CharagekiManager.GetExternalData(csvfilename);

            if (csvdata != null && csvdata.dataType == ExternalData.eTYPE.CSVPACK)
            {
                rowlist = csvdata.dataCsv.GetRows(fieldname, fieldvalue);
            }
            else
            {
                CoreDebug.LogError(
                    "[csvFunc] CSV ExternalData Not registered! (" + csvfilename + ")",
                     "red"
                );
            }
            return rowlist;
        }

        public static bool ParseCode
            (
            string code,
            out string csvfilename, out string fieldname, out string fieldvalue, out string fieldnameToUse, bool allowErrorCheck = true
            )
        {
            fieldnameToUse = fieldvalue = fieldname = csvfilename = string.Empty;
            bool result = false;
            // Empty pieces are dropped, so "a@@b::c@d" still yields three parts, and parts past
            // the third are ignored. Example: "items@id::5@name" gives file "items", field "id",
            // value "5", target "name".
            string[] codeParts = code.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries);

            if (codeParts.Length >= 3)
            {
                csvfilename = codeParts[0];
                fieldnameToUse = codeParts[2];

                // Exactly two non-empty pieces are required, so "id::" or "id::5::x" fail, though
                // the file name and target field set above stay filled.
                string[] fieldParts = codeParts[1].Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);

                if (fieldParts.Length == 2)
                {
                    fieldname = fieldParts[0];
                    fieldvalue = fieldParts[1];

                    result = true;
                }
            }
            if (!result)
            {
                // allowErrorCheck only silences the log; false is returned either way.
                if (allowErrorCheck)
                {
                    CoreDebug.LogError("[csvFunc] csv code is invalid!! " + code, "red");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定コードからcsvRow リストを生成する
        /// </summary>
        /// <param name="code"> 指定コード</param>
        /// <returns> リスト </returns>
        public static List<csvRow> GetRowFromCode(string code)
        {
            string csvfilename, fieldname, fieldvalue, fieldnameToUse;
            if (ParseCode(
                code,
                out csvfilename, out fieldname, out fieldvalue, out fieldnameToUse,
                true))
            {
                return InternalGetRowFromCode(csvfilename, fieldname,fieldvalue);
            }
            // Null means the code did not parse, while an empty list means it parsed but nothing
            // matched.
            return null;
        }

        /// <summary>
        /// 指定コードからcsvCell を取得する
        /// </summary>
        /// <param name="code"> 指定コード</param>
        /// <returns> セル </returns>
        public static csvCell GetCellFromCode(string code)
        {
            string csvfilename, fieldname, fieldvalue, fieldnameToUse;
            if (ParseCode(
                code,
                out csvfilename, out fieldname, out fieldvalue, out fieldnameToUse,
                true))
            {
                var list = InternalGetRowFromCode(csvfilename, fieldname, fieldvalue);

                // Several matches are tolerated with a warning and only the first row is read; its
                // GetCell can still return null when the target field is absent.
                if (list.Count > 1)
                {
                    CoreDebug.LogWarning("[csvFunc] csvRows found=" + list.Count + "!!\n only Row[0] is used!!", "yellow");
                }
                if (list.Count > 0)
                {
                    return list[0].GetCell(fieldnameToUse);
                }
                else
                {
                    CoreDebug.LogError("[csvFunc] No Cell found with the fieldname=" + fieldnameToUse, "red");
                }
            }
            return null;
        }
    }
}
