/*
 * Holds CLog's report state: error and action counters, the report text being built, and the
 * configuration document, which starts null.
 */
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
	public partial class CLog
	{		
		int		m_errorsCount		= 0;
		int		m_actionsCount		= 0;
		StringBuilder m_report		= new StringBuilder();
		CoDoc theDoc				= null;
		private CLog()
		{
		}
	}
}
