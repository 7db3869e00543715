/*
 * Edits the parameter XML file in place with a load-modify-save cycle. Each call loads the whole
 * document, changes direct children of the root element, then overwrites the same path with UTF-8,
 * indented output. Elements are located by an XPath string that the caller supplies, evaluated
 * relative to the root. Errors are rethrown to the caller, and the writer is flushed and closed in
 * finally whenever it was created.
 */
using System;
using System.Text;
using System.Xml;

namespace VMCmd
{
    internal class XmlUtil
    {

        /// <summary>
        /// Removes every root child matched by Element and returns true on success; a selector that
        /// matches nothing throws instead of returning false.
        /// </summary>
        public static bool RemoveXmlElement(string XmlFilePath, string Element)
        {
            bool returnValue = false;
            XmlTextWriter xmlwriter = null;
            try
            {

                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(XmlFilePath);
                xDoc.PreserveWhitespace = false;

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
                nsmgr.AddNamespace("vm", "urn:vm-schema");


                XmlElement tRoot = xDoc.DocumentElement;
                XmlNodeList allElements = tRoot.SelectNodes(Element);

                if (allElements.Count == 0)
                    throw new Exception("Specified credentials were not found.");

                // Callers pass child-relative paths, so each match is a direct child of the root,
                // as RemoveChild requires.
                for (int i = 0; i < allElements.Count; i++)
                    tRoot.RemoveChild(allElements[i]);

                //Save the doc and close it
                xmlwriter = new XmlTextWriter(XmlFilePath, System.Text.Encoding.UTF8);
                xmlwriter.Formatting = Formatting.Indented;
                xDoc.Save(xmlwriter);
                returnValue = true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //close the xmlwriter
                if (xmlwriter != null)
                {
                    xmlwriter.Flush();
                    xmlwriter.Close();
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Replaces or adds one credential element: an existing match is removed, and a fresh
        /// element with hostName, username and password children is appended at the end of the
        /// root, so a replaced entry moves to the last position.
        /// </summary>
        public static bool UpdateHostElement(string XmlFilePath, string hostType, string hostIP, string userId, string password, bool vCenter)
        {

            bool returnValue = false;
            XmlTextWriter xmlwriter = null;
            try
            {

                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(XmlFilePath);
                xDoc.PreserveWhitespace = false;

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
                nsmgr.AddNamespace("vm", "urn:vm-schema");

                XmlNode tNode;

                XmlElement tRoot = xDoc.DocumentElement;


                string element = "";

                // For vCenter the element name alone is the selector, so the existing vCenter
                // entry is replaced whatever its host. Otherwise only the entry with the same
                // hostName is replaced, e.g. ESXHostCredential[hostName = "esx01"].
                if (vCenter)
                    element = hostType;
                else
                    element = hostType + "[hostName = \"" + hostIP + "\"]";


                // SelectSingleNode returns only the first match, so if duplicates already exist,
                // just one of them is removed before the new element is added.
                tNode = tRoot.SelectSingleNode(element, nsmgr);

                if(tNode != null)
                    tRoot.RemoveChild(tNode);

                XmlElement ParentElement = xDoc.CreateElement(hostType);

                XmlElement Element = xDoc.CreateElement("hostName");
                Element.InnerText = hostIP;

                XmlElement ElementUser = xDoc.CreateElement("username");
                ElementUser.InnerText = userId;

                XmlElement ElementPass = xDoc.CreateElement("password");
                ElementPass.InnerText = password;

                ParentElement.AppendChild(Element);
                ParentElement.AppendChild(ElementUser);
                ParentElement.AppendChild(ElementPass);

                tRoot.AppendChild(ParentElement);

                //Save the doc and close it
                xmlwriter = new XmlTextWriter(XmlFilePath, System.Text.Encoding.UTF8);
                xmlwriter.Formatting = Formatting.Indented;
                xDoc.Save(xmlwriter);
                returnValue = true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //close the xmlwriter
                if (xmlwriter != null)
                {
                    xmlwriter.Flush();
                    xmlwriter.Close();
                }
            }
            return returnValue;
        }
    }
}
