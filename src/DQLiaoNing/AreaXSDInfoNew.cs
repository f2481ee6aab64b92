/*
 * Finds the XSD code for a Liaoning bill file from the version stored in its JingJiBiao element
 * and the project type passed in the JSON. GetXSDCode calls GetQDVersion, which calls ReadQD, and
 * each level that reads fields turns the JSON into its own DataRow.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using Alvorio.KF11b.Bizlogic.Util;
using Alvorio.XSDHelper.Common;
using Alvorio.XSDHelper.Bizlogic;

namespace Alvorio.XSDHelper.DQLiaoNing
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

            // A missing file returns null before any XML is opened, and GetQDVersion turns that
            // null into "".
            if (!File.Exists(QDFilePath))
            {
                return null;
            }
            System.Xml.XmlReader rd = System.Xml.XmlReader.Create(QDFilePath);
            try
            {
                while (rd.Read())
                {
                    // Within each JingJiBiao, Version is tried before Bbh, and if both are empty
                    // the scan continues.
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

            string xsdCode = "",
             qdVersion = GetQDVersion(JsonObject);
            // For example, version "4.0" with type "1" forms "4.0--1" and returns "110". The
            // lookup is exact and case-sensitive. "3.0--2" returns "0", and any unlisted pair,
            // including an empty version, returns "".
            switch (qdVersion + "--" + QDProjectType)
            {
                case "5.0--1":
                    xsdCode = "145";
                    break;
                case "5.1--1":
                    xsdCode = "243";
                    break;
                case "4.0--1":
                    xsdCode = "110";
                    break;
                case "3.0--2":
                    xsdCode = "0";
                    break;
            }
            return xsdCode;
        }
    }
}
