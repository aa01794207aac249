namespace LFTTestExportTool.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using Xunit;

    /// <summary>
    /// Runs the tool through its entry point, as its user starts it.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// The sample NUnit assembly, copied beside this test assembly with its dependencies.
        /// </summary>
        private static readonly string SampleDll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleTests.dll");

        /// <summary>
        /// The XML file the tool writes beside the sample assembly.
        /// </summary>
        private static readonly string SampleXml = Path.ChangeExtension(SampleDll, "xml");

        /// <summary>
        /// Exports each test method of the sample with its class, and the ALM test's parameters.
        /// </summary>
        [Fact]
        public void ExportsTheSampleTestsBesideTheDll()
        {
            File.Delete(SampleXml);

            string created = Run(SampleDll);
            Assert.Contains("was created successfully.", created);
            Assert.DoesNotContain("replaced", created);

            XElement project = XDocument.Load(SampleXml).Root.Element("Project");
            Assert.Equal("SampleTests.dll", (string)project.Attribute("OutputFile"));
            Assert.Equal("NUnit", (string)project.Attribute("TestingFramework"));
            var tests = project.Element("Tests").Elements("Test").ToDictionary(t => (string)t.Attribute("TestMethod"));
            Assert.Equal(new[] { "LogsIn", "LogsOut", "OpensLoginPage" }, tests.Keys.OrderBy(k => k));
            Assert.All(tests.Values, t => Assert.Equal("SampleTests.LoginTests", (string)t.Attribute("FullyQualifiedClassName")));
            Assert.Equal(new[] { "userName", "attempts" }, ParameterNames(tests["LogsIn"], "InputParameters"));
            Assert.Equal(new[] { "SessionId", "Greeting" }, ParameterNames(tests["LogsIn"], "OutputParameters"));
            Assert.Null(tests["LogsOut"].Element("InputParameters"));
        }

        /// <summary>
        /// A second export says that it replaced the previous file.
        /// </summary>
        [Fact]
        public void SecondRunSaysItReplacedTheFile()
        {
            Run(SampleDll);

            Assert.Contains("It replaced the previous version of this file.", Run(SampleDll));
        }

        /// <summary>
        /// A missing file and a file that is no DLL are refused with their messages.
        /// </summary>
        [Fact]
        public void RejectsAMissingFileAndAFileThatIsNoDll()
        {
            string missing = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Missing.dll");
            Assert.Contains("The file '" + missing + "' was not found.", Run(missing));

            string text = Path.GetTempFileName();
            try
            {
                Assert.Contains("The file '" + text + "' is not a valid DLL file.", Run(text));
            }
            finally
            {
                File.Delete(text);
            }
        }

        /// <summary>
        /// A DLL without NUnit tests gets the not-generated message and no XML file.
        /// </summary>
        [Fact]
        public void WritesNoXmlForADllWithoutNUnitTests()
        {
            string dll = typeof(ProgramTests).Assembly.Location;

            Assert.Contains("The XML file wasn't generated for '" + dll + "'.", Run(dll));
            Assert.False(File.Exists(Path.ChangeExtension(dll, "xml")));
        }

        /// <summary>
        /// No argument, or more than one, prints its message and the usage line and exports nothing.
        /// </summary>
        [Fact]
        public void WrongArgumentCountsPrintTheUsage()
        {
            string none = Run();
            Assert.Contains("The path of the test assembly was not provided.", none);
            Assert.Contains("Usage: ", none);

            File.Delete(SampleXml);
            string two = Run(SampleDll, "extra");
            Assert.Contains("Invalid arguments.", two);
            Assert.Contains("Usage: ", two);
            Assert.False(File.Exists(SampleXml));
        }

        /// <summary>
        /// Starts the tool's entry point with the given arguments.
        /// </summary>
        /// <param name="args">The command line arguments.</param>
        /// <returns>What the tool printed.</returns>
        private static string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assembly.Load("LFTTestExportTool").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }

            return output.ToString();
        }

        /// <summary>
        /// Returns the names of the parameters in a list element of a test.
        /// </summary>
        /// <param name="test">The Test element.</param>
        /// <param name="list">The name of the list element.</param>
        /// <returns>The parameter names in order.</returns>
        private static string[] ParameterNames(XElement test, string list)
        {
            return test.Element(list).Elements("Parameter").Select(p => (string)p.Attribute("Name")).ToArray();
        }
    }
}
