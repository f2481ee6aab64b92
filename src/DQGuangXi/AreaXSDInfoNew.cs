/*
 * Reads the version from a Guangxi bill XML file and maps it, together with the project type and
 * the IsZLGL value, to an XSD code. GetXSDCode gets the version through GetQDVersion, which wraps
 * ReadQD and substitutes "3.09" when no version was found.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using Alvorio.KF11b.Bizlogic.Util;
using Alvorio.XSDHelper.Common;
using Alvorio.XSDHelper.Bizlogic;

namespace Alvorio.XSDHelper.DQGuangXi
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
                // Here the first 建设项目 or JingJiBiao element decides the result. Its attribute is
                // returned even when empty, which gives "", and no later element is examined.
                while (rd.Read())
                {
                    if (rd.NodeType == System.Xml.XmlNodeType.Element && rd.Name == "建设项目")
                    {
                        return string.IsNullOrEmpty(rd.GetAttribute("版本号")) ? "" : rd.GetAttribute("版本号");
                    }
                    else if (rd.NodeType == System.Xml.XmlNodeType.Element && rd.Name == "JingJiBiao")
                    {
                        return string.IsNullOrEmpty(rd.GetAttribute("Version")) ? "" : rd.GetAttribute("Version");
                    }
                }
                rd.Close();
            }
            catch (System.Exception err)
            {
                Log.Write2LogFiles("获取清单版本失败：" + err.Message + Environment.NewLine + err.StackTrace);
            }
            finally
            {
                rd.Close();
            }
            
            return "";
        }

        public override string GetQDVersion(string JsonObject)
        {
            string qdVersion = ReadQD(JsonObject);
            // A missing file (null) or an absent version ("") falls back to "3.09", so such a file
            // with project type "1" still maps to "93".
            return string.IsNullOrEmpty(qdVersion) ? "3.09" : qdVersion;
        }
        /// <summary>
        /// 广西xsd校验员
        /// </summary>
        /// <param name="JsonObject"></param>
        /// <returns></returns>
        public override string GetXSDCode(string JsonObject)
        {
            DataRow dr = JsonHelper.JsonToDataRow(JsonObject);
            string QDProjectType = (string)dr["QDProjectType"];
            // The flag is true only when the row value is exactly the string "True".
            bool isZLGL = ((string)dr["IsZLGL"] == "True");

            string xsdCode = "",
             qdVersion = GetQDVersion(JsonObject);
            // Keys are case-sensitive. "V20160720--1" is the only case that uses the flag: it
            // chooses "276" when the flag is set and "126" otherwise. Unmatched pairs return "".
            switch (qdVersion + "--" + QDProjectType)
            {
                case "1.0--1":
                    xsdCode = "220";
                    break;
                case "1.1--1":
                    xsdCode = "251";
                    break;
                case "V20160720--1":
                    xsdCode = isZLGL ? "276" : "126";
                    break;
                case "3.09--1":
                    xsdCode = "93";
                    break;
                case "3.3--3":
                    xsdCode = "257";
                    break;
            }
            return xsdCode;
        }
    }
}
