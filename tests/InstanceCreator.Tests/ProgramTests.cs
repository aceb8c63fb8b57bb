/*
 * Runs the instance-creator program end to end by invoking its assembly entry point with argument
 * arrays, capturing what it prints and reading back the XML file it writes. xUnit creates a new
 * instance of the class for each test, so each test gets its own temp directory, which Dispose
 * deletes. Product tests run the -isi command first, because -product loads an existing instance
 * file. The parser test builds CmdArgParser directly and looks up switches by name.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace torneTec.MSIBootstrapper.InstallationSetInstanceCreator.Tests
{
    // All tests that capture Console.Out stay in this one class: Console.SetOut is global.
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// The initializer runs once per test instance, so tests never share an instance file.
        /// </summary>
        private string m_dir = Directory.CreateTempSubdirectory("InstanceCreator.Tests").FullName;

        private string InstanceFile
        {
            get { return Path.Combine(m_dir, "instance.xml"); }
        }

        public void Dispose()
        {
            // The recursive delete also removes instance.xml and anything else the program left
            // behind.
            Directory.Delete(m_dir, true);
        }

        private string FileArg
        {
            get { return "-file:" + InstanceFile; }
        }

        /// <summary>
        /// Output is captured, not returned by the program, so success is checked as an empty
        /// string.
        /// </summary>
        private static string Run(params string[] args)
        {
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The args array is wrapped in an object[] because Main takes a single string[]
                // parameter. Passed bare, a string[] would be treated as the whole parameter list,
                // one element per parameter.
                typeof(CmdArgParser).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // Console.Out is restored even if the entry point throws, so later tests still
                // write to the real console.
                Console.SetOut(original);
            }
            return output.ToString();
        }

        private string Isi()
        {
            // The -dn and /desc values carry literal quotes, and /desc uses the slash-and-equals
            // form, so this also checks that the parser strips quotes and accepts both syntaxes.
            return Run("-isi", @"-instset:C:\Sets\Suite", "-guid:{1F2E3D4C-0000-4000-8000-000000000001}",
                "-version:2.1.0", "-release:R7", "-un:Suite", "-dn:\"Office Suite\"", "/desc=\"The suite\"", FileArg);
        }

        private XmlElement Root()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(InstanceFile);
            return xmlDoc.DocumentElement;
        }

        [Fact]
        public void HelpPrintsUsage()
        {
            Assert.Contains("possible arguments: -isi", Run("-h"));
            Assert.Contains("possible arguments: -isi", Run("/help"));
        }

        [Fact]
        public void IsiWritesInstanceFile()
        {
            Assert.Equal("", Isi());

            XmlElement root = Root();
            Assert.Equal("InstallationSetInstance", root.Name);
            // An exact count of seven ensures no stray attributes are written beyond the seven
            // checked below.
            Assert.Equal(7, root.Attributes.Count);
            Assert.Equal("The suite", root.GetAttribute("Description"));
            Assert.Equal("Office Suite", root.GetAttribute("DisplayName"));
            Assert.Equal(@"C:\Sets\Suite", root.GetAttribute("InstallationSetPath"));
            Assert.Equal("{1F2E3D4C-0000-4000-8000-000000000001}", root.GetAttribute("Guid"));
            Assert.Equal("R7", root.GetAttribute("Release"));
            Assert.Equal("2.1.0", root.GetAttribute("Version"));
            Assert.Equal("Suite", root.GetAttribute("UniqueName"));
        }

        [Fact]
        public void ProductAddsEntriesToInstanceFile()
        {
            Isi();
            Assert.Equal("", Run("-product", @"-relpath:Products\Writer", "-desc:Text editor", "-dn:Writer", "-un:Writer", "-version:1.0", FileArg));
            Assert.Equal("", Run("-product", @"-relpath:Products\Calc", "-desc:Spreadsheet", "-dn:Calc", "-un:Calc", "-version:1.2", FileArg));

            XmlElement root = Root();
            // Adding products must leave the root's seven attributes unchanged.
            Assert.Equal(7, root.Attributes.Count);
            Assert.Equal("Suite", root.GetAttribute("UniqueName"));

            XmlNodeList products = root.SelectNodes("Product");
            Assert.Equal(2, products.Count);
            // Products stay in insertion order, so Calc, added second, is at index 1.
            XmlElement calc = (XmlElement)products[1];
            Assert.Equal(5, calc.Attributes.Count);
            Assert.Equal(@"Products\Calc", calc.GetAttribute("RelativePath"));
            Assert.Equal("Spreadsheet", calc.GetAttribute("Description"));
            Assert.Equal("Calc", calc.GetAttribute("DisplayName"));
            Assert.Equal("Calc", calc.GetAttribute("UniqueName"));
            Assert.Equal("1.2", calc.GetAttribute("Version"));
            Assert.Equal("Writer", ((XmlElement)products[0]).GetAttribute("UniqueName"));
        }

        [Fact]
        public void ErrorsPrintUsageOrMessage()
        {
            // -release left out
            Assert.Contains("possible arguments", Run("-isi", "-instset:Sets", "-guid:G", "-version:1", "-un:U", "-dn:D", "-desc:X", FileArg));
            // A missing required switch prints usage and creates no file.
            Assert.False(File.Exists(InstanceFile));

            // -isi and -product together are rejected with usage.
            Assert.Contains("possible arguments", Run("-isi", "-product", "-relpath:P", "-desc:X", "-dn:D", "-un:U", "-version:1", FileArg));

            string[] product = { "-product", "-relpath:P", "-desc:X", "-dn:D", "-un:U", "-version:1", FileArg };
            // With no instance file yet, the program prints the FileNotFoundException message.
            // Trim drops the trailing newline.
            Assert.Equal(new FileNotFoundException().Message, Run(product).Trim());

            File.WriteAllText(InstanceFile, "not xml");
            // A file that is not XML makes the program print the XmlDocument parse error.
            Assert.StartsWith("Data at the root level is invalid", Run(product));
        }

        [Fact]
        public void ParserSplitsNamesAndValues()
        {
            // -relpath takes its value from the next token, and -un appears twice, so its value
            // list keeps both in order.
            CmdArgParser cap = new CmdArgParser(new string[] {
                "-un:first", "/dn=Display", "-desc:\"A, B\"", @"-instset:C:\Sets\Suite",
                "-relpath", "Products", "-un:second", "-isi" });

            Assert.Equal("first", cap["un"][0]);
            Assert.Equal("Display", cap["dn"][0]);
            Assert.Equal("A, B", cap["desc"][0]);
            Assert.Equal(@"C:\Sets\Suite", cap["instset"][0]);
            Assert.Equal("Products", cap["relpath"][0]);
            // A switch given without a value maps to an empty list, while a switch never given
            // returns null.
            Assert.Empty(cap["isi"]);
            Assert.Null(cap["h"]);
        }
    }
}
