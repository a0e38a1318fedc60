/*
 * Turns each Service element under an XML file's root into a config holding a name and a web host
 * URI; the file-level Load parses the document, then maps each element through the element-level
 * Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace ToolsPortal.Classes
{
    public class PseudoStatsServerConfig
    {
        public String Name { get; private set; }
        public Uri WebHost { get; private set; }

        public static IEnumerable<PseudoStatsServerConfig> Load(String filename)
        {
            XDocument doc;
            // DTDs are skipped and no resolver is set, so parsing fetches no external resources.
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };
            using (XmlReader reader = XmlReader.Create(filename, settings))
            {
                doc = XDocument.Load(reader);
            }
            IEnumerable<XElement> serviceElems = doc.Root.Elements("Service");
            // Select is lazy, so each element is converted, and any bad entry throws, only when
            // the result is enumerated.
            return serviceElems.Select(xmlElem => Load(xmlElem));
        }

        public static PseudoStatsServerConfig Load(XElement xmlElem)
        {
            return new PseudoStatsServerConfig()
            {
                Name = xmlElem.Element("Name").Value,
                WebHost = new Uri(xmlElem.Element("WebHost").Value)
            };
        }
    } // PseudoStatsServerConfig
} // ToolsPortal.Classes
