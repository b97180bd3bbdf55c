using System;
using System.Diagnostics;
using System.Management;
namespace FreeFile 
{
    public class SidClass
    {
        private static int intProcessID = 0;

        public static string GetProcessOwner(int ProcessID )
        {
            // Debug mode lets the query reach processes that belong to other accounts.
            Process.EnterDebugMode();
            try
            {
                intProcessID = ProcessID;
                String User = "";
                String Domain = "";
                String SessionID = "";
            
                // The path binds to the single Win32_Process instance whose key equals the id, for
                // example win32_Process="1234".
                ManagementObject processObject = new ManagementObject("win32_Process=\"" + ProcessID + "\"");

                //Invoke GetOwner method to get owner information
                InvokeMethodOptions invokeOptions = new InvokeMethodOptions();
                invokeOptions.Timeout = new TimeSpan(0, 0, 0, 5);
                invokeOptions.Context.Add("User", User);
                invokeOptions.Context.Add("Domain", Domain);
                ManagementBaseObject output = processObject.InvokeMethod("GetOwner", null, invokeOptions);
                // Convert.ToString turns a missing (null) value into an empty string instead of
                // throwing.
                User = Convert.ToString(output["User"]);
                Domain = Convert.ToString(output["Domain"]);

                SessionID = processObject["SessionId"].ToString();
                // Gives a result like DOMAIN\name (Session ID 1), or just \ and the session when
                // no owner came back.
                return (Domain + @"\" + User + " (Session ID " + SessionID + ")");
            }
            finally
            {
                Process.LeaveDebugMode();
            }
        }

        public static string GetProcessOwnerSID(int ProcessID)
        {
            Process.EnterDebugMode();
            try
            {
                intProcessID = ProcessID;
                String Sid = "";
                ManagementObject processObject = new ManagementObject("win32_Process=\"" + ProcessID + "\"");

                //Invoke GetOwnerSID method to get owner information
                InvokeMethodOptions invokeOptions = new InvokeMethodOptions();
                invokeOptions.Timeout = new TimeSpan(0, 0, 0, 5);
                invokeOptions.Context.Add("Sid", Sid);
                ManagementBaseObject output = processObject.InvokeMethod("GetOwnerSid", null, invokeOptions);
                Sid = Convert.ToString(output["Sid"]);
                return Sid;
            }
            finally
            {
                Process.LeaveDebugMode();
            }
        }
    }
}
