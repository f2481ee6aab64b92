/*
 * Works out the XSD code for a Ningxia bill file. ReadQD accepts two kinds of element that carry
 * the version, and GetQDVersion turns a missing result into "". GetXSDCode substitutes "gl" as the
 * version for type-2 files that have none, then looks up a lower-cased version--type key.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using Alvorio.KF11b.Bizlogic.Util;
using Alvorio.XSDHelper.Common;
using Alvorio.XSDHelper.Bizlogic;

namespace Alvorio.XSDHelper.DQNingXia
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
                    // Whichever 宁夏电子数据交换文件 or JingJiBiao element comes first with a non-empty
                    // attribute decides the result. Each element tries its own version attribute
                    // before Bbh, and elements with neither are skipped.
                    if (rd.NodeType == System.Xml.XmlNodeType.Element && rd.Name == "宁夏电子数据交换文件")
                    {
                        if (!string.IsNullOrEmpty(rd.GetAttribute("标准版本号")))
                        {
                            return rd.GetAttribute("标准版本号");
                        }
                        else if (!string.IsNullOrEmpty(rd.GetAttribute("Bbh")))
                        {
                            return rd.GetAttribute("Bbh");
                        }
                    }
                    else if (rd.NodeType == System.Xml.XmlNodeType.Element && rd.Name == "JingJiBiao")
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

            string qdVersion = GetQDVersion(JsonObject);
            // A type-2 file that yields no version, including a missing file, is treated as
            // version "gl". It then maps through "gl--2" to "247" instead of falling through to
            // "".
            if (QDProjectType == "2" && string.IsNullOrEmpty(qdVersion))
                qdVersion = "gl";

            string xsdCode = "";
            // The version is lower-cased before matching, so a file value such as "GL" still hits
            // "gl--2". For example, version "3.1" with type "3" gives "259". "3.0--2" returns "0",
            // and unmatched pairs return "".
            switch (qdVersion.ToLower() + "--" + QDProjectType)
            {
                case "1.0--1":
                    xsdCode = "139";
                    break;
                case "1.1--1":
                    xsdCode = "121";
                    break;
                case "2.0--1":
                    xsdCode = "252";
                    break;
                case "gl--2":
                    xsdCode = "247";
                    break;
                case "3.0--2":
                    xsdCode = "0";
                    break;
                case "3.0--3":
                    xsdCode = "227";//投标清单文件3.0的材料明细汇总表.xsd
                    break;
                case "3.1--3":
                    xsdCode = "259";
                    break;
            }
            return xsdCode;
        }
    }
}
