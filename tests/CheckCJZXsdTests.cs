/*
 * Tests CheckCJZXsd and XSDCommonHelper on .cjz packages. Each package is a zip whose Project file
 * names one 单项工程 file and one 单位工程 file, beside schemas under SiChuanXSD\1.1. A valid package must
 * give an empty message from CheckXSDIsOk. XSDCheckQD must return false when a listed file breaks
 * its schema or is not well formed, and XsdCheck on one file must lead each message with the
 * failing node's path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvorio.XSDHelper.Bizlogic;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Alvorio.XSDHelper.Tests
{
    /// <summary>
    /// Joins the collection whose fixture adds the program folder's trailing separator, so these
    /// tests run one at a time while they rewrite the same schema files.
    /// </summary>
    [Collection("Program folder")]
    public class CheckCJZXsdTests
    {
        /// <summary>
        /// Writes the version 1.1 tender schemas under SiChuanXSD and a .cjz holding Project, one
        /// 单项工程 file and one 单位工程 file.
        /// </summary>
        static string CjzPackage(string danXiangFile, string danWeiFile = "<单位工程><分部分项工程/></单位工程>")
        {
            // The folder name 1.1 matches the 版本号 written into Project below.
            string schemas = Path.Combine("SiChuanXSD", "1.1");
            TestFiles.Write(Path.Combine(schemas, "项目结构-招标.xsd"), TestFiles.Schema("建设项目", "工程数据结构"));
            TestFiles.Write(Path.Combine(schemas, "单项工程.xsd"), TestFiles.Schema("单项工程", "分部工程"));
            TestFiles.Write(Path.Combine(schemas, "单位工程.xsd"), TestFiles.Schema("单位工程", "分部分项工程"));

            string folder = TestFiles.NewName("");
            TestFiles.Write(Path.Combine(folder, "Project"),
                "<建设项目 版本号=\"1.1\"><工程数据结构><单项工程 名称=\"一号楼\" 文件名称=\"DX1.xml\"><单位工程 名称=\"土建\" 文件名称=\"DW1.xml\"/></单项工程></工程数据结构></建设项目>");
            TestFiles.Write(Path.Combine(folder, "DX1.xml"), danXiangFile);
            TestFiles.Write(Path.Combine(folder, "DW1.xml"), danWeiFile);
            string cjzPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder + ".cjz");
            // With recurse false only the three top-level files go in, named relative to the
            // folder, so Project sits at the zip's root.
            new FastZip().CreateZip(cjzPath, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder), false, null);
            return cjzPath;
        }

        [Fact]
        public void CheckXSDIsOk_SichuanCjz_PassesTheValidPackage()
        {
            string cjzPath = CjzPackage("<单项工程><分部工程/></单项工程>");
            Assert.Equal("", new XSDCommonHelper(cjzPath, "DQSiChuan", "510100", "1", "1", "SiChuanXSD").CheckXSDIsOk());
        }

        [Fact]
        public void XSDCheckQD_FailsWhenAListedFileIsMalformedOrBreaksItsSchema()
        {
            // Three failures: a 单项工程 element its schema forbids, an unclosed 单项工程 file, and an
            // unclosed 单位工程 file beside a valid 单项工程.
            Assert.False(new CheckCJZXsd().XSDCheckQD(CjzPackage("<单项工程><错误/></单项工程>"), "SiChuanXSD", "1"));
            Assert.False(new CheckCJZXsd().XSDCheckQD(CjzPackage("<单项工程>"), "SiChuanXSD", "1"));
            Assert.False(new CheckCJZXsd().XSDCheckQD(CjzPackage("<单项工程><分部工程/></单项工程>", "<单位工程>"), "SiChuanXSD", "1"));
        }

        [Fact]
        public void XsdCheck_LeadsEachMessageWithTheNodePath()
        {
            string xmlPath = TestFiles.Write(TestFiles.NewName(".xml"), "<建设项目><工程数据结构/><错误/></建设项目>");
            Stream xsd = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(TestFiles.Schema("建设项目", "工程数据结构")));

            List<string> messages = new CheckCJZXsd().XsdCheck(xmlPath, xsd);

            Assert.Single(messages);
            // The schema allows only 工程数据结构 under the root, so the one message points at 错误.
            Assert.StartsWith("\\建设项目\\错误:", messages[0]);
        }
    }
}
