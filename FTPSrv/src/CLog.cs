/*
 * Collects run reports into a timestamped log file and into a text buffer that is later mailed,
 * both controlled by switches in the configuration document. GetLog makes one shared instance,
 * whose constructor opens ftpsync.log for appending relative to the current directory. WriteLine
 * filters by the document's Enabled and per-category report flags. SendMail builds the mail from
 * the document settings and empties the buffer, and Dispose closes the file.
 */
using System;
using ATLMailerLib;
using CfgLib;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;

namespace FTPSrv
{
	public partial class CLog : IDisposable
	{
		#region private:
		static private CLog	log = null;
		private CoDoc	m_doc	= null;
		private CoReportMail m_mail = null;
		private CoReportLog	m_log	 = null;
		private StringBuilder m_mailMsg = new StringBuilder();
		private bool	m_disposed = false;

		private StreamWriter m_wr = null;
		#endregion

		#region public:
		/// <summary>
		/// Only the first call's document is used; later calls return the same instance whatever
		/// they pass.
		/// </summary>
		static public CLog GetLog( CoDoc doc )
		{
			if (log==null) 
				log = new CLog(doc);
			return log;
		}
		public string MailMsg
		{
			get { return m_mailMsg.ToString(); }
		}
		public void ClearMailMsg( )
		{
			m_mailMsg.Length = 0;  
		}
		#endregion

		private	CLog(CoDoc doc)
		{
			try
			{
				m_doc	= doc;
				m_log  = m_doc.GetReportLog();
				m_mail = m_doc.GetReportMail();

				m_wr = new StreamWriter("ftpsync.log", true, Encoding.Default);
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Writes to both the file and the mail buffer regardless of the Enabled switches that
		/// WriteLog and WriteMsg check.
		/// </summary>
		public void WriteLineDbg(string s)
		{
			Debug.WriteLine(s);
			string d = DateTime.Now.ToString() + "  ";			
			m_wr.WriteLine(d+s);
			m_wr.Flush();
            m_mailMsg.Append( d );
			m_mailMsg.Append(s);
			m_mailMsg.Append('\n');
		}

		private void WriteLog(string s)
		{
			if( m_log.Enabled )
			{
				string d = DateTime.Now.ToString() + "  ";			
				m_wr.WriteLine(d+s);
				m_wr.Flush();
			}
		}

		private void WriteMsg(string s)
		{
			if( m_mail.Enabled )
			{
				string d = DateTime.Now.ToString() + "  ";			
				m_mailMsg.Append( d );
				m_mailMsg.Append(s);
				m_mailMsg.Append('\n');
			}
		}
		public void WriteLine(string s)
		{
			// Only leading and trailing CR and LF are removed, so a message ending in a line break
			// is logged without it while inner breaks stay.
			s = s.Trim("\r\n".ToCharArray() );
			Debug.WriteLine(s);
			WriteLog(s);
			WriteMsg(s);
		}
		public void WriteLine(string s, CMsgType msgType)
		{
			s = s.Trim("\r\n".ToCharArray() );

			Debug.WriteLine(s);

			// A category reaches the file only if both its log flag and the log's Enabled flag are
			// set, because WriteLog checks Enabled again; the same holds for mail.
			if ( msgType==CMsgType.ReportActions )
			{
				if (m_log.ReportActions)		WriteLog(s);
				if (m_mail.ReportActions)	WriteMsg(s);
			}
			if (msgType==CMsgType.ReportConflicts )
			{
				if (m_log.ReportConflicts)	WriteLog(s);
				if (m_mail.ReportConflicts)	WriteMsg(s);
			}
			if ( msgType==CMsgType.ReportErrors )
			{
				if (m_log.ReportErrors)		WriteLog(s);
				if (m_mail.ReportErrors)		WriteMsg(s);
			}
			if ( msgType==CMsgType.ReportNew )
			{
				if (m_log.ReportNew)			WriteLog(s);
				if (m_mail.ReportNew)		WriteMsg(s);
			}
	
		}
		public void SendMail(CoMailerClass clMail)
		{
			try
			{
				// An empty buffer is mailed only when SendEmpty is set; a failure is written to
				// the file alone, so it does not enter the next report.
				if(m_mailMsg.Length==0)
				{if(m_mail.SendEmpty) _SendMail(clMail);}
				else 
					_SendMail(clMail);
			}
			catch( Exception e )
			{
				string s = e.Message.Trim("\r\n".ToCharArray());
				WriteLog(s);
			}

		}
		private void _SendMail( CoMailerClass clMail )
		{
		CoMail mail = m_doc.GetMail();
			clMail.From		     = mail.From;
			clMail.SMTPServer    = mail.SmtpServer;
			clMail.UserLogin	 = mail.SmtpUser;
			clMail.UserPassword  = mail.SmtpPassword;
			clMail.Subject	    = mail.Subject;
			
			clMail.RemoveAllRecipients();
			short count = mail.CountRecipients;
			for(short i=0;i<count; i++)
			{
				string s = mail.GetRecipient(i);
				clMail.AddRecipient( s );
			}

			clMail.MessageText = m_mailMsg.ToString();
			// The buffer is emptied before Send, and even when there are no recipients, so a
			// report is never carried into the next pass.
			m_mailMsg.Length = 0;
			if(count!=0)
			clMail.Send();
		
		}

		#region IDisposable Members
		public void Dispose()
		{
			if (!m_disposed)
			{
				m_mail = null;
				m_log = null;
				if ( m_wr   != null	)	{m_wr.Close();	m_wr  = null;}

				m_disposed = true;
			}
		}
		#endregion

		~CLog()
		{
			Dispose();
		}
	}
}
