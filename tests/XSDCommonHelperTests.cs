/*
 * Tests XSDCommonHelper, mostly through the Guangxi area. The helper reads the list's 版本号, maps it
 * to an XSD code, and validates the list through the plug-in. It answers an empty string on
 * success and, on failure, a message naming the list type. GuangXiList writes a one-element list
 * under a name of its own. GuangXi builds the helper with city 450100, project type 1, list type 1
 * and schema folder XSD.
 */
using System.IO;
using Xunit;

namespace Alvorio.XSDHelper.Tests
{
    [Collection("Program folder")]
    public class XSDCommonHelperTests
    {
        static string GuangXiList(string version, string child)
        {
            return TestFiles.Write(TestFiles.NewName(".xml"), "<建设项目 版本号=\"" + version + "\"><" + child + " 名称=\"一号楼\"/></建设项目>");
        }

        static XSDCommonHelper GuangXi(string qdFile, bool isZLGL = false)
        {
            return new XSDCommonHelper(qdFile, "DQGuangXi", "450100", "1", "1", "XSD", isZLGL);
        }

        [Fact]
        public void RequireQDVersion_ReadsTheListVersionThroughTheProvinceHandler()
        {
            Assert.Equal("1.1", GuangXi(GuangXiList("1.1", "单项工程")).RequireQDVersion());
        }

        [Fact]
        public void RequireQDXSDCode_MapsTheVersionToItsSchemaCode()
        {
            Assert.Equal("251", GuangXi(GuangXiList("1.1", "单项工程")).RequireQDXSDCode());
        }

        [Fact]
        public void RequireQDXSDCode_GuangXiV20160720_DependsOnZLGL()
        {
            string qdFile = GuangXiList("V20160720", "单项工程");
            // Version V20160720 maps to 276 when isZLGL is true and to 126 otherwise.
            Assert.Equal("276", GuangXi(qdFile, true).RequireQDXSDCode());
            Assert.Equal("126", GuangXi(qdFile).RequireQDXSDCode());
        }

        [Fact]
        public void CityWithNoHandler_FallsBackToTheBaseClass()
        {
            XSDCommonHelper helper = new XSDCommonHelper(GuangXiList("1.1", "单项工程"), "DQHeBei", "130100", "1", "1", "XSD");
            // DQHeBei has no handler, so both reads give empty strings instead of throwing.
            Assert.Equal("", helper.RequireQDVersion());
            Assert.Equal("", helper.RequireQDXSDCode());
        }

        [Fact]
        public void CheckXSDIsOk_WithASchemaCode_ValidatesThroughThePlugin()
        {
            TestFiles.Write(Path.Combine("XSD", "251.xsd"), TestFiles.Schema("建设项目", "单项工程"));
            Assert.Equal("", GuangXi(GuangXiList("1.1", "单项工程")).CheckXSDIsOk());
            // A list with a forbidden child and a file never written both fail with the same list
            // type 1 message.
            Assert.Equal("招标清单文件XSD校验没有通过！！", GuangXi(GuangXiList("1.1", "错误")).CheckXSDIsOk());
            Assert.Equal("招标清单文件XSD校验没有通过！！", GuangXi(TestFiles.NewName(".xml")).CheckXSDIsOk());
            // List type 4 puts no type name into the message.
            Assert.Equal("XSD校验没有通过！！", new XSDCommonHelper(GuangXiList("1.1", "单项工程"), "DQGuangXi", "450100", "1", "4", "XSD").CheckXSDIsOk());
        }

        [Fact]
        public void CheckXSDIsOk_WithNoSchemaCode_PassesAQdzFile()
        {
            // With no XSD code, a .qdz path that was never written still gives an empty string.
            Assert.Equal("", new XSDCommonHelper(TestFiles.NewName(".qdz"), "DQHeBei", "130100", "1", "1", "XSD").CheckXSDIsOk());
        }

        [Theory]
        [InlineData("1", "招标清单文件XSD校验没有通过！！")]
        [InlineData("2", "投标清单文件XSD校验没有通过！！")]
        [InlineData("3", "控制价清单文件XSD校验没有通过！！")]
        [InlineData("5", "XSD校验没有通过！！")]
        public void CheckXSDIsOk_Failure_NamesTheListType(string qdType, string message)
        {
            // These .xml files are never written and DQHeBei gives no XSD code, yet each fails.
            // The message turns on list type: 1 招标, 2 投标, 3 控制价, and 5 the plain form.
            Assert.Equal(message, new XSDCommonHelper(TestFiles.NewName(".xml"), "DQHeBei", "130100", "1", qdType, "XSD").CheckXSDIsOk());
        }
    }
}
