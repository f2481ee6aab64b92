// Part of the stand-ins in stubs/: compiled into both plug-in stand-ins, which check a file the same way.
using System.Collections.Generic;
using System.Xml;

namespace Stubs
{
    static class XsdErrors
    {
        /// <summary>
        /// 用一个XSD校验一个XML文件，返回每个错误一行，以文件路径开头，通过时为空
        /// </summary>
        public static List<string> Of(string filePath, string xsdPath)
        {
            List<string> errors = new List<string>();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(null, xsdPath);
            settings.ValidationEventHandler += (sender, e) => errors.Add(filePath + "(" + e.Exception.LineNumber + "): " + e.Message);
            try
            {
                using (XmlReader reader = XmlReader.Create(filePath, settings))
                {
                    while (reader.Read()) { }
                }
            }
            catch (XmlException ex)
            {
                errors.Add(filePath + ": " + ex.Message);
            }
            return errors;
        }
    }
}
