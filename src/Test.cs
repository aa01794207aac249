/*
 * One exported test method: class and method names as attributes, and input and output parameter
 * lists as nested elements, omitted when null.
 */
namespace LFTTestExportTool
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "Test")]
    public class Test
    {
        public List<Parameter> InputParameters { get; set; }

        public List<Parameter> OutputParameters { get; set; }

        [XmlAttribute("FullyQualifiedClassName")]
        public string FullyQualifiedClassName { get; set; }

        [XmlAttribute("TestMethod")]
        public string TestMethod { get; set; }
    }
}
