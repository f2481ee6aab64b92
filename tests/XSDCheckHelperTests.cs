/*
 * Tests the static XSDCheckHelper entry points: the eight-argument XsdCheck, which validates each
 * given list file against XSD\<code>.xsd; the two-file XsdCheck, which hands a 招标 and 投标 pair to
 * the area's plug-in; and JudgeQD, which spots a Hunan list by its software number. Each test
 * first writes its schemas and list files under the program folder.
 */
using System.IO;
using Alvorio.XSDHelper.Bizlogic;
using Xunit;

namespace Alvorio.XSDHelper.Tests
{
    [Collection("Program folder")]
    public class XSDCheckHelperTests
    {
        [Fact]
        public void XsdCheck_SixPaths_JoinsTheErrorsOfEveryGivenFile()
        {
            TestFiles.Write(Path.Combine("XSD", "251.xsd"), TestFiles.Schema("建设项目", "单项工程"));
            string zbQDFile = TestFiles.Write(TestFiles.NewName(".xml"), "<建设项目><错误/></建设项目>");
            string tbQDFile = TestFiles.Write(TestFiles.NewName(".xml"), "<其他/>");

            // Empty strings stand for files not given. Errors are expected from both named files:
            // zbQDFile holds a forbidden element and tbQDFile has a different root.
            string errors = XSDCheckHelper.XsdCheck("", zbQDFile, "", tbQDFile, "", "", "DQJiangSu", "251");

            Assert.Contains(zbQDFile, errors);
            Assert.Contains(tbQDFile, errors);
        }

        [Fact]
        public void XsdCheck_AnhuiPair_AnswersWhatThePluginFinds()
        {
            // The schemas go in the DQAnHui area folder, where the test expects the plug-in to
            // find 招标.xsd and 投标.xsd.
            TestFiles.Write(Path.Combine("Data", "Area", "DQAnHui", "招标.xsd"), TestFiles.Schema("招标项目", "清单"));
            TestFiles.Write(Path.Combine("Data", "Area", "DQAnHui", "投标.xsd"), TestFiles.Schema("投标项目", "清单"));
            string zbFile = TestFiles.Write(TestFiles.NewName(".xml"), "<招标项目><清单/></招标项目>");
            string tbFile = TestFiles.Write(TestFiles.NewName(".xml"), "<投标项目><清单/></投标项目>");
            string brokenTbFile = TestFiles.Write(TestFiles.NewName(".xml"), "<投标项目><错误/></投标项目>");

            Assert.Equal("", XSDCheckHelper.XsdCheck(zbFile, tbFile, "DQAnHui"));
            string errors = XSDCheckHelper.XsdCheck(zbFile, brokenTbFile, "DQAnHui");
            Assert.Contains(brokenTbFile, errors);
            // Only the 投标 file breaks its schema, so the valid 招标 file must not be named.
            Assert.DoesNotContain(zbFile, errors);
        }

        [Fact]
        public void XsdCheck_AnhuiPair_WithoutThePlugin()
        {
            // For an area with no plug-in, the test expects this fixed message rather than an
            // exception.
            Assert.Equal("QDPDFWriterDlg不存在！", XSDCheckHelper.XsdCheck("zb.xml", "tb.xml", "DQNoSuchArea"));
        }

        [Fact]
        public void JudgeQD_FindsTheHunanSoftwareNumber()
        {
            // The match rests on a 项目其他信息明细 element whose 属性名称 is 软件测评合格编号. The other file has the
            // element but under a different name.
            string hunan = TestFiles.Write(TestFiles.NewName(".xml"), "<工程><项目其他信息明细 属性名称=\"软件测评合格编号\" 属性值=\"1*2\"/></工程>");
            string other = TestFiles.Write(TestFiles.NewName(".xml"), "<工程><项目其他信息明细 属性名称=\"其他\"/></工程>");
            Assert.True(XSDCheckHelper.JudgeQD(hunan));
            Assert.False(XSDCheckHelper.JudgeQD(other));
        }
    }
}
