using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Threading;

namespace FTPSrv
{
	public class SyncService : System.ServiceProcess.ServiceBase
	{
		#region " Service:"
		private System.Threading.Thread m_thread = null;

		public SyncService()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The main entry point for the process
		/// </summary>
		static void Main() 
		{
			System.ServiceProcess.ServiceBase[] servicesToRun;
	
			servicesToRun = new System.ServiceProcess.ServiceBase[] { new SyncService() };
			System.ServiceProcess.ServiceBase.Run(servicesToRun);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// FTPSyncSrv
			// 
			this.ServiceName = "FTPSyncSrv";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				m_thread = null;
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Set things in motion so your service can do its work.
		/// </summary>
		protected override void OnStart(string[] args)
		{
			try
			{
				// The loop runs on its own thread so OnStart returns to the service manager
				// without waiting.
				m_thread = new Thread( new ThreadStart( CMain.RunLoop) );
				m_thread.Start();
			}
			catch(Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.Message);
			}
		}
 
		/// <summary>
		/// Stop this service.
		/// </summary>
		protected override void OnStop()
		{
			try
			{
				//work stops
				if( !CMain.Stop() )
					m_thread.Abort();
				m_thread = null;
			}
			catch(Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.Message);
			}
		}
		#endregion
	}
}
