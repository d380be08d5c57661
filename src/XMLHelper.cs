using System;
using System.Xml;

namespace XMLHelper
{
	public static class XmlHelper
	{
		/// <summary>
		/// Writes a new file holding the declaration and an empty root element. The root gets no
		/// namespace, so the keys stay reachable by plain XPaths such as "/Root/Key".
		/// </summary>
		public static bool CreateXmlDocument(string file, string rootName, string encoding, string namespaceUri)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.AppendChild(doc.CreateXmlDeclaration("1.0", encoding, null));
				doc.AppendChild(doc.CreateElement(rootName));
				doc.Save(file);
				return true;
			}
			catch(Exception e)
			{
				Console.WriteLine("XmlHelper.CreateXmlDocument ... Err:"+e.Message);
				return false;
			}
		}

		public static void InsertNode(string file, string parentXPath, string name, string value)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			XmlElement element = doc.CreateElement(name);
			element.InnerText = value;
			doc.SelectSingleNode(parentXPath).AppendChild(element);
			doc.Save(file);
		}

		/// <summary>
		/// Returns null when no node matches the XPath.
		/// </summary>
		public static string ReadXmlKey(string file, string xpath)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			XmlNode node = doc.SelectSingleNode(xpath);
			return node == null ? null : node.InnerText;
		}

		public static void WriteXmlKey(string file, string xpath, string value)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			XmlNode node = doc.SelectSingleNode(xpath);
			if(node == null)
			{
				throw new XmlException("Node not found: "+xpath);
			}
			node.InnerText = value;
			doc.Save(file);
		}
	}
}
