/*
 * Produces the XSD code for a Sichuan bill file. ReadQD reads up to three attributes of the
 * JingJiBiao element. GetXSDCode first filters by file extension, then rewrites the version
 * according to project type and area code, and finally looks up a lower-cased version--type key.
 * The area code and extension come from the same JSON as the file path.
 */
using System.IO;
using System.Xml;
using System.Data;
using Alvorio.KF11b.Bizlogic.Util;
using Alvorio.XSDHelper.Common;
using Alvorio.XSDHelper.Bizlogic;
using System;

namespace Alvorio.XSDHelper.DQSiChuan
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
                    // Attributes are tried in the order Version, Bbh, DataType. A JingJiBiao with
                    // all three empty is skipped and the scan continues.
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
                        else if (!string.IsNullOrEmpty(rd.GetAttribute("DataType")))
                        {
                            return rd.GetAttribute("DataType");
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

        /// <summary>
        /// 四川版本的变化，DQTXT能处理，只需要提供GetXSD方法，参数是jsonObject
        /// 钢门窗工程(.cjz)不需要经过XSD校验，在方法中直接排除
        /// </summary>
        /// <param name="JsonObject"></param>
        /// <returns></returns>
        public override string GetXSDCode(string JsonObject)
        {
            DataRow dr = JsonHelper.JsonToDataRow(JsonObject);
            string QDProjectType = (string)dr["QDProjectType"];//1---清单文件，2---投标清单文件
            string QDAreaCode = (string)dr["QDAreaCode"];
            string QDExtension = (string)dr["QDExtension"];

            string xsdCode = "";
            // This check runs before the file is read, so a .cjz file in any letter case returns
            // "" without being opened.
            if (!string.IsNullOrEmpty(QDExtension) && QDExtension.ToLower() == ".cjz")
                return xsdCode;

            string qdVersion = GetQDVersion(JsonObject);
            // For type "1", every version except exactly "3.1" becomes "3.0". Such files therefore
            // always map to "87" or "117", even when no version was found.
            if (qdVersion != "3.1" && QDProjectType == "1")
                qdVersion = "3.0";
            // This overrides whatever was read for DQGuangAn type-3 files, which leads to
            // "ga3.0--3" and code "210".
            if (QDAreaCode == "DQGuangAn" && QDProjectType == "3")
                qdVersion = "ga3.0";

            // Lower-casing lets a value such as "JT2009" match "jt2009--2" and give "16". Both
            // "3.0--2" and "1.0--3" give "0", and unmatched pairs give "".
            switch (qdVersion.ToLower() + "--" + QDProjectType)
            {
                case "3.0--1":
                    xsdCode = "87";
                    break;
                case "3.1--1":
                    xsdCode = "117";
                    break;
                case "jt2009--2":
                    xsdCode = "16";
                    break;
                case "3.0--2":
                case "1.0--3":
                    xsdCode = "0";
                    break;
                case "ga3.0--3":
                    xsdCode = "210";
                    break;
                case "1.0--5":
                    xsdCode = "168";
                    break;
            }
            return xsdCode;
        }
    }
}
