/*
 * Writes and extends the XML file that describes an installation-set instance. Callers fill in the
 * string properties first. They then call CreateInstallationSet to write a new file whose root
 * element carries the set's attributes, or AddProductEntry to append one Product element to an
 * existing file. Each call builds a fresh XmlDocument and saves it to OutputFileName, so nothing
 * carries over between calls except the property values.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

namespace torneTec.MSIBootstrapper.InstallationSetInstanceCreator
{
    public class XMLISInstance
    {
        /// <summary>
        /// Every field starts as an empty string, so a property left unset is written as an empty
        /// attribute rather than being left out.
        /// </summary>
        private string m_description     = "";
        private string m_uniqueName      = "";
        private string m_version         = "";
        private string m_guid            = "";
        private string m_release         = "";
        private string m_isdir           = "";
        private string m_ofName          = "";
        private string m_displayName     = "";
        private string m_relativePath    = "";

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        public string UniqueName
        {
            get { return m_uniqueName; }
            set { m_uniqueName = value; }
        }
        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        public string GUID
        {
            get { return m_guid; }
            set { m_guid = value; }
        }
        public string InstallationSetDir
        {
            get { return m_isdir; }
            set { m_isdir = value; }
        }
        public string OutputFileName
        {
            get { return m_ofName; }
            set { m_ofName = value; }
        }
        public string Release
        {
            get { return m_release; }
            set { m_release = value; }
        }
        public string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }
        public string RelativePath
        {
            get { return m_relativePath; }
            set { m_relativePath = value; }
        }

        public XMLISInstance()
        {
        }

        /// <summary>
        /// Saving overwrites any existing file at OutputFileName, which also drops any Product
        /// elements added to it earlier.
        /// </summary>
        public void CreateInstallationSet()
        {
            XmlDocument xmlDoc = new XmlDocument();            
            // BodyName for UTF-8 is the lower-case name, so the header reads encoding="utf-8".
            XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", System.Text.Encoding.UTF8.BodyName, null);
            xmlDoc.AppendChild(xmlDeclaration);

            XmlNode rootNode = xmlDoc.CreateElement("InstallationSetInstance");

            XmlAttribute desc = xmlDoc.CreateAttribute("Description");
            desc.InnerText = Description;

            XmlAttribute dname = xmlDoc.CreateAttribute("DisplayName");
            dname.InnerText = DisplayName;

            XmlAttribute instset = xmlDoc.CreateAttribute("InstallationSetPath");
            instset.InnerText = InstallationSetDir;

            XmlAttribute vers = xmlDoc.CreateAttribute("Version");
            vers.InnerText = Version;

            XmlAttribute rels = xmlDoc.CreateAttribute("Release");
            rels.InnerText = Release;

            XmlAttribute uname = xmlDoc.CreateAttribute("UniqueName");
            uname.InnerText = UniqueName;

            XmlAttribute guid = xmlDoc.CreateAttribute("Guid");
            guid.InnerText = GUID;            

            // Attributes appear in the output in this append order, not in the order they were
            // created above.
            rootNode.Attributes.Append(desc);
            rootNode.Attributes.Append(dname);
            rootNode.Attributes.Append(instset);
            rootNode.Attributes.Append(guid);
            rootNode.Attributes.Append(rels);
            rootNode.Attributes.Append(vers);
            rootNode.Attributes.Append(uname);

            xmlDoc.AppendChild(rootNode);
            // A relative OutputFileName resolves against the process's current directory.
            xmlDoc.Save(OutputFileName);
        }

        /// <summary>
        /// Reads only Description, RelativePath, DisplayName, Version and UniqueName. GUID, Release
        /// and InstallationSetDir are not used here.
        /// </summary>
        public void AddProductEntry()
        {
            XmlDocument xmlDoc = new XmlDocument();            
            // With no resolver set, Load does not fetch external DTDs or entities that the file
            // refers to.
            xmlDoc.XmlResolver = null;

            FileInfo fi = new FileInfo(OutputFileName);

            // The file is checked before loading so that a missing file raises
            // FileNotFoundException, which Program catches. That exception carries only the
            // default message, not the path.
            if (!fi.Exists)
                throw new FileNotFoundException();

            xmlDoc.Load(fi.FullName);

            // The Product goes under whatever the root element is. Its name is not checked.
            XmlNode rootNode = xmlDoc.DocumentElement;

            XmlNode prod = xmlDoc.CreateElement("Product");

            XmlAttribute desc = xmlDoc.CreateAttribute("Description");
            desc.InnerText = Description;

            XmlAttribute relPath = xmlDoc.CreateAttribute("RelativePath");
            relPath.InnerText = RelativePath;

            XmlAttribute dname = xmlDoc.CreateAttribute("DisplayName");
            dname.InnerText = DisplayName;

            XmlAttribute vers = xmlDoc.CreateAttribute("Version");
            vers.InnerText = Version;

            XmlAttribute uname = xmlDoc.CreateAttribute("UniqueName");
            uname.InnerText = UniqueName;

            // As with the root element, the output order of these attributes follows this append
            // order.
            prod.Attributes.Append(relPath);
            prod.Attributes.Append(desc);
            prod.Attributes.Append(dname);
            prod.Attributes.Append(uname);
            prod.Attributes.Append(vers);

            // There is no duplicate check, so repeating a call with the same UniqueName adds a
            // second Product element.
            rootNode.AppendChild(prod);
            xmlDoc.Save(OutputFileName);
        }
    }
}
