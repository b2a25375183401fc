/*
 * Reads one value as text from a fixed key under HKEY_LOCAL_MACHINE; a missing key or value, or
 * any read error, gives the empty string.
 */
using System;
using Microsoft.Win32;

namespace FTPSrv
{
	/// <summary>
	/// Summary description for CUtils.
	/// </summary>
	public class CUtils
	{
		public CUtils()
		{
		}
		public static string ReadRegistry(string name)
		{
			string retValueStr = "";
			try
			{
				RegistryKey rkRoot	= Registry.LocalMachine.OpenSubKey("Software\\BELDEREN\\FTPSync");
				if(rkRoot != null)
				{
					object retVal		= rkRoot.GetValue(name);
					rkRoot.Close();
					retValueStr			= retVal.ToString();
				}
			}
			catch(Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.Message);
			}
			return retValueStr;
		}

	}
}
