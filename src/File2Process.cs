/*
 * Lists running processes with a loaded module whose path begins with the form's file path, in
 * either long or short form and ignoring case. GetFileProcesses fills the form's process list and
 * counts processes whose modules could not be read.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;

namespace FreeFile
{
	public class File2Process
	{
		[DllImport("kernel32.dll", EntryPoint="GetShortPathName", CharSet=CharSet.Auto)]
		public static extern int GetShortPathName (
			[MarshalAs(UnmanagedType.LPTStr)] 
			string path,
			[MarshalAs(UnmanagedType.LPTStr)] 
			StringBuilder shortPath, 
			int shortPathLength);


		private Process myProcess;
		private Process[] myProcessList;

		public File2Process()
		{
		}
		internal void GetFileProcesses(Form1 myForm)
		{
			string strFileToLower=myForm.strFile.ToLower();
			// Module paths may be reported in the short form, so both spellings are compared.
			string strFileShortPathtoLower=GetShortPath(myForm.strFile).ToLower();
		
			// Both the counter and the list restart on every scan.
			myForm.intSecuredProcesses=0;
			myForm.myProcessArray.Clear();

			myProcessList=Process.GetProcesses(".");
			for(int i=0;i<=myProcessList.GetUpperBound(0);i++)
			{
				try
				{
					myProcess=myProcessList[i];
					if(!myProcess.HasExited)
					{
						ProcessModuleCollection myModuleCollection=myProcess.Modules;
						for(int j=0;j<myModuleCollection.Count;j++)
						{
							// This is a prefix match, so a folder path matches every module loaded
							// from beneath it.
							if(myModuleCollection[j].FileName.ToLower().StartsWith(strFileToLower)|myModuleCollection[j].FileName.ToLower().StartsWith(strFileShortPathtoLower))
							{
								myForm.myProcessArray.Add(myProcess);
								break;
							}
						}
					}
				}
				catch
				{
					// Any exception while reading a process is counted rather than stopping the
					// scan, for example being denied access to its modules.
					myForm.intSecuredProcesses+=1;
				}
			}
		}

		//get the short name of the path
		private string GetShortPath(string strFileName)
		{
			StringBuilder shortFileName=new StringBuilder(0);
			// This call uses zero capacity only to learn the required buffer length, and zero
			// means failure.
			int shortPathLen = GetShortPathName(strFileName,shortFileName,shortFileName.Capacity);
			if(shortPathLen==0)
				return strFileName;
			shortFileName=new StringBuilder(shortPathLen+1);
			shortPathLen = GetShortPathName(strFileName,shortFileName,shortFileName.Capacity);
			return shortFileName.ToString();
		}	
	}

}
