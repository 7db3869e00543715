/*
 * Loads login credentials from an XML file whose path must be set with SetXmlFilePath before
 * either getter is called. GetVCenterCredential reads the single vCenterCredential child of the
 * root element. GetESXHostCredentials reads every ESXHostCredential child through addCredential
 * into a table keyed by host name. Host names are read as plain text, while username and password
 * are decrypted with DtsRunParameters.KeyContainer. The file is loaded afresh on each call, and
 * failures are logged rather than thrown.
 */
using System;
using System.Security;
using System.Collections;
using System.Xml;
using ObbeVia;

namespace SentryVmVMwareDataCollector {
    class DtsCredentialManager {

	protected string XmlFilePath;	// path to the encrypted XML Credentials data

	// ----- Methods -----
	internal DtsCredentialManager() {
	}
		
	internal string GetXmlFilePath() {
	    return XmlFilePath;
	}

	internal void SetXmlFilePath(string XmlPath) {
	    XmlFilePath = XmlPath;
	}

	internal DtsCredential GetVCenterCredential() {
	    DtsCredential result = new DtsCredential();
	    try {
		XmlDocument doc = new XmlDocument();
		// A null resolver stops the parser from fetching external resources, such as DTDs, that
		// the file refers to.
		doc.XmlResolver = null;
		doc.PreserveWhitespace = true;
		doc.Load(XmlFilePath);

		XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
		nsmgr.AddNamespace("vm", "urn:vm-schema");
		XmlElement root = doc.DocumentElement;
		// The path is relative to the document element, so only a direct child of the root
		// matches; if there are several, the first one wins.
		XmlNode node = root.SelectSingleNode("vCenterCredential", nsmgr);
		if (node != null) {
		    XmlNode aNode = node.SelectSingleNode("hostName", nsmgr);
		    if (aNode != null) {
			result.SetHostName(aNode.InnerText);
		    } else {
			throw new Exception("Missing hostName for vCenterCredential");
		    }
		    aNode = node.SelectSingleNode("username", nsmgr);
		    if (aNode != null) {
			result.SetUserId(RalmedexEncryptionUtil.Decrypt(DtsRunParameters.KeyContainer, aNode.InnerText));
		    } else {
			throw new Exception("Missing userId for vCenterCredential");
		    }
		    aNode = node.SelectSingleNode("password", nsmgr);
		    if (aNode != null)  {
			result.SetPassword(RalmedexEncryptionUtil.Decrypt(DtsRunParameters.KeyContainer, aNode.InnerText));
		    } else {
			throw new Exception("Missing password for vCenterCredential");
		    }
		} else {
		    throw new Exception("Missing vCenterCredential");
		}
	    } catch (Exception e) {
		// Any missing element, load error or decryption failure ends up here, so callers get null
		// rather than a partial credential and must check for it.
		result = null;
		string logMsg  = "GetvCenterCredentials() caught exception " + e.ToString() + "\r\n";
		log.Event(log.ERROR,logMsg);
	    }
	    return result;
	}

	internal Hashtable GetESXHostCredentials() {
	    Hashtable result = new Hashtable();
	    try {
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.PreserveWhitespace = true;
		doc.Load(XmlFilePath);

		XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
		nsmgr.AddNamespace("vm", "urn:vm-schema");
		XmlElement root = doc.DocumentElement;
		XmlNodeList nodes = root.SelectNodes("ESXHostCredential", nsmgr);

		for (int i = 0; nodes != null && i < nodes.Count; i++) {
		    addCredential(result, nsmgr, nodes[i]);
		}
	    } catch (Exception e) {
		// Reached only for failures outside addCredential, such as an unreadable file; the caller
		// then gets an empty table, never null.
		result.Clear();
		string logMsg = "GetESXHostCredentials() caught exception "
		    + e.ToString() + "\r\n";
		log.Event(log.ERROR,logMsg);
	    }
	    return result;
	}

	// ---- Private Methods -----

	private static void addCredential(Hashtable result,
		XmlNamespaceManager nsmgr, XmlNode node)
	{
	    // Every failure here is logged and swallowed, so one bad entry is skipped without stopping
	    // the loop in GetESXHostCredentials.
	    try {
		DtsCredential dc = new DtsCredential();

		XmlNode aNode = node.SelectSingleNode("hostName", nsmgr);
		string vName = "";
		if (aNode != null) {
		    vName = aNode.InnerText;
		} else {
		    throw new Exception("Missing hostName for ESXCredential");
		}
		aNode = node.SelectSingleNode("username", nsmgr);
		if (aNode != null) {
		    dc.SetUserId(RalmedexEncryptionUtil.Decrypt(DtsRunParameters.KeyContainer, aNode.InnerText));
		} else {
		    throw new Exception("Missing userId for ESXCredential for " + vName);
		}
		aNode = node.SelectSingleNode("password", nsmgr);
		if (aNode != null)  {
		    dc.SetPassword(RalmedexEncryptionUtil.Decrypt(DtsRunParameters.KeyContainer, aNode.InnerText));
		} else {
		    throw new Exception("Missing passwordNode for ESXCredential for " + vName);
		}
		// The host name serves only as the key and is not stored on the credential. A repeated
		// host name makes Hashtable.Add throw, so the first entry is kept and the duplicate is
		// logged.
		result.Add(vName, dc);
	    } catch (Exception e) {
		string logMsg = "DtsCredentialManager.addCredential() caught exception "
		    + e.ToString() + "\r\n";
		log.Event(log.ERROR,logMsg);
	    }
	}
    }
}
