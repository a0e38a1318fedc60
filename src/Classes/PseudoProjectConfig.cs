/*
 * Reads the portal's list of projects from an XML file. Each direct child named Project of the
 * root becomes a name, a short name and the path of that project's own config file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ToolsPortal.Classes
{
    /// <summary>
    /// One project of the portal, with the path of the project's own LORVIVIO config file.
    /// </summary>
    public class PseudoProjectConfig
    {
        public String Name { get; private set; }
        public String ShortName { get; private set; }
        public String ConfigFile { get; private set; }

        public static IEnumerable<PseudoProjectConfig> Load(String filename)
        {
            XDocument doc;
            // With DTDs ignored and no resolver, the reader fetches no external DTDs or entities.
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };
            using (XmlReader reader = XmlReader.Create(filename, settings))
            {
                doc = XDocument.Load(reader);
            }
            IEnumerable<XElement> projectElems = doc.Root.Elements("Project");
            // The file is read at once, but the Select is lazy. Each enumeration builds new
            // objects, and a project missing a child element throws NullReferenceException only
            // then.
            return projectElems.Select(xmlElem => Load(xmlElem));
        }

        public static PseudoProjectConfig Load(XElement xmlElem)
        {
            return new PseudoProjectConfig()
            {
                Name = xmlElem.Element("Name").Value,
                ShortName = xmlElem.Element("ShortName").Value,
                ConfigFile = xmlElem.Element("ConfigFile").Value
            };
        }
    } // PseudoProjectConfig
} // ToolsPortal.Classes
