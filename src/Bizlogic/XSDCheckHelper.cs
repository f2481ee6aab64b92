/*
 * Validates bill-of-quantities list files against XSD rules by loading plugin assemblies from the
 * application directory at runtime and calling them through dynamic binding or reflection. ChecXSD
 * is the entry point: it routes to the ten-argument XsdCheck (AlvorioXSDCheck plugin), to
 * CheckCJZXsd, or to an extension-only pass, and logs any failure. The three-argument XsdCheck and
 * Fanyi load an area-specific QDPDFWriterDlg.dll whose folder is built from areaCode. JudgeQD
 * streams an XML list file looking for one element and attribute pair. No fields are kept between
 * calls.
 */
using Alvorio.KF11b.Bizlogic.Util;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Alvorio.KF11b.Bizlogic;

namespace Alvorio.XSDHelper.Bizlogic
{
    /// <summary>
    /// XSD校验帮助类
    /// </summary>
    public class XSDCheckHelper
    {
        /// <summary>
        /// Validates one list file and returns true only when it passes. A non-empty xsdCode routes
        /// to the plugin check. Otherwise a city code starting with "51" uses CheckCJZXsd.
        /// Otherwise only a .qdz extension passes, and every other case fails. A null cityCode
        /// throws here when xsdCode is empty.
        /// </summary>
        public static bool ChecXSD(string areaCode, string qdFile, string qdType, string xsdCode, string cityCode, string XsdCheckPath, string projectType = "1")
        {
            // IsSuccess starts false, so any route that never sets it fails, for example a
            // cityCode not starting with "51" and an extension other than .qdz.
            bool IsSuccess = false;
            // errorInfo only gets content on the xsdCode route, so failures on the other routes
            // are logged without detail.
            string errorInfo = "";
            //江苏系列校验
            if (!string.IsNullOrEmpty(xsdCode))
            {
                // An empty qdType, an empty path or a missing file all give the same "file does
                // not exist" message, so the check fails before qdType is examined.
                if (!string.IsNullOrEmpty(qdType) && !string.IsNullOrEmpty(qdFile) && File.Exists(qdFile))
                {
                    // Each case puts qdFile into a different positional slot of XsdCheck, with
                    // every other slot empty so only one block there runs: "1" goes to
                    // zbQDFilePath (plugin type "15"), "2" to tbQDFilePath ("16"), "3" to
                    // bdQDFilePath ("17").
                    switch (qdType)
                    {
                        //招标文件清单
                        case "1":
                            errorInfo = XsdCheck("", qdFile, "", "", "", "", areaCode, xsdCode, projectType);
                            break;
                        //投标文件清单
                        case "2":
                            errorInfo = XsdCheck("", "", "", qdFile, "", "", areaCode, xsdCode, projectType);
                            break;
                        //标底清单
                        case "3":
                            errorInfo = XsdCheck("", "", "", "", "", qdFile, areaCode, xsdCode, projectType);
                            break;
                        default:
                            errorInfo = "清单类型不正确！";
                            break;
                    }
                }
                else errorInfo = "清单文件不存在！";
                // Passing means the plugin produced no text at all; a missing AlvorioXSDCheck.dll
                // returns a message and therefore fails.
                if(string.IsNullOrWhiteSpace(errorInfo)) IsSuccess = true;
            }
            else if (cityCode.StartsWith("51"))
            {
                // This route does not test whether qdFile exists; the result is whatever
                // XSDCheckQD returns.
                IsSuccess = new CheckCJZXsd().XSDCheckQD(qdFile, XsdCheckPath, qdType);
            }
            //临时支持一体机不校验
            else if (Path.GetExtension(qdFile).ToLower() == ".qdz")
            {
                // Only the extension is compared, case-insensitively; the file's contents are not
                // validated on this route.
                IsSuccess = true;
            }
            if (!IsSuccess) Log.Write2LogFiles("清单文件XSD校验未通过！\r\n" + errorInfo);
            return IsSuccess;
        }
        /// <summary>
        /// 江苏系列校验
        /// </summary>
        /// <param name="zbFilePath"></param>
        /// <param name="tbFilePath"></param>
        /// <param name="areaCode"></param>
        /// <returns></returns>
        public static string XsdCheck(string zbFilePath, string zbQDFilePath, string tbFilePath, string tbQDFilePath, string bdFilePath, string bdQDFilePath, string areaCode,string xsdCode, string projectType = "1",string biaoDuanType= "1")
        {
            string errorInfo = "";
            // The DLL path is plain concatenation, so it relies on BaseDirectory ending with a
            // directory separator.
            string xsdPath = AppDomain.CurrentDomain.BaseDirectory + "AlvorioXSDCheck.dll";
            if (!File.Exists(xsdPath))
            {
                errorInfo = "AlvorioXSDCheck不存在！";
                return errorInfo;
            }
            Assembly assembly = Assembly.LoadFile(xsdPath);
            Type type = assembly.GetType("AlvorioXSDCheck.FileXSDCheck");

            // Because instance is dynamic, CheckXSDFile is bound only at call time; a renamed
            // method or changed signature in the plugin surfaces as a runtime binder exception,
            // not a build error.
            dynamic instance = Activator.CreateInstance(type);
            //类型为003202的xsd校验时多加了一个中标方自报工程量是否填写的参数
            string ISSaveProject = "";
            // Collects the messages from every supplied file in the order the regions below run.
            StringBuilder myStringBuilder = new StringBuilder();

            #region 招标文件清单(查费标准)
            if (!string.IsNullOrEmpty(zbFilePath))
            {
                // Each file kind has two codes: the fee-standard variant uses "1", "2" or "3", and
                // the list variant uses "15", "16" or "17".
                string qdType = "1";

                // The dynamic result is converted to List<string> at runtime, so the plugin must
                // return something assignable to that type.
                List<string> checkError = instance.CheckXSDFile(zbFilePath, xsdCode, projectType, biaoDuanType, qdType, ISSaveProject, "", "", "");
                // Every message is followed by a newline, so even one message makes the result
                // non-empty and ChecXSD treats it as a failure.
                checkError.ForEach(f => myStringBuilder.Append( f+Environment.NewLine));
            }
            #endregion
            #region 招标文件清单
            if (!string.IsNullOrEmpty(zbQDFilePath))
            {
                string qdType = "15";

                List<string> checkError = instance.CheckXSDFile(zbQDFilePath, xsdCode, projectType, biaoDuanType, qdType, ISSaveProject, "", "", "");
                checkError.ForEach(f => myStringBuilder.Append(f + Environment.NewLine));
            }
            #endregion
            #region 投标文件清单(查费标准)
            if (!string.IsNullOrEmpty(tbFilePath))
            {
                string qdType = "2";

                List<string> checkError = instance.CheckXSDFile(tbFilePath, xsdCode, projectType, biaoDuanType, qdType, ISSaveProject, "", "", "");
                checkError.ForEach(f => myStringBuilder.Append(f + Environment.NewLine));
            }
            #endregion
            #region 投标文件清单
            if (!string.IsNullOrEmpty(tbQDFilePath))
            {
                string qdType = "16";

                List<string> checkError = instance.CheckXSDFile(tbQDFilePath, xsdCode, projectType, biaoDuanType, qdType, ISSaveProject, "", "", "");
                checkError.ForEach(f => myStringBuilder.Append(f + Environment.NewLine));
            }
            #endregion
            #region 标底清单(查费标准)
            if (!string.IsNullOrEmpty(bdFilePath))
            {
                string qdType = "3";

                List<string> checkError = instance.CheckXSDFile(bdFilePath, xsdCode, projectType, biaoDuanType, qdType, ISSaveProject, "", "", "");
                checkError.ForEach(f => myStringBuilder.Append(f + Environment.NewLine));
            }
            #endregion
            #region 标底清单
            if (!string.IsNullOrEmpty(bdQDFilePath))
            {
                string qdType = "17";

                List<string> checkError = instance.CheckXSDFile(bdQDFilePath, xsdCode, projectType, biaoDuanType, qdType, ISSaveProject, "", "", "");
                checkError.ForEach(f => myStringBuilder.Append(f + Environment.NewLine));
            }
            #endregion
            // The result is empty when no path was supplied or no file produced messages, which
            // callers read as a pass.
            errorInfo = myStringBuilder != null ? myStringBuilder.ToString() : "";
            return errorInfo;
        }
        /// <summary>
        /// 安徽专用校验方法
        /// </summary>
        /// <param name="zbFilePath">招标人清单</param>
        /// <param name="tbFilePath">投标人清单</param>
        /// <param name="areaCode">地区码</param>
        /// <returns></returns>
        public static string XsdCheck(string zbFilePath, string tbFilePath, string areaCode)
        {
            string errorInfo = "";
            // The plugin is looked up per area under Data\Area\<areaCode>\.
            string dllPath = AppDomain.CurrentDomain.BaseDirectory + "Data\\Area\\" + areaCode + "\\QDPDFWriterDlg.dll";
            if (!File.Exists(dllPath))
            {
                errorInfo = "QDPDFWriterDlg不存在！";
                return errorInfo;
            }
            Assembly assembly = Assembly.LoadFile(dllPath);
            Type type = assembly.GetType("QDPDFWriterDlg.QDXSDExt");

            // If the type or the CheckZTQDExt method is missing, the method returns an empty
            // string, the same value as a check that reported nothing.
            if (type != null)
            {
                object instance = Activator.CreateInstance(type);
                MethodInfo mi = type.GetMethod("CheckZTQDExt");
                if (mi != null)
                {
                    // The as-cast yields null if the plugin returns a non-string.
                    errorInfo = mi.Invoke(instance, new object[] { zbFilePath, tbFilePath }) as string;
                }
            }
            return errorInfo;
        }
        /// <summary>
        /// 审核日志翻译方法
        /// </summary>
        /// <param name="fileType">清单类型码</param>
        /// <param name="ErrorInfo">错误描述</param>
        /// <param name="areaCode">地区代码</param>
        /// <returns></returns>
        private static string Fanyi(string fileType, string ErrorInfo, string areaCode)
        {
            string result = ErrorInfo;
            string QBdllPath = AppDomain.CurrentDomain.BaseDirectory + "QB\\Area\\" + areaCode + "\\QDPDFWriterDlg.dll";
            string dllPath = AppDomain.CurrentDomain.BaseDirectory + "Data\\Area\\" + areaCode + "\\QDPDFWriterDlg.dll";
            // Either of the two area folders is enough to attempt a translation.
            if (File.Exists(QBdllPath) || File.Exists(dllPath))
            {
                // When both DLLs exist, the copy under QB\Area is loaded in preference to the one
                // under Data\Area.
                Assembly assembly = File.Exists(QBdllPath) ? Assembly.LoadFile(QBdllPath) : Assembly.LoadFile(dllPath);
                Type type = assembly.GetType("QDPDFWriterDlg.QDCheck");
                if (type != null)
                {
                    object instance = Activator.CreateInstance(type);
                    MethodInfo mi = type.GetMethod("GetXSDCheckDesc");
                    if (mi != null)
                    {
                        // If no DLL, type or method is found, the original ErrorInfo is returned
                        // unchanged; a non-string return from the plugin becomes null.
                        result = mi.Invoke(instance, new object[] { fileType, ErrorInfo }) as string;
                    }
                }
            }
            return result;
        }




        /// <summary>
        /// 判断是否是湖南地区(存在相关信息就是湖南地区)
        /// </summary>
        /// <param name="filePath">清单文件xml路径</param>
        /// <returns></returns>
        public static bool JudgeQD(string filePath)
        {
            // A missing file returns false without opening a reader.
            if (!File.Exists(filePath)) return false;
            //获取xml对象
            XmlReader reader = XmlReader.Create(filePath);
            try
            {
                // The reader is forward-only and stops at the first matching element, so large
                // files are not fully loaded.
                while (reader.Read())
                {
                    // A match needs a "项目其他信息明细" element whose "属性名称" attribute equals "软件测评合格编号";
                    // other elements with that name are skipped.
                    if (reader.NodeType == XmlNodeType.Element
                        && reader.Name == "项目其他信息明细"
                        && !string.IsNullOrEmpty(reader.GetAttribute("属性名称"))
                        && reader.GetAttribute("属性名称") == "软件测评合格编号")
                    {
                        // The result does not depend on "属性值"; finding the element alone returns
                        // true, whatever value or '*'-separated parts it holds.
                        string rootAttribute = !string.IsNullOrEmpty(reader.GetAttribute("属性值")) ? reader.GetAttribute("属性值") : "";
                        var ruleVersion = rootAttribute.Split('*').ToList<string>();
                        return true;
                    }
                }
                // The early return above skips this Close, but the finally block still
                // closes the reader; closing twice is harmless for XmlReader.
                reader.Close();
            }
            catch (Exception ex)
            {
                // Malformed XML or read errors are logged and the method falls through to return
                // false.
                Log.Write2LogFiles("获取清单版本失败：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            finally
            {
                // Runs on every exit path, including the early return inside the loop.
                reader.Close();
            }
            return false;
        }
    }
}
