/*
 * Wraps the configuration document's child elements in typed, read-only views. Each class keeps
 * the XmlElement it was given and turns that element's attributes into strings, flags, numbers or
 * enums through CElement's helpers on every read. Nothing is cached, so a bad value throws only
 * when its property is read. CoDocClass creates these views, and profiles and mail settings create
 * their own child views for exclude masks and recipients.
 */
using System;
using System.Xml;

namespace CfgLib
{
	public interface CoProfile
	{
		/// <summary>
		/// The Host of the document's Server that the profile syncs with.
		/// </summary>
		string			HostName			{ get; }
		string			path				{ get; }
		string			FtpPath				{ get; }
		string			DbFilePath			{ get; }
		CONFLICT_ACTION	ConflictAction		{ get; }
		bool			Upload				{ get; }
		bool			Download			{ get; }
		bool			Recurrent			{ get; }
		bool			DeleteObsoleteFiles	{ get; }
		bool			UseMasks			{ get; }
		short			CountExcludeMasks	{ get; }
		CoMaskItem		GetExcludeMask(short index);
	}
	public class CoProfileClass : CElement, CoProfile
	{
		/// <summary>
		/// A null element makes every property throw on first read. CElement.Child returns null for
		/// an index past the last match.
		/// </summary>
		public CoProfileClass(XmlElement element)	{ m_element = element; }
		public string	HostName			{ get { return Text("HostName"); } }
		public string	path				{ get { return Text("path"); } }
		public string	FtpPath				{ get { return Text("FtpPath"); } }
		public string	DbFilePath			{ get { return Text("DbFilePath"); } }
		public CONFLICT_ACTION ConflictAction
		{
			// Enum.Parse matches the member name case-sensitively, so "caLeave" gives caLeave. A
			// missing attribute reads as "", and Enum.Parse throws on it.
			get { return (CONFLICT_ACTION)Enum.Parse(typeof(CONFLICT_ACTION), Text("ConflictAction")); }
		}
		/// <summary>
		/// Only "true" in any letter case reads as true. Any other text, or a missing attribute,
		/// reads as false.
		/// </summary>
		public bool		Upload				{ get { return Flag("Upload"); } }
		public bool		Download			{ get { return Flag("Download"); } }
		public bool		Recurrent			{ get { return Flag("Recurrent"); } }
		public bool		DeleteObsoleteFiles	{ get { return Flag("DeleteObsoleteFiles"); } }
		public bool		UseMasks			{ get { return Flag("UseMasks"); } }
		/// <summary>
		/// Counts only direct child elements with this name, because SelectNodes is given a bare
		/// name.
		/// </summary>
		public short	CountExcludeMasks	{ get { return Count("ExcludeMask"); } }
		public CoMaskItem GetExcludeMask(short index)
		{
			// The index is zero-based, in document order.
			return new CoMaskItemClass(Child("ExcludeMask", index));
		}
	}

	public interface CoMaskItem
	{
		/// <summary>
		/// A name mask with * and ?, such as "*.tmp".
		/// </summary>
		string	Mask	{ get; }
	}
	public class CoMaskItemClass : CElement, CoMaskItem
	{
		public CoMaskItemClass(XmlElement element)	{ m_element = element; }
		public string	Mask	{ get { return Text("Mask"); } }
	}

	public interface CoServer
	{
		string	Host		{ get; }
		int		Port		{ get; }
		string	User		{ get; }
		string	Password	{ get; }
		bool	Passive		{ get; }
		bool	UseProxy	{ get; }
	}
	public class CoServerClass : CElement, CoServer
	{
		public CoServerClass(XmlElement element)	{ m_element = element; }
		public string	Host		{ get { return Text("Host"); } }
		/// <summary>
		/// int.Parse of a missing attribute's "" throws a FormatException when this is read.
		/// </summary>
		public int		Port		{ get { return Number("Port"); } }
		public string	User		{ get { return Text("User"); } }
		public string	Password	{ get { return Text("Password"); } }
		public bool		Passive		{ get { return Flag("Passive"); } }
		public bool		UseProxy	{ get { return Flag("UseProxy"); } }
	}

	public interface CoProxy
	{
		string		Server		{ get; }
		int			Port		{ get; }
		string		User		{ get; }
		string		Password	{ get; }
		PROXY_TYPE	ProxyType	{ get; }
	}
	public class CoProxyClass : CElement, CoProxy
	{
		public CoProxyClass(XmlElement element)	{ m_element = element; }
		public string	Server		{ get { return Text("Server"); } }
		public int		Port		{ get { return Number("Port"); } }
		public string	User		{ get { return Text("User"); } }
		public string	Password	{ get { return Text("Password"); } }
		public PROXY_TYPE ProxyType
		{
			// The name must match a PROXY_TYPE member exactly; "pxSocks4" gives pxSocks4 (2).
			get { return (PROXY_TYPE)Enum.Parse(typeof(PROXY_TYPE), Text("ProxyType")); }
		}
	}

	/// <summary>
	/// Which kinds of lines go to ftpsync.log.
	/// </summary>
	public interface CoReportLog
	{
		bool	Enabled			{ get; }
		bool	ReportActions	{ get; }
		bool	ReportConflicts	{ get; }
		bool	ReportErrors	{ get; }
		bool	ReportNew		{ get; }
	}
	public class CoReportLogClass : CElement, CoReportLog
	{
		public CoReportLogClass(XmlElement element)	{ m_element = element; }
		public bool		Enabled			{ get { return Flag("Enabled"); } }
		public bool		ReportActions	{ get { return Flag("ReportActions"); } }
		public bool		ReportConflicts	{ get { return Flag("ReportConflicts"); } }
		public bool		ReportErrors	{ get { return Flag("ReportErrors"); } }
		public bool		ReportNew		{ get { return Flag("ReportNew"); } }
	}

	/// <summary>
	/// Which kinds of lines go to the mailed report, and whether an empty report is mailed.
	/// </summary>
	public interface CoReportMail : CoReportLog
	{
		bool	SendEmpty		{ get; }
	}
	/// <summary>
	/// The five inherited flags read the same attribute names, but from the ReportMail element
	/// rather than from ReportLog.
	/// </summary>
	public class CoReportMailClass : CoReportLogClass, CoReportMail
	{
		public CoReportMailClass(XmlElement element) : base(element)	{ }
		public bool		SendEmpty		{ get { return Flag("SendEmpty"); } }
	}

	public interface CoMail
	{
		string	From			{ get; }
		/// <summary>
		/// "host" or "host:port".
		/// </summary>
		string	SmtpServer		{ get; }
		string	SmtpUser		{ get; }
		string	SmtpPassword	{ get; }
		string	Subject			{ get; }
		short	CountRecipients	{ get; }
		/// <summary>
		/// The Address of the Mail element's Recipient child at index.
		/// </summary>
		string	GetRecipient(short index);
	}
	public class CoMailClass : CElement, CoMail
	{
		public CoMailClass(XmlElement element)	{ m_element = element; }
		public string	From			{ get { return Text("From"); } }
		public string	SmtpServer		{ get { return Text("SmtpServer"); } }
		public string	SmtpUser		{ get { return Text("SmtpUser"); } }
		public string	SmtpPassword	{ get { return Text("SmtpPassword"); } }
		public string	Subject			{ get { return Text("Subject"); } }
		public short	CountRecipients	{ get { return Count("Recipient"); } }
		public string GetRecipient(short index)
		{
			// A Recipient without Address gives "". An index past the last Recipient makes Child
			// return null, so this line throws.
			return Child("Recipient", index).GetAttribute("Address");
		}
	}
}
