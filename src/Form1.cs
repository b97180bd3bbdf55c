/*
 * Lets the user pick a file or folder and lists the processes using it. Find copies the path into
 * strFile and starts a worker thread that runs File2Process.GetFileProcesses on this form, which
 * fills myProcessArray and intSecuredProcesses. ShowProcesses then runs on the UI thread to build
 * the rows. Choosing a row binds that process's module table to the grid.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace FreeFile
{
	/// <summary>
	/// The main window: lists the processes that use a file or a folder.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnFind;
		private System.Windows.Forms.ListView lvProcesses;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colId;
		private System.Windows.Forms.ColumnHeader colDesc;
		private System.Windows.Forms.ColumnHeader colOwner;
		private System.Windows.Forms.ColumnHeader colSid;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;

		// The file or folder to look for, set before the scan
		public string strFile;
		// Processes that could not be examined
		public int intSecuredProcesses;
		// Processes found by the scan
		public ArrayList myProcessArray=new ArrayList();

		public Form1()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.btnFind = new System.Windows.Forms.Button();
			this.lvProcesses = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colId = new System.Windows.Forms.ColumnHeader();
			this.colDesc = new System.Windows.Forms.ColumnHeader();
			this.colOwner = new System.Windows.Forms.ColumnHeader();
			this.colSid = new System.Windows.Forms.ColumnHeader();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(8, 8);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(480, 20);
			this.txtFile.TabIndex = 0;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(496, 8);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(32, 23);
			this.btnBrowse.TabIndex = 1;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// btnFind
			// 
			this.btnFind.Location = new System.Drawing.Point(536, 8);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(72, 23);
			this.btnFind.TabIndex = 2;
			this.btnFind.Text = "Find";
			this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
			// 
			// lvProcesses
			// 
			this.lvProcesses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.colName,
				this.colId,
				this.colDesc,
				this.colOwner,
				this.colSid});
			this.lvProcesses.FullRowSelect = true;
			this.lvProcesses.Location = new System.Drawing.Point(8, 40);
			this.lvProcesses.MultiSelect = false;
			this.lvProcesses.Name = "lvProcesses";
			this.lvProcesses.Size = new System.Drawing.Size(600, 180);
			this.lvProcesses.TabIndex = 3;
			this.lvProcesses.View = System.Windows.Forms.View.Details;
			this.lvProcesses.SelectedIndexChanged += new System.EventHandler(this.lvProcesses_SelectedIndexChanged);
			// 
			// colName
			// 
			this.colName.Text = "Process";
			this.colName.Width = 100;
			// 
			// colId
			// 
			this.colId.Text = "ID";
			this.colId.Width = 50;
			// 
			// colDesc
			// 
			this.colDesc.Text = "Description";
			this.colDesc.Width = 110;
			// 
			// colOwner
			// 
			this.colOwner.Text = "Owner";
			this.colOwner.Width = 220;
			// 
			// colSid
			// 
			this.colSid.Text = "SID";
			this.colSid.Width = 110;
			// 
			// dataGrid1
			// 
			this.dataGrid1.DataMember = "";
			this.dataGrid1.Location = new System.Drawing.Point(8, 228);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.PreferredColumnWidth = 280;
			this.dataGrid1.ReadOnly = true;
			this.dataGrid1.Size = new System.Drawing.Size(600, 164);
			this.dataGrid1.TabIndex = 4;
			// 
			// statusBar1
			// 
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Text = "Ready";
			// 
			// Form1
			// 
			this.ClientSize = new System.Drawing.Size(616, 420);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.dataGrid1);
			this.Controls.Add(this.lvProcesses);
			this.Controls.Add(this.btnFind);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtFile);
			this.Name = "Form1";
			this.Text = "FreeFile";
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog()==DialogResult.OK)
				txtFile.Text=openFileDialog1.FileName;
		}

		private void btnFind_Click(object sender, System.EventArgs e)
		{
			if(txtFile.Text=="")
			{
				MessageBox.Show("Please choose a file or a folder.","FreeFile");
				return;
			}
			strFile=txtFile.Text;
			// Disabled until ShowProcesses enables it again, so the window cannot start a second
			// scan on the shared fields while one is running.
			btnFind.Enabled=false;
			statusBar1.Text="Searching...";
			lvProcesses.Items.Clear();
			// Clears the module grid, which may still show a process from the last scan.
			dataGrid1.DataSource=null;
			// The scan runs on a worker thread so the window stays responsive
			SimpleThread.CreateThread(new SimpleThread.Start(FindProcesses),this).Start();
		}

		// Runs on the worker thread
		private void FindProcesses(Form1 myForm)
		{
			new File2Process().GetFileProcesses(myForm);
			// BeginInvoke queues ShowProcesses on the UI thread, because controls may only be
			// changed there; the worker does not wait for it to finish.
			myForm.BeginInvoke(new MethodInvoker(myForm.ShowProcesses));
		}

		// Back on the UI thread: list what the scan found
		private void ShowProcesses()
		{
			foreach(Process myProcess in myProcessArray)
			{
				ListViewItem myItem=new ListViewItem(new string[] {myProcess.ProcessName,myProcess.Id.ToString(),
					GetFileProps.GetFileDesc(myProcess.MainModule.FileName),
					SidClass.GetProcessOwner(myProcess.Id),SidClass.GetProcessOwnerSID(myProcess.Id)});
				// Kept on the row so the selection handler can get the Process back.
				myItem.Tag=myProcess;
				lvProcesses.Items.Add(myItem);
			}
			// For example, 3 processes found and 1 refused gives "3 process(es) found, 1 could not
			// be examined".
			statusBar1.Text=myProcessArray.Count+" process(es) found, "+intSecuredProcesses+" could not be examined";
			btnFind.Enabled=true;
		}

		// Shows the loaded modules of the selected process
		private void lvProcesses_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The event also fires when the selection is cleared, which leaves no item.
			if(lvProcesses.SelectedItems.Count==0)
				return;
			dataGrid1.SetDataBinding(MyTable.MakeDataSet((Process)lvProcesses.SelectedItems[0].Tag),"ProcessInfo");
		}
	}
}
