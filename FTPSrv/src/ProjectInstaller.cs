using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace FTPSrv
{
	/// <summary>
	/// Summary description for ProjectInstaller.
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : System.Configuration.Install.Installer
	{
		private System.ServiceProcess.ServiceInstaller serviceInstaller;
		private System.ServiceProcess.ServiceProcessInstaller processInstaller;
		/// <summary>
		/// Installs the service under LocalSystem with automatic start, so it runs after boot
		/// without a logged-on user.
		/// </summary>
		public ProjectInstaller()
		{
			// This call is required by the Designer.
			InitializeComponent();
			// Instantiate installers for process and services.
			processInstaller	= new System.ServiceProcess.ServiceProcessInstaller();
			serviceInstaller	= new System.ServiceProcess.ServiceInstaller();
			// The service runs under the system account.
			processInstaller.Account = ServiceAccount.LocalSystem;
			// The service is started automatically.
			serviceInstaller.StartType = ServiceStartMode.Automatic;
			// ServiceName must equal those on ServiceBase derived classes.    
			serviceInstaller.ServiceName = "FTPSyncSrv";
			serviceInstaller.DisplayName = "FtpSync";
			// Add installers to collection. Order is not important.
			Installers.Add(serviceInstaller);
			Installers.Add(processInstaller);

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
	}
}
