/*
 * Builds a one-table DataSet listing the modules loaded in a process, one row each with file path
 * and base address. The constructor only stores a process, while the static MakeDataSet works on
 * the process passed to it.
 */
using System; 
using System.Data; 
using System.Diagnostics;
 
namespace FreeFile{ 

	public class MyTable{ 

		public Process myProcess;

		public MyTable(Process myProcess)
		{
			this.myProcess=myProcess;
		}
	
	public static DataSet MakeDataSet(Process myProcess) {
 
			DataTable myTable=new DataTable("ProcessInfo"); 
 
			DataRow myRow; 
 
			DataColumn myColumn; 
 

			myColumn=new DataColumn(); 
 
			myColumn.DataType=System.Type.GetType("System.String"); 
			myColumn.ColumnName="File Path"; 
			myColumn.Caption="File Path"; 
			myColumn.ReadOnly=true; 
 
			myTable.Columns.Add(myColumn); 
 
			myColumn=new DataColumn(); 
 
			myColumn.DataType=System.Type.GetType("System.Int64"); 
			myColumn.ColumnName="Base Address"; 
			myColumn.Caption="Base Address"; 
			myColumn.ReadOnly=true; 
 
			myTable.Columns.Add(myColumn); 
 
	
			DataSet myDataSet=new DataSet(); 
			//添加数据表
			myDataSet.Tables.Add(myTable); 
 
			//向列中添加数据 

			ProcessModuleCollection myProcessModuleCollection=myProcess.Modules;
			// Rows follow the order of the module collection, and the table gets one row per
			// module.
			for(int i=0;i<myProcessModuleCollection.Count;i++)
			{
				myRow=myTable.NewRow(); 
				myRow["File Path"] =myProcessModuleCollection[i].FileName; 
				// A long holds 64-bit addresses whole.
				myRow["Base Address"] =(long)myProcessModuleCollection[i].BaseAddress; 	
				myTable.Rows.Add(myRow); 
			}
			return myDataSet; 
 
		} 
 
} 
 
}
