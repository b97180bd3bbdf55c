/*
 * xUnit tests for the window, a scan run the way Form1 runs it, the module table, file
 * descriptions and process owners. Scan joins the worker thread, so the results on the form can be
 * checked at once. The owner test calls libc and starts setpriv.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace FreeFile
{
	public class FreeFileTests
	{
		[Fact]
		public void MainWindowOpens()
		{
			Form1 myForm=new Form1();
			myForm.Show();
			Assert.True(myForm.Visible);
			Assert.Equal("FreeFile",myForm.Text);
			myForm.Close();
		}

		// The scan as Form1 runs it: File2Process on a SimpleThread
		private static Form1 Scan(string strFile)
		{
			Form1 myForm=new Form1();
			myForm.strFile=strFile;
			// GetFileProcesses is started directly instead of FindProcesses, so no BeginInvoke is
			// made on a form that was never shown.
			var myThread=SimpleThread.CreateThread(new SimpleThread.Start(new File2Process().GetFileProcesses),myForm);
			myThread.Start();
			myThread.Join();
			return myForm;
		}

		private static bool Found(Form1 myForm,int intId)
		{
			foreach(Process myProcess in myForm.myProcessArray)
				if(myProcess.Id==intId)
					return true;
			return false;
		}

		[Fact]
		public void ScanFindsProcessesByFileOrFolder()
		{
			Process me=Process.GetCurrentProcess();
			string strExe=me.MainModule.FileName;
			Assert.True(Found(Scan(strExe),me.Id));
			// The folder that holds the executable must also match this process.
			Assert.True(Found(Scan(Path.GetDirectoryName(strExe)),me.Id));
			Assert.Empty(Scan(Path.Combine(Path.GetTempPath(),"no-such-file.exe")).myProcessArray);
		}

		[Fact]
		public void ModulesTableHasEachModuleWithItsBaseAddress()
		{
			Process me=Process.GetCurrentProcess();
			DataTable myTable=MyTable.MakeDataSet(me).Tables["ProcessInfo"];
			Assert.Equal(me.Modules.Count,myTable.Rows.Count);
			// Rows follow the order of Process.Modules.
			Assert.Equal(me.Modules[0].FileName,myTable.Rows[0]["File Path"]);
			Assert.Equal((long)me.Modules[0].BaseAddress,myTable.Rows[0]["Base Address"]);
		}

		[Fact]
		public void FileDescriptionOfExeMissingFileAndSystemRoot()
		{
			string strExe=typeof(Form1).Assembly.Location;
			Assert.Equal("FreeFile",GetFileProps.GetFileDesc(strExe));
			Assert.Equal("",GetFileProps.GetFileDesc(strExe+".missing"));
			Environment.SetEnvironmentVariable("SystemRoot",Path.GetDirectoryName(strExe));
			// The description lookup is expected to resolve a leading systemroot/ against the
			// SystemRoot variable, which is set here to the assembly's folder.
			Assert.Equal("FreeFile",GetFileProps.GetFileDesc("systemroot/FreeFile.exe"));
		}

		[DllImport("libc")] private static extern uint getuid();
		[DllImport("libc")] private static extern int getsid(int pid);

		[Fact]
		public void OwnerAndSidOfOwnProcess()
		{
			int intId=Process.GetCurrentProcess().Id;
			// getsid(0) is the session of this process, which the owner text includes.
			Assert.Equal(Environment.MachineName+"\\"+Environment.UserName+" (Session ID "+getsid(0)+")",SidClass.GetProcessOwner(intId));
			Assert.Equal("S-1-22-1-"+getuid(),SidClass.GetProcessOwnerSID(intId));
			// An owner with no account name: GetOwner gives no user
			Process myProcess=Process.Start("setpriv","--reuid=54321 --regid=54321 --clear-groups sleep 30");
			// Gives setpriv time to switch user before the owner is read.
			System.Threading.Thread.Sleep(500);
			Assert.Equal(Environment.MachineName+"\\ (Session ID "+getsid(0)+")",SidClass.GetProcessOwner(myProcess.Id));
			myProcess.Kill();
		}
	}
}
