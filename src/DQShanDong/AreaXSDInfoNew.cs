/*
 * Maps a Shandong bill file to an XSD code. ReadQD recognises either a JingJiBiao element that
 * carries a version or a ConstructionProject element, for which it returns the fixed value 房建新.
 * GetXSDCode combines the result of GetQDVersion with the project type and looks the pair up.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using Alvorio.KF11b.Bizlogic.Util;
using Alvorio.XSDHelper.Common;
using Alvorio.XSDHelper.Bizlogic;

namespace Alvorio.XSDHelper.DQShanDong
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
                while (rd.Read())
                {
                    // JingJiBiao tries Version and then Bbh, and when both are empty later
                    // elements are still examined.
                    if (rd.NodeType == System.Xml.XmlNodeType.Element && rd.Name == "JingJiBiao")
                    {
                        if (!string.IsNullOrEmpty(rd.GetAttribute("Version")))
                        {
                            return rd.GetAttribute("Version");
                        }
                        else if (!string.IsNullOrEmpty(rd.GetAttribute("Bbh")))
                        {
                            return rd.GetAttribute("Bbh");
                        }
                    }
                    else if (rd.NodeType == System.Xml.XmlNodeType.Element && rd.Name == "ConstructionProject")
                    {
                        // No attribute is read here. The first ConstructionProject element returns
                        // the literal 房建新, which GetXSDCode matches as "房建新--1" to give "225" for
                        // type "1".
                        return "房建新";
                    }
                }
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
            return string.IsNullOrEmpty(qdVersion) ? "" : qdVersion;
        }

        public override string GetXSDCode(string JsonObject)
        {
            DataRow dr = JsonHelper.JsonToDataRow(JsonObject);
            string QDProjectType = (string)dr["QDProjectType"];

            string qdVersion = GetQDVersion(JsonObject);
            string xsdCode = "";
            // Lower-casing changes only Latin letters, so the 房建新 key stays the same. For example,
            // version "3.2" with type "1" gives "223", and "3.0--2" gives "0". Any unlisted pair,
            // including an empty version, gives "".
            switch (qdVersion.ToLower() + "--" + QDProjectType)
            {
                case "1.0--1":
                    xsdCode = "15";
                    break;
                case "2.0--1":
                    xsdCode = "69";
                    break;
                case "3.0--1":
                    xsdCode = "109";
                    break;
                case "3.1--1":
                    xsdCode = "134";
                    break;
                case "3.2--1":
                    xsdCode = "223";
                    break;
                case "4.0--1":
                    xsdCode = "122";
                    break;
                case "4.1--1":
                    xsdCode = "197";//历城版的影响土石方XSD校验
                    break;
                case "4.2--1":
                    xsdCode = "256";
                    break;
                case "房建新--1":
                    xsdCode = "225";
                    break;
                case "3.0--2":
                    xsdCode = "0";
                    break;
            }
            return xsdCode;
        }
    }
}
