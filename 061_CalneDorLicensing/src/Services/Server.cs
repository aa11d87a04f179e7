/*
 * Holds the connection settings for one licensing server, namely an id, a host name, optional
 * credentials, a support address and a script folder. FromXml reads these from the attributes of a
 * Server element and ToXml writes them back the same way. GetScriptPath combines the folder with
 * one of the Script* names, which UpdateService passes when it calls the server.
 */
using System.Net;
using System.Xml;
using CalneDor.Core;

namespace CalneDor.Licensing.Services
{
	public sealed class Server
	{
		private const string XmlAttributeId = "id";
		private const string XmlAttributeHostName = "hostName";
		private const string XmlAttributeUsername = "username";
		private const string XmlAttributePassword = "password";
		private const string XmlAttributeSupportEmail = "supportEmail";
		private const string XmlAttributePathScripts = "pathScripts";
		
		public const string ScriptActivate = "activate";
		public const string ScriptCheckUpdate = "check_update";
		public const string ScriptFeedback = "feedback";
		public const string ScriptGetLicenses = "get_licenses";
		public const string ScriptGetProducts = "get_products";
		public const string ScriptGetSerialNumbers = "get_serial_numbers";
		public const string ScriptKeygen = "keygen";
		public const string ScriptRenewLicense = "renew_license";
		public const string ScriptUpdateProduct = "update_product";
		
		public const string XmlNodeName = "Server";

		private readonly string id;
		private readonly string hostName;
		/// <summary>
		/// Despite its name, this field holds the full credential pair, and it is null when no user
		/// name was given.
		/// </summary>
		private readonly NetworkCredential username;
		private readonly string supportEmail;
		private readonly string pathScripts;

		public string Id
		{
			get { return id; }
		}

		public string HostName
		{
			get { return hostName; }
		}

		public NetworkCredential Credentials
		{
			get { return username; }
		}

		public string SupportEmail
		{
			get { return supportEmail; }
		}

		/// <summary>
		/// id and hostName must pass Checks.CheckString; the other four only need to be non-null,
		/// so empty strings are accepted for them.
		/// </summary>
		public Server(string id, string hostName, string username, string password, string supportEmail, string pathScripts)
		{
			Checks.CheckString(id);
			Checks.CheckString(hostName);
			Checks.CheckNotNull(username);
			Checks.CheckNotNull(password);
			Checks.CheckNotNull(supportEmail);
			Checks.CheckNotNull(pathScripts);

			this.id = id;
			this.hostName = hostName;
			// An empty user name means the server is reached without credentials, and the password
			// is then discarded.
			this.username = !string.IsNullOrEmpty(username) ? new NetworkCredential(username, password) : null;
			this.supportEmail = supportEmail;
			this.pathScripts = pathScripts;
		}

		public string GetScriptPath(string scriptName)
		{
			// Plain concatenation with no separator added, so pathScripts must end with its own
			// separator. Example: "/scripts/" and ScriptCheckUpdate give
			// "/scripts/check_update.php".
			return pathScripts + scriptName + ".php";
		}

		public override string ToString()
		{
			return Id;
		}

		/// <summary>
		/// The element must be named Server and carry all six attributes. A missing attribute makes
		/// the collection indexer return null, and reading .Value then throws
		/// NullReferenceException.
		/// </summary>
		public static Server FromXml(XmlNode xmlNode)
		{
			Checks.CheckEqual(xmlNode.Name, XmlNodeName);
			return new Server(xmlNode.Attributes[XmlAttributeId].Value, xmlNode.Attributes[XmlAttributeHostName].Value, xmlNode.Attributes[XmlAttributeUsername].Value, xmlNode.Attributes[XmlAttributePassword].Value, xmlNode.Attributes[XmlAttributeSupportEmail].Value, xmlNode.Attributes[XmlAttributePathScripts].Value);
		}

		public void ToXml(XmlWriter writer)
		{
			Checks.CheckNotNull(writer);

			writer.WriteStartElement(XmlNodeName);
			writer.WriteAttributeString(XmlAttributeId, Id);
			writer.WriteAttributeString(XmlAttributeHostName, HostName);
			// Missing credentials are written as empty strings, which FromXml reads back as an
			// empty user name and turns into null credentials again.
			writer.WriteAttributeString(XmlAttributeUsername, Credentials != null ? Credentials.UserName : string.Empty);
			writer.WriteAttributeString(XmlAttributePassword, Credentials != null ? Credentials.Password : string.Empty);
			writer.WriteAttributeString(XmlAttributeSupportEmail, SupportEmail);
			writer.WriteAttributeString(XmlAttributePathScripts, pathScripts);
			writer.WriteEndElement();
		}
	}
}
