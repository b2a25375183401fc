using CfgLib;
using System.Runtime.InteropServices;
using ATLMailerLib;
using System.Text;

namespace FTPSrv
{	
	public enum CMsgType
	{
		ReportActions		= 0,
		ReportConflicts		= 1,
		ReportErrors		= 2,
		ReportNew			= 3,
	}	
	/// <summary>
	/// Gathers every message of a processing pass into one text that is sent as the mail body.
	/// </summary>
	public class CLog
	{		
		int		m_errorsCount		= 0;
		int		m_actionsCount		= 0;
		StringBuilder m_report		= new StringBuilder();
		CoDoc theDoc				= null;
		private CLog()
		{
		}
		public static CLog GetLog(CoDoc doc)
		{
			CLog log				= new CLog();
			log.theDoc				= doc;
			return log;			
		}
		public void WriteLine(string line)
		{
			WriteLine(line, CMsgType.ReportActions);
		}
		/// <summary>
		/// Every line goes into the report; only action and error lines are counted, so conflict
		/// and new lines are left uncounted.
		/// </summary>
		public void WriteLine(string line, CMsgType type)
		{
			m_report.Append(line);
			m_report.Append("\n");
			if(type == CMsgType.ReportActions)
				m_actionsCount	++;
			else if(type == CMsgType.ReportErrors)
				m_errorsCount	++;
		}
		/// <summary>
		/// SMTP host and credentials come from the document's selected server; every address in the
		/// mail list becomes a recipient.
		/// </summary>
		public void SendMail(CoMailerClass mailer)
		{
			CoServer ser	= theDoc.GetServer(theDoc.SelectedServer);
			CoMail mail		= theDoc.GetMail();
			mailer.ClearAddresses();
			for(short i=0; i<mail.Count; i++)
			{
				CoAddress addr = mail.Item(i);
				mailer.AddRecipient(addr.Name);
				Marshal.ReleaseComObject(addr);
			}
			mailer.SMTPAuthUserName		= ser.User;
			mailer.SMTPAuthPassword		= ser.Password;
			mailer.RemoteHost			= ser.Host;
			mailer.Sender				= ser.User;
			mailer.From					= ser.User;
			mailer.LocalHost			= "FTPSync"; 
			mailer.Subject				= "FTPSync Resolver Report";
			mailer.BodyText				= m_report.ToString();
			mailer.SendMail();
		}
		
		public void Dispose()
		{
		}
	}
}
