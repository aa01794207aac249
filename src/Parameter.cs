/*
 * XML element for one parameter, with its name as an attribute.
 */
namespace LFTTestExportTool
{
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "Parameter")]
    public class Parameter
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
    }
}
