/*
 * Maps a Hunan bill file to an XSD code. ReadQD pulls a version from the JingJiBiao element,
 * GetQDVersion turns a missing result into "", and GetXSDCode combines that version with the
 * project type taken from the same JSON.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using Alvorio.KF11b.Bizlogic.Util;
using Alvorio.XSDHelper.Common;
using Alvorio.XSDHelper.Bizlogic;

namespace Alvorio.XSDHelper.DQHuNan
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
                // Version is preferred over Bbh. When both are empty on a JingJiBiao element, the
                // scan moves on to any later JingJiBiao instead of stopping.
                while (rd.Read())
                {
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

            // This is reached when no element supplied a version, or when reading threw and the
            // error was logged.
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

            string xsdCode = "";
            string qdVersion = GetQDVersion(JsonObject);
            // The match on version--type is exact and case-sensitive; for example "1.1" with type
            // "1" gives "212". "3.0--2" yields the non-empty code "0", which differs from the ""
            // returned for unmatched pairs.
            switch (qdVersion + "--" + QDProjectType)
            {
                case "1.0--1":
                    xsdCode = "127";
                    break;
                case "1.1--1":
                    xsdCode = "212";
                    break;
                case "3.0--2":
                    xsdCode = "0";
                    break;
                case "3.0--3":
                    xsdCode = "210";
                    break;
            }
            return xsdCode;
        }
    }
}
