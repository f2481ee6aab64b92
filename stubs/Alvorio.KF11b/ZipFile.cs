// Stand-in for the maker's Alvorio.KF11b library, which can't be had: only the member that
// Alvorio.XSDHelper calls, handing the work on to SharpZipLib.
using ICSharpCode.SharpZipLib.Zip;

namespace Alvorio.KF11b.Bizlogic.Util
{
    public class ZipFile
    {
        /// <summary>
        /// 把压缩包的每个文件解压到目标目录，密码为空时不用密码
        /// </summary>
        public static void UnZipFile(string zipPath, string targetFolder, string password)
        {
            FastZip zip = new FastZip();
            zip.Password = string.IsNullOrEmpty(password) ? null : password;
            zip.ExtractZip(zipPath, targetFolder, null);
        }
    }
}
