/*
 * Turns name/value pairs into a request XML string and reads a server's response XML back into an
 * error code, an error message and either the whole document, the response element or a flat
 * dictionary of its children. The three ParseResponse overloads chain: the dictionary overload
 * calls the node overload, which calls the document overload, and only the document overload loads
 * and checks the XML.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using CalneDor.Core;

namespace CalneDor.Licensing.Services
{
	/// <summary>
	/// Provides facilities for exchanging Xml data when communicating with the server.
	/// </summary>
	public static class ScriptUtils
	{
		public const string XmlNodeRequest = "request";
		public const string XmlNodeResponse = "response";
		public const string XmlNodeErrorCode = "errorcode";
		public const string XmlNodeErrorMessage = "errormessage";

		/// <summary>
		/// Every key is checked as an XML name and every value as non-null before anything is
		/// written, so a bad entry throws before any output exists. The result has the shape
		/// &lt;request&gt;&lt;name&gt;value&lt;/name&gt;...&lt;/request&gt;, with no indentation.
		/// </summary>
		public static string EncodeRequest(Dictionary<string, string> request)
		{
			Checks.CheckNotNull(request);

			foreach (var item in request)
			{
				var name = item.Key;
				var value = item.Value;
				Checks.CheckXmlName(name);
				Checks.CheckNotNull(value);
			}

			var result = new StringBuilder();
			var stringWriter = new EncodedStringWriter(result, Encoding.UTF8);
			var xmlWriter = new XmlTextWriter(stringWriter) { Formatting = Formatting.None };
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement(XmlNodeRequest);
			foreach (var item in request)
				xmlWriter.WriteElementString(item.Key, item.Value);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
			var resultString = result.ToString();
			xmlWriter.Close();
			stringWriter.Close();
			stringWriter.Dispose();
			return resultString;
		}

		/// <summary>
		/// Each child of the response element becomes one entry keyed by its element name, so
		/// errorcode and errormessage children appear here too. A repeated child name makes
		/// Dictionary.Add throw ArgumentException. Example:
		/// &lt;response&gt;&lt;product_version&gt;1.2.3&lt;/product_version&gt;&lt;/response&gt;
		/// gives {"product_version": "1.2.3"}.
		/// </summary>
		public static void ParseResponse(string responseXml, out int scriptResultCode, out string scriptResultMessage, out Dictionary<string, string> response)
		{
			Checks.CheckString(responseXml);

			XmlNode xmlNode;
			ParseResponse(responseXml, out scriptResultCode, out scriptResultMessage, out xmlNode);
			response = new Dictionary<string, string>(responseXml.Length);
			foreach (XmlNode childNode in xmlNode.ChildNodes)
				response.Add(childNode.Name, childNode.InnerText);
		}

		public static void ParseResponse(string responseXml, out int scriptResultCode, out string scriptResultMessage, out XmlNode responseNode)
		{
			Checks.CheckString(responseXml);

			XmlDocument xmlDocument;
			ParseResponse(responseXml, out scriptResultCode, out scriptResultMessage, out xmlDocument);
			responseNode = xmlDocument.SelectSingleNode(string.Format("/{0}", XmlNodeResponse));
		}

		public static void ParseResponse(string responseXml, out int scriptResultCode, out string scriptResultMessage, out XmlDocument responseDocument)
		{
			Checks.CheckString(responseXml);

			responseDocument = new XmlDocument();
			// With no resolver, loading does not fetch external resources such as DTDs.
			responseDocument.XmlResolver = null;
			try
			{
				responseDocument.LoadXml(responseXml);
			}
			catch (XmlException ex)
			{
				// Malformed XML is rethrown as ScriptException, so callers handle a single
				// exception type.
				throw new ScriptException("", ex);
			}

			// Relative to the document node this matches only a root element named response; any
			// other root throws.
			var responseNode = responseDocument.SelectSingleNode(XmlNodeResponse);
			if (responseNode == null)
				throw new ScriptException(string.Format("", (object)XmlNodeResponse));
			// The // search runs from the document root, so the first matching element anywhere in
			// the document is used, not only a direct child.
			var xmlNodeScriptErrorCode = responseNode.SelectSingleNode(string.Format("//{0}", (object)XmlNodeErrorCode));
			var xmlNodeScriptErrorMessage = responseNode.SelectSingleNode(string.Format("//{0}", (object)XmlNodeErrorMessage));
			// A missing error code counts as 0 (success); a non-numeric one makes int.Parse throw
			// FormatException, which is not wrapped in ScriptException.
			scriptResultCode = xmlNodeScriptErrorCode != null ? int.Parse(xmlNodeScriptErrorCode.InnerText) : 0;
			scriptResultMessage = xmlNodeScriptErrorMessage != null ? xmlNodeScriptErrorMessage.InnerText : "";
		}
	}
}
