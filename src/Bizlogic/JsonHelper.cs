/*
 * Turns a JSON object string into one DataRow. The text is deserialized into a dictionary, each
 * key becomes a column of a new table, and each value is stored in a single row that is added to
 * that table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Compilation;
using System.IO.Compression;
using System.Xml.Schema;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;

namespace Alvorio.XSDHelper.Bizlogic
{
    public class JsonHelper
    {
        /// <summary>
        /// json字符串转换为datarow对象
        /// </summary>
        public static DataRow JsonToDataRow(string JsonStr)
        {
            try
            {
                Dictionary<string, object> jsonobj = JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonStr);
                DataTable dt = new DataTable();
                DataRow row = dt.NewRow();
                foreach (KeyValuePair<string, object> item in jsonobj)
                {
                    // Column names in a DataTable match without regard to case by default, so keys
                    // such as "Id" and "id" share one column and the later value wins.
                    if (!dt.Columns.Contains(item.Key))
                    {
                        dt.Columns.Add(item.Key);
                        row[item.Key] = item.Value;
                    }
                    else
                    {
                        row[item.Key] = item.Value;
                    }
                }
                dt.Rows.Add(row);
                // The row stays attached to its new table, so callers can read the column names
                // through its Table property.
                return dt.Rows[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
