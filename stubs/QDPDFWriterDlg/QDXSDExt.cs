// Stand-in for the maker's QDPDFWriterDlg plug-in, which can't be had: only the member that
// Alvorio.XSDHelper calls. It checks the two lists against 招标.xsd and 投标.xsd in its own folder.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Stubs;

namespace QDPDFWriterDlg
{
    public class QDXSDExt
    {
        /// <summary>
        /// 招标清单用招标.xsd、投标清单用投标.xsd校验，返回每个错误一行，都通过时为空
        /// </summary>
        public string CheckZTQDExt(string zbFilePath, string tbFilePath)
        {
            string folder = Path.GetDirectoryName(typeof(QDXSDExt).Assembly.Location);
            List<string> errors = XsdErrors.Of(zbFilePath, Path.Combine(folder, "招标.xsd"));
            errors.AddRange(XsdErrors.Of(tbFilePath, Path.Combine(folder, "投标.xsd")));
            StringBuilder text = new StringBuilder();
            errors.ForEach(e => text.AppendLine(e));
            return text.ToString();
        }
    }
}
