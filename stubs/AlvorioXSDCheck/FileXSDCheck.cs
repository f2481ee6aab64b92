// Stand-in for the maker's AlvorioXSDCheck plug-in, which can't be had: only the member that
// Alvorio.XSDHelper calls. It checks the file against XSD\<xsdCode>.xsd under the program's folder.
using System;
using System.Collections.Generic;
using System.IO;
using Stubs;

namespace AlvorioXSDCheck
{
    public class FileXSDCheck
    {
        /// <summary>
        /// 用XSD\xsd代码.xsd校验清单文件，返回每个错误一行，通过时为空
        /// </summary>
        public List<string> CheckXSDFile(string filePath, string xsdCode, string projectType, string biaoDuanType, string qdType, string isSaveProject, string extra1, string extra2, string extra3)
        {
            string xsdPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XSD", xsdCode + ".xsd");
            if (!File.Exists(xsdPath))
            {
                return new List<string> { "XSD代码" + xsdCode + "没有对应的XSD文件：" + xsdPath };
            }
            return XsdErrors.Of(filePath, xsdPath);
        }
    }
}
