/*
 * Turns a raw image path, such as one with a \??\ prefix or a systemroot token, into a plain file
 * path and returns that file's version description, or an empty string when no such file exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;

namespace FreeFile

{
	public class GetFileProps
	{
		/// <summary>
		/// Holds the last description returned, and each call overwrites it.
		/// </summary>
		public static string strFileInfo;
		public static string GetFileDesc(string strFileName)
		{
			#region 判断
			// Cuts any prefix before the drive letter, e.g. \??\C:\WINDOWS\Explorer.exe: colon at
			// 5, intLength=23, Substring(4,23) gives C:\WINDOWS\Explorer.exe.
			if (strFileName.IndexOf(":")>1)//  \??\C:\WINDOWS\Explorer.exe  or  -- systemroot\system32....
			{
				int intLength=strFileName.Length-strFileName.IndexOf(":")+1;
				strFileName=strFileName.Substring(strFileName.IndexOf(":")-1,intLength);
			}
			// Only a path still lacking a colon is checked for systemroot, whose 10 characters are
			// replaced by the SystemRoot variable: with C:\WINDOWS, systemroot\system32\a.exe
			// becomes C:\WINDOWS\system32\a.exe.
			if (strFileName.IndexOf(":")==-1)
			{
				if (strFileName.IndexOf("systemroot")!=-1)
				{
					string syspath=Environment.GetEnvironmentVariable("SystemRoot");
					int intIndex=strFileName.IndexOf("systemroot");
					strFileName=syspath+strFileName.Substring(intIndex+10,strFileName.Length-intIndex-10);
				} 
			}
			#endregion
			FileInfo fi=new FileInfo(strFileName);
			if(fi.Exists)
			{
				FileVersionInfo fileInfo=FileVersionInfo.GetVersionInfo(strFileName);
				strFileInfo=fileInfo.FileDescription;
			}
			else
			{
				strFileInfo="";
			}
			return strFileInfo;
		}
		/// <summary>
		/// Private constructor, so callers use the static method.
		/// </summary>
		private GetFileProps()
		{
		}
	}
	
}
