/*
 * Unpacks a CJZ archive into a fresh folder under the application's Temp directory, reads the 版本号
 * attribute from its Project file, and chooses XSD files from a folder named by the area code and
 * that version. XSDCheckQD validates Project against a project-structure schema, then each 单项工程
 * and 单位工程 file named in Project against its own schema, through XsdCheck. Doc_Validate adds each
 * schema error to the shared ValidateInfos list, which XsdCheck clears and returns. XSDCheckQD
 * joins all messages into one comma-separated hint, deletes the temp folder, and returns false
 * after logging when any message exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Alvorio.KF11b.Bizlogic.Util;

namespace Alvorio.XSDHelper.Bizlogic
{
    /// <summary>
    /// CJZ解压后进行XSD校验
    /// </summary>
    public class CheckCJZXsd
    {
        /// <summary>
        /// 获取招标清单版本号
        /// </summary>
        private string GetZBQDVersion(string qdPath)
        {
            // Stays empty when Project cannot be loaded or lacks the 建设项目 root or its 版本号
            // attribute. The exception is only logged, and XSDCheckQD then takes its last branch
            // with an empty version folder in the XSD path.
            string qdVersion = "";
            try
            {
                string projectPathZB = qdPath + "\\Project";
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities that the file
                // refers to.
                doc.XmlResolver = null;
                doc.Load(projectPathZB);
                XmlNode xn = doc.SelectSingleNode("/建设项目");
                qdVersion = xn.Attributes["版本号"].Value;
            }
            catch (Exception ex)
            {
                Log.Write2LogFiles("获取cjz清单版本失败：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return qdVersion;
        }

        /// <summary>
        /// 获取解压目录下的文件路径，文件必须位于解压目录内
        /// </summary>
        private static string GetEntryPath(string basePath, string fileName)
        {
            // The trailing separator is added so that the prefix test below cannot match a sibling
            // folder whose name merely starts with the same text, such as "…\abc2\" against
            // "…\abc\".
            string baseFull = Path.GetFullPath(basePath);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." and collapses doubled separators. For example, base
            // "C:\t\g\" with "a.xml" gives "C:\t\g\a.xml", which passes, while "..\x.xml" gives
            // "C:\t\x.xml", which fails the prefix test and throws.
            string fullPath = Path.GetFullPath(basePath + "\\" + fileName);
            if (!fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("文件名称不在清单目录内：" + fileName);
            return fullPath;
        }

        /// <summary>
        /// 使用XSD校验Project\一级目录2\二级目录3\单位工程\分部分项工程
        /// </summary>
        /// <param name="XMLPath"></param>
        /// <param name="areaCode"></param>
        /// <param name="qdType"></param>
        /// <returns></returns>
        public bool XSDCheckQD(string XMLPath, string areaCode, string qdType)
        {
            string strHint = "";

            // Each call gets a new GUID folder, so separate runs do not share unpacked files.
            string qdTempPath = AppDomain.CurrentDomain.BaseDirectory + "Temp\\QB\\CJZFileTemp\\" + Guid.NewGuid().ToString() + "\\";
            if (Directory.Exists(qdTempPath)) //删除之前的临时文件
                Directory.Delete(qdTempPath, true);
            // Everything below expects this call to leave a file named Project at the root of
            // qdTempPath.
            ZipFile.UnZipFile(XMLPath, qdTempPath, "");

            // This read happens outside the try. An empty result does not stop the run; it only
            // steers it into the final else branch.
            string qdVersion = GetZBQDVersion(qdTempPath);

            try
            {
                // For example, area code "X" and version "2.0" give "X\2.0\", so the project
                // schema for qdType "2" is read from BaseDirectory + "X\2.0\项目结构 - 投标.xsd".
                string CurAreaCode = areaCode + "\\" + qdVersion + "\\";  //拼接当前区域的xsd路径
                string projectXsdPath = "";
                string danXiangXsdPath = "";
                string danWeiXsdPath = "";
                #region 判断是否为2.0版本的XSD，根据不同地区版本类型，假如有2.x以上的地区，在这里进行添加判断

                if (qdVersion == "2.0")
                {
                    switch (qdType) //根据清单类型，替换XSD文件
                    {
                        case "1"://招标类型
                            projectXsdPath = "项目结构 - 招标.xsd";
                            danXiangXsdPath = "单项工程 - 招标.xsd";
                            danWeiXsdPath = "单位工程 - 招标.xsd";
                            break;
                        case "2":
                            projectXsdPath = "项目结构 - 投标.xsd";
                            danXiangXsdPath = "单项工程 - 投标.xsd";
                            danWeiXsdPath = "单位工程 - 投标.xsd";
                            break;
                        case "3":
                            projectXsdPath = "项目结构 - 控制价.xsd";
                            danXiangXsdPath = "单项工程 - 控制价.xsd";
                            danWeiXsdPath = "单位工程 - 控制价.xsd";
                            break;
                        // Any other qdType leaves the three names empty. The path then names the
                        // folder itself, so ReadAllBytes throws and the outer catch sets the fixed
                        // message.
                        default:
                            break;
                    }
                    string xsdFilePath = AppDomain.CurrentDomain.BaseDirectory + CurAreaCode + projectXsdPath;
                    // The schema bytes are copied into memory. XsdCheck's reader consumes this
                    // stream, so a fresh stream is built for each file checked.
                    Stream xsdStream = new MemoryStream(File.ReadAllBytes(xsdFilePath));//根据xsd文件名称创建文件流
                    // Each returned message is appended with a trailing comma. Any text in strHint
                    // at the end makes the check fail.
                    List<string> isValidateList = XsdCheck(qdTempPath + "\\Project", xsdStream);
                    if (isValidateList.Count > 0)
                    {
                        isValidateList.ForEach(p =>
                        {
                            strHint += p + ",";
                        });
                    }

                    //分部分项校验
                    string danXiangName = ""; //单项工程名称
                    string danXiangWJMC = ""; //单项工程文件名称
                    List<string> isValidateList2 = new List<string>();
                    string xsdFilePath2 = AppDomain.CurrentDomain.BaseDirectory + CurAreaCode + danXiangXsdPath;

                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    // Project is loaded again here so its structure can be walked for the names of
                    // the sub-files.
                    doc.Load(qdTempPath + "\\Project");
                    Stream xsdStream2 = null;
                    // Each 单项工程 element carries a 文件名称 attribute naming a file inside the temp
                    // folder.
                    XmlNodeList xnl = doc.SelectNodes("/建设项目/工程数据结构/单项工程");
                    foreach (XmlNode xn in xnl)
                    {
                        // A missing 名称 or 文件名称 attribute throws NullReferenceException, which
                        // reaches the outer catch and replaces all messages gathered so far.
                        danXiangName = xn.Attributes["名称"].Value; //拿到文件名称
                        danXiangWJMC = xn.Attributes["文件名称"].Value; //拿到文件名称
                        // This call sits outside the inner try. A file name that resolves outside
                        // the temp folder therefore goes to the outer catch and ends the whole
                        // check.
                        string danXiangFile = GetEntryPath(qdTempPath, danXiangWJMC);
                        try
                        {
                            xsdStream2 = new MemoryStream(File.ReadAllBytes(xsdFilePath2));//根据xsd文件名称创建文件流
                            isValidateList2 = XsdCheck(danXiangFile, xsdStream2);
                            if (isValidateList2.Count > 0)
                            {
                                isValidateList2.ForEach(p =>
                                {
                                    strHint += p + ",";
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            // A load or schema failure for one file is recorded as its message,
                            // and the loop moves on to the next file.
                            strHint += ex.Message + ",";
                        }
                        finally
                        {
                            // Only the stream from this iteration is closed. The next iteration
                            // overwrites the variable with a new stream.
                            if (xsdStream2 != null)
                                xsdStream2.Close();
                        }
                    }

                    //单位校验
                    string danWeiName = ""; //单位工程名称
                    string danWeiWJMC = ""; //单位工程文件名称
                    List<string> isValidateList3 = new List<string>();
                    string xsdFilePath3 = AppDomain.CurrentDomain.BaseDirectory + CurAreaCode + danWeiXsdPath;
                    Stream xsdStream3 = null;
                    // This path gathers 单位工程 elements under every 单项工程 into one flat list. Each
                    // listed file is checked against the same unit schema.
                    XmlNodeList xnl2 = doc.SelectNodes("/建设项目/工程数据结构/单项工程/单位工程");
                    foreach (XmlNode xn in xnl2)
                    {
                        danWeiName = xn.Attributes["名称"].Value; //拿到文件名称
                        danWeiWJMC = xn.Attributes["文件名称"].Value; //拿到文件名称
                        string danWeiFile = GetEntryPath(qdTempPath, danWeiWJMC);
                        try
                        {
                            xsdStream3 = new MemoryStream(File.ReadAllBytes(xsdFilePath3));//根据xsd文件名称创建文件流
                            isValidateList3 = XsdCheck(danWeiFile, xsdStream3);
                            if (isValidateList3.Count > 0)
                            {
                                isValidateList3.ForEach(p =>
                                {
                                    strHint += p + ",";
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            strHint += ex.Message + ",";
                        }
                        finally
                        {
                            if (xsdStream3 != null)
                                xsdStream3.Close();
                        }
                    }
                }
                else if (qdVersion == "1.1")
                {
                    // For version 1.1, qdType "1" or "3" selects the 招标 schema, and any other
                    // value, including "2", selects 投标. Sub-files use the single 单项工程.xsd and
                    // 单位工程.xsd.
                    string xsdFilePath = AppDomain.CurrentDomain.BaseDirectory + CurAreaCode + ((qdType == "1" || qdType == "3") ? "项目结构-招标.xsd" : "项目结构-投标.xsd");
                    Stream xsdStream = new MemoryStream(File.ReadAllBytes(xsdFilePath));//根据xsd文件名称创建文件流
                    List<string> isValidateList = XsdCheck(qdTempPath + "\\Project", xsdStream);
                    if (isValidateList.Count > 0)
                    {
                        isValidateList.ForEach(p =>
                        {
                            strHint += p + ",";
                        });
                    }

                    //分部分项校验
                    string danXiangName = ""; //单项工程名称
                    string danXiangWJMC = ""; //单项工程文件名称
                    List<string> isValidateList2 = new List<string>();
                    string xsdFilePath2 = AppDomain.CurrentDomain.BaseDirectory + CurAreaCode + "单项工程.xsd";

                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(qdTempPath + "\\Project");
                    Stream xsdStream2 = null;
                    XmlNodeList xnl = doc.SelectNodes("/建设项目/工程数据结构/单项工程");
                    foreach (XmlNode xn in xnl)
                    {
                        danXiangName = xn.Attributes["名称"].Value; //拿到文件名称
                        danXiangWJMC = xn.Attributes["文件名称"].Value; //拿到文件名称
                        string danXiangFile = GetEntryPath(qdTempPath, danXiangWJMC);
                        try
                        {
                            xsdStream2 = new MemoryStream(File.ReadAllBytes(xsdFilePath2));//根据xsd文件名称创建文件流
                            isValidateList2 = XsdCheck(danXiangFile, xsdStream2);
                            if (isValidateList2.Count > 0)
                            {
                                isValidateList2.ForEach(p =>
                                {
                                    strHint += p + ",";
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            strHint += ex.Message + ",";
                        }
                        finally
                        {
                            if (xsdStream2 != null)
                                xsdStream2.Close();
                        }
                    }

                    //单位校验
                    string danWeiName = ""; //单位工程名称
                    string danWeiWJMC = ""; //单位工程文件名称
                    List<string> isValidateList3 = new List<string>();
                    string xsdFilePath3 = AppDomain.CurrentDomain.BaseDirectory + CurAreaCode + "单位工程.xsd";
                    Stream xsdStream3 = null;
                    XmlNodeList xnl2 = doc.SelectNodes("/建设项目/工程数据结构/单项工程/单位工程");
                    foreach (XmlNode xn in xnl2)
                    {
                        danWeiName = xn.Attributes["名称"].Value; //拿到文件名称
                        danWeiWJMC = xn.Attributes["文件名称"].Value; //拿到文件名称
                        string danWeiFile = GetEntryPath(qdTempPath, danWeiWJMC);
                        try
                        {
                            xsdStream3 = new MemoryStream(File.ReadAllBytes(xsdFilePath3));//根据xsd文件名称创建文件流
                            isValidateList3 = XsdCheck(danWeiFile, xsdStream3);
                            if (isValidateList3.Count > 0)
                            {
                                isValidateList3.ForEach(p =>
                                {
                                    strHint += p + ",";
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            strHint += ex.Message + ",";
                        }
                        finally
                        {
                            if (xsdStream3 != null)
                                xsdStream3.Close();
                        }
                    }
                }
                else
                {
                    //项目校验
                    string xsdFilePath = AppDomain.CurrentDomain.BaseDirectory + CurAreaCode + ((qdType == "1" || qdType == "3") ? "项目结构-招标.xsd" : "项目结构-投标.xsd");
                    // This branch also serves an empty version. It matches 1.1 for the project and
                    // 单项工程 schemas; only the 单位工程 schema differs.
                    Stream xsdStream = new MemoryStream(File.ReadAllBytes(xsdFilePath));//根据xsd文件名称创建文件流
                    List<string> isValidateList = XsdCheck(qdTempPath + "\\Project", xsdStream);
                    if (isValidateList.Count > 0)
                    {
                        isValidateList.ForEach(p =>
                        {
                            strHint += p + ",";
                        });
                    }

                    //分部分项校验
                    string danXiangName = ""; //单项工程名称
                    string danXiangWJMC = ""; //单项工程文件名称
                    List<string> isValidateList2 = new List<string>();
                    string xsdFilePath2 = AppDomain.CurrentDomain.BaseDirectory + CurAreaCode + "单项工程.xsd";

                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(qdTempPath + "\\Project");
                    Stream xsdStream2 = null;
                    XmlNodeList xnl = doc.SelectNodes("/建设项目/工程数据结构/单项工程");
                    foreach (XmlNode xn in xnl)
                    {
                        danXiangName = xn.Attributes["名称"].Value; //拿到文件名称
                        danXiangWJMC = xn.Attributes["文件名称"].Value; //拿到文件名称
                        string danXiangFile = GetEntryPath(qdTempPath, danXiangWJMC);
                        try
                        {
                            xsdStream2 = new MemoryStream(File.ReadAllBytes(xsdFilePath2));//根据xsd文件名称创建文件流
                            isValidateList2 = XsdCheck(danXiangFile, xsdStream2);
                            if (isValidateList2.Count > 0)
                            {
                                isValidateList2.ForEach(p =>
                                {
                                    strHint += p + ",";
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            strHint += ex.Message + ",";
                        }
                        finally
                        {
                            if (xsdStream2 != null)
                                xsdStream2.Close();
                        }
                    }

                    //单位校验
                    string danWeiName = ""; //单位工程名称
                    string danWeiWJMC = ""; //单位工程文件名称
                    List<string> isValidateList3 = new List<string>();
                    // Here the unit schema follows qdType in the same way as the project schema:
                    // "1" or "3" gives 招标, and anything else gives 投标.
                    string xsdFilePath3 = AppDomain.CurrentDomain.BaseDirectory + CurAreaCode + ((qdType == "1" || qdType == "3") ? "单位工程-招标.xsd" : "单位工程-投标.xsd");
                    Stream xsdStream3 = null;
                    XmlNodeList xnl2 = doc.SelectNodes("/建设项目/工程数据结构/单项工程/单位工程");
                    foreach (XmlNode xn in xnl2)
                    {
                        danWeiName = xn.Attributes["名称"].Value; //拿到文件名称
                        danWeiWJMC = xn.Attributes["文件名称"].Value; //拿到文件名称
                        string danWeiFile = GetEntryPath(qdTempPath, danWeiWJMC);
                        try
                        {
                            xsdStream3 = new MemoryStream(File.ReadAllBytes(xsdFilePath3));//根据xsd文件名称创建文件流
                            isValidateList3 = XsdCheck(danWeiFile, xsdStream3);
                            if (isValidateList3.Count > 0)
                            {
                                isValidateList3.ForEach(p =>
                                {
                                    strHint += p + ",";
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            strHint += ex.Message + ",";
                        }
                        finally
                        {
                            if (xsdStream3 != null)
                                xsdStream3.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that reaches here discards every message collected so far, so the
                // log shows only this fixed text.
                strHint = "投标清单接口校验存在问题，请使用正确的投标清单！";
            }
            #endregion

            // Deletion comes after the outer catch, so it runs whether or not the checks threw.
            if (Directory.Exists(qdTempPath)) //删除本次的临时文件
                Directory.Delete(qdTempPath, true);
            if (!string.IsNullOrEmpty(strHint))
            {
                Log.Write2LogFiles("xsd校验不通过：" + strHint);
                return false;
            }

            return true;
        }

        /// <summary> 
        /// 使用XSD验证XML文件内容 
        /// </summary> 
        /// <param name="XmlFilePath">XML文件地址包括文件名</param> 
        /// <param name="xsdStream">XSD文件流</param> 
        /// <returns>验证信息集合，如果通过集合为空</returns> 
        public List<string> XsdCheck(string XmlFilePath, Stream xsdStream)
        {
            // ValidateInfos is a field, and this method returns that same list object. Each call
            // therefore empties the previous call's results, which XSDCheckQD has already copied
            // into its hint string.
            ValidateInfos.Clear();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // Malformed XML throws here before any schema work, and the exception propagates to
            // the caller.
            xmlDoc.Load(XmlFilePath); //要校验的xml地址

            XmlReaderSettings settings = new XmlReaderSettings();
            // Allowing DTD processing lets the XSD stream itself contain a DTD without the reader
            // rejecting it.
            settings.ProhibitDtd = false;
            using (XmlReader reader = XmlReader.Create(xsdStream, settings))
            {
                XmlSchemaSet schema = new XmlSchemaSet();
                // Passing null takes the target namespace from the schema's own targetNamespace
                // attribute.
                schema.Add(null, reader); //将第二个XSD文件添加到XML架构
                xmlDoc.Schemas = schema; //关联架构
                ValidateInfos.Clear();
                // Because a handler is supplied, schema errors and warnings arrive as calls to
                // Doc_Validate instead of exceptions, so every one is collected rather than only
                // the first.
                xmlDoc.Validate(Doc_Validate); //测试XML架构符合过程   
            }

            XmlReader xr = XmlReader.Create(XmlFilePath);
            while (xr.Read()) //遍历XML文件
            {
                //标签
                if (xr.IsStartElement())
                {
                    xr.Read();
                }
            }
            xr.Close();

            return ValidateInfos; //返回验证信息
        }
        /// <summary> 
        /// 验证XML格式结果 
        /// </summary> 
        /// <param name="sender"></param> 
        /// <param name="e"></param> 
        private void Doc_Validate(object sender, ValidationEventArgs e)
        {
            //获取当前文档上下文节点
            string nodes = "";
            // Only XmlSchemaValidationException carries a SourceObject. Other exceptions yield the
            // bare message without a node path.
            if (e.Exception is XmlSchemaValidationException)
            {
                object sourceObject = ((XmlSchemaValidationException)e.Exception).SourceObject;
                XmlNode xn = null;

                // For an attribute, the path is built from its owning element, because an
                // attribute's ParentNode is null.
                if (sourceObject is XmlAttribute)
                {
                    xn = (sourceObject as XmlAttribute).OwnerElement;
                }
                else if (sourceObject is XmlNode)
                {
                    xn = (sourceObject as XmlNode);
                }

                // The loop walks up to the document node. For an error on 单位工程 under 建设项目, nodes
                // becomes "#document\建设项目\单位工程\".
                for (; xn != null; xn = xn.ParentNode)
                {
                    nodes = xn.Name + "\\" + nodes;
                }
                // Stripping "#document" and the trailing backslash turns that example into
                // "\建设项目\单位工程", and the message becomes "\建设项目\单位工程:" followed by the error text.
                if (nodes.StartsWith("#document"))
                { nodes = nodes.Substring("#document".Length); }
                nodes = nodes.TrimEnd(new char[] { '\\' });
            }

            string info = "";
            if (!string.IsNullOrEmpty(nodes))
            {
                info = nodes + ":" + e.Message; //验证信息
            }
            else
            {
                info = e.Message; //验证信息
            }
            ValidateInfos.Add(info);//添加到集合中
        }

        /// <summary>
        /// Filled by Doc_Validate during Validate and returned by XsdCheck. Its contents last only
        /// until the next XsdCheck call clears them.
        /// </summary>
        List<string> ValidateInfos = new List<string>();
    }
}
