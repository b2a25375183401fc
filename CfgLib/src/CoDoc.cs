using System;
using System.Xml;

namespace CfgLib
{
	public enum CONFLICT_ACTION
	{
		caNewest	= 0,
		caLeave		= 1,
		caIgnore	= 2,
	}
	public enum PROXY_TYPE
	{
		pxHttp		= 0,
		pxSocks5	= 1,
		pxSocks4	= 2,
	}

	public interface CoDoc
	{
		CoReportLog		GetReportLog();
		CoReportMail	GetReportMail();
		CoMail			GetMail();
	}

	/// <summary>
	/// The configuration document: an XML file whose root element has the attributes Enabled and
	/// Interval and holds Server, Proxy, Profile, ReportLog, ReportMail and Mail elements. Their
	/// attributes carry the members' values under the members' names, enums by name.
	/// </summary>
	public class CoDocClass : CElement, CoDoc
	{
		/// <summary>
		/// Throws when the file is missing or is no well-formed XML.
		/// </summary>
		public void Load(string path)
		{
			XmlDocument doc	= new XmlDocument();
			doc.Load(path);
			m_element		= doc.DocumentElement;
		}
		public bool		Enabled			{ get { return Flag("Enabled"); } }
		/// <summary>
		/// Minutes between two passes.
		/// </summary>
		public short	Interval		{ get { return short.Parse(Text("Interval")); } }
		public short	CountProfiles	{ get { return Count("Profile"); } }
		public short	CountServers	{ get { return Count("Server"); } }
		public CoProfile GetProfile(short index)
		{
			return new CoProfileClass(Child("Profile", index));
		}
		public CoServer GetServer(short index)
		{
			return new CoServerClass(Child("Server", index));
		}
		public CoProxy GetProxy()
		{
			return new CoProxyClass(Child("Proxy", 0));
		}
		public CoReportLog GetReportLog()
		{
			return new CoReportLogClass(Child("ReportLog", 0));
		}
		public CoReportMail GetReportMail()
		{
			return new CoReportMailClass(Child("ReportMail", 0));
		}
		public CoMail GetMail()
		{
			return new CoMailClass(Child("Mail", 0));
		}
	}

	/// <summary>
	/// One element of the document, read through its attributes and child elements.
	/// </summary>
	public abstract class CElement
	{
		protected XmlElement m_element;

		protected string Text(string name)
		{
			return m_element.GetAttribute(name);
		}
		protected bool Flag(string name)
		{
			return string.Equals(Text(name), "true", StringComparison.OrdinalIgnoreCase);
		}
		protected int Number(string name)
		{
			return int.Parse(Text(name));
		}
		protected short Count(string name)
		{
			return (short)m_element.SelectNodes(name).Count;
		}
		protected XmlElement Child(string name, short index)
		{
			return (XmlElement)m_element.SelectNodes(name)[index];
		}
	}
}
