/*
 * Project element holding the exported tests as a nested element list, plus output file name and
 * testing framework as attributes.
 */
namespace LFTTestExportTool
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "Project")]
    public class Project
    {
        public List<Test> Tests { get; set; }

        [XmlAttribute("OutputFile")]
        public string OutputFile { get; set; }

        [XmlAttribute("TestingFramework")]
        public string TestingFramework { get; set; }
    }
}
