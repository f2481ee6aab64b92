/*
 * Reads the bill version from a Chongqing bill XML file and turns it, together with the project
 * type, into an XSD code. GetXSDCode calls GetQDVersion, which calls ReadQD, so each GetXSDCode
 * call parses the JSON twice and opens the file once.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using Alvorio.KF11b.Bizlogic.Util;
using Alvorio.XSDHelper.Common;
using Alvorio.XSDHelper.Bizlogic;

namespace Alvorio.XSDHelper.DQChongQi
{
    class AreaXSDInfoNew : AreaXSDInfo
    {
        /// <summary>
        /// 获取文件中的清单版本,工程量清单和投标清单中的获取方式不一样
        /// </summary>
        /// <returns></returns>
        public override string ReadQD(string JsonObject)
        {
            DataRow dr = JsonHelper.JsonToDataRow(JsonObject);
            string QDFilePath = (string)dr["QDFilePath"];

            if (!File.Exists(QDFilePath))
            {
                return null;
            }
            System.Xml.XmlReader rd = System.Xml.XmlReader.Create(QDFilePath);
            try
            {
                // The whole document is scanned forward. The first 标段 element with a non-empty
                // 标准版本号 wins, and a 标段 with an empty value is skipped so that later ones are still
                // checked.
                while (rd.Read())
                {
                    if (rd.NodeType == System.Xml.XmlNodeType.Element && rd.Name == "标段")
                    {
                        if (!string.IsNullOrEmpty(rd.GetAttribute("标准版本号")))
                        {
                            return rd.GetAttribute("标准版本号");
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                Log.Write2LogFiles("获取清单版本失败：" + err.Message + Environment.NewLine + err.StackTrace);
            }
            finally
            {
                // This runs on every exit, including the early return inside the loop.
                rd.Close();
            }

            return "";
        }

        public override string GetQDVersion(string JsonObject)
        {
            string qdVersion = ReadQD(JsonObject);
            // ReadQD returns null for a missing file and "" when no version is found, and both
            // become "" here.
            return string.IsNullOrEmpty(qdVersion) ? "" : qdVersion;
        }

        public override string GetXSDCode(string JsonObject)
        {
            DataRow dr = JsonHelper.JsonToDataRow(JsonObject);
            string QDProjectType = (string)dr["QDProjectType"];

            string xsdCode = "";
            string qdVersion = GetQDVersion(JsonObject);
            // Version and type are joined into the key, so "3.2.2" and "1" give "3.2.2--1" and
            // code "159". Matching is case-sensitive, and any other pair, including an empty
            // version, leaves "".
            switch (qdVersion + "--" + QDProjectType)
            {
                case "3.2.1--1":
                    xsdCode = "151";
                    break;
                case "3.2.2--1":
                    xsdCode = "159";
                    break;
            }
            return xsdCode;
        }
    }
}
