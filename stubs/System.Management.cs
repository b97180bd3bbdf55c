// Stand-in for WMI's System.Management, which Linux lacks (see README): Win32_Process's
// SessionId, GetOwner and GetOwnerSid, worked out from /proc/<pid>.
using System;
using System.Collections;
using System.IO;

namespace System.Management
{
	public class ManagementBaseObject
	{
		internal Hashtable properties=new Hashtable();

		public object this[string propertyName]
		{
			get { return properties[propertyName]; }
		}
	}

	public class ManagementObject : ManagementBaseObject
	{
		private string strProc;

		// path is win32_Process="<pid>"; a process that doesn't exist throws
		public ManagementObject(string path)
		{
			strProc="/proc/"+path.Split('"')[1]+"/";
			// stat: pid (comm) state ppid pgrp session ..., and comm may hold spaces
			string strStat=File.ReadAllText(strProc+"stat");
			properties["SessionId"]=uint.Parse(strStat.Substring(strStat.LastIndexOf(')')+2).Split(' ')[3]);
		}

		public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
		{
			// The real UID is the first number on the Uid: line
			string strUid="";
			foreach(string strLine in File.ReadAllLines(strProc+"status"))
				if(strLine.StartsWith("Uid:"))
					strUid=strLine.Split('\t')[1];
			ManagementBaseObject output=new ManagementBaseObject();
			if(methodName=="GetOwnerSid")
				// The SID that Samba gives a Unix user
				output.properties["Sid"]="S-1-22-1-"+strUid;
			else
			{
				output.properties["Domain"]=Environment.MachineName;
				foreach(string strLine in File.ReadAllLines("/etc/passwd"))
				{
					string[] strFields=strLine.Split(':');
					if(strFields.Length>2&&strFields[2]==strUid)
					{
						output.properties["User"]=strFields[0];
						break;
					}
				}
			}
			return output;
		}
	}

	public class InvokeMethodOptions
	{
		public TimeSpan Timeout;
		public Hashtable Context=new Hashtable();
	}
}
