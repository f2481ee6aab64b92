using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Alvorio.XSDHelper.Tests
{
    /// <summary>
    /// The library joins file names straight onto the program's folder, which ends with a separator
    /// in a program. The domain that xunit makes for the tests under Mono has none, so this adds it
    /// before the first test. The tests run one at a time, as they share schema files and the log.
    /// </summary>
    public class ProgramFolder
    {
        public ProgramFolder()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString())) return;
            // SetupInformation hands out a copy; Mono keeps the domain's own behind this property.
            AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = baseDirectory + Path.DirectorySeparatorChar;
        }
    }

    [CollectionDefinition("Program folder")]
    public class ProgramFolderCollection : ICollectionFixture<ProgramFolder>
    {
    }

    /// <summary>
    /// Writes the files a test needs under the output folder, which the library takes as its base.
    /// </summary>
    static class TestFiles
    {
        public static string Write(string relativePath, string text)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A file name of its own under TestData, so no test reads another's file.</summary>
        public static string NewName(string extension)
        {
            return Path.Combine("TestData", Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>A schema of one root element holding any number of elements named child.</summary>
        public static string Schema(string root, string child)
        {
            const string anyContent = "<xs:sequence><xs:any processContents=\"skip\" minOccurs=\"0\" maxOccurs=\"unbounded\"/></xs:sequence><xs:anyAttribute processContents=\"skip\"/>";
            return "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"" + root + "\"><xs:complexType><xs:sequence>"
                + "<xs:element name=\"" + child + "\" minOccurs=\"0\" maxOccurs=\"unbounded\"><xs:complexType>" + anyContent + "</xs:complexType></xs:element>"
                + "</xs:sequence><xs:anyAttribute processContents=\"skip\"/></xs:complexType></xs:element></xs:schema>";
        }
    }
}
