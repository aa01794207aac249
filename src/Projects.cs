/*
 * Root XML element wrapping the single exported Project as a child element.
 */
namespace LFTTestExportTool
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot(ElementName = "Projects")]
    public class Projects
    {
        [XmlElement("Project")]
        public Project Project { get; set; }
    }
}
