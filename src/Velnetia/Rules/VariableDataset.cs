using System;
using System.Data;

namespace Velnetia.Rules
{
	/// <summary>
	/// Summary description for VariableDataset.
	/// 
	/// Primitive : T[Users][1].C[l_name]
	/// Select    : T[Users].C[l_name].Select("l_name = 'Smith'")
	/// 
	/// </summary>
	public class VariableDataset : Variable
	{
		#region DataSet Location Class
		public class DataSetLocation
		{
			private String _TableName = String.Empty;
			private String _RowName   = String.Empty;
			private String _ColName   = String.Empty;
			
			private int _TableIndex = 0;
			private int _RowIndex   = 0;
			private int _ColIndex   = 0;

			private bool _bTableNamed  = false;
			private bool _bRowIndexed  = false;
			private bool _bColIndexed  = false;

			public DataSetLocation(String sTablename, String sRowname, String sColname )
			{
				String sTable = sTablename.Replace("[", "");
				sTable        = sTable.Replace("]",      "");
				String sRow   = sRowname.Replace("[",   "");
				sRow          = sRow.Replace("]",      "");
				String sCol   = sColname.Replace("[",   "");
				sCol          = sCol.Replace("]",      "");
				
				SetTypical( sTable, sRow, sCol );
			}

			private void SetTypical( String sTable, String sRow, String sCol )
			{
                if (Utilities.IsANumber(sTable))
				{
					_bTableNamed = false;
					_TableIndex  = System.Int32.Parse( sTable );
				}
				else
				{
					_bTableNamed = true;
					_TableName   = sTable;
				}

				if ( Utilities.IsANumber( sRow ) )
				{
					_bRowIndexed = true;
					_RowIndex    = System.Int32.Parse(sRow);
				}
				else
					_bRowIndexed = false;

				if ( Utilities.IsANumber( sCol ) )
				{
					_bColIndexed = true;
					_ColIndex    = System.Int32.Parse(sCol);
				}
				else
				{
					_bColIndexed = false;
					_ColName     = sCol;
				}
			}

			private bool IsInteger(string str)
			{
				try
				{
					int i = System.Int32.Parse(str);
					return true;
				}
				catch
				{
					return false;
				}
			}

			#region Dataset Location Properties Get/Set
			public String TableName
			{
				get
				{return _TableName;}
			}
			
			public String RowName
			{
				get
				{return _RowName;}
			}
			public String ColumnName
			{
				get
				{return _ColName;}
			}
			
			public int TableIndex
			{
				get
				{return _TableIndex;}
			}
			public int RowIndex
			{
				get
				{return _RowIndex;}
			}
			public int ColumnIndex
			{
				get
				{return _ColIndex;}
			}
			public bool TableNamed
			{
				get
				{return _bTableNamed;}
			}
			public bool RowIndexed
			{
				get
				{return _bRowIndexed;}
			}
			public bool ColumnIndexed
			{
				get
				{return _bColIndexed;}
			}
			#endregion
		}//end DataSetLocation class
		#endregion

		private DataSet _DataSet = null;
		#region Constructors
		public VariableDataset( String id, DataSet oDataSet )
		{
			m_sId = id;
			m_oVartype = VariableType.OBJECT;
			_DataSet = oDataSet;
		}
		#endregion

		#region IVariableObject Interface
		/// <summary>
		/// IsA - Returns whether or not the variable object is (atomically) this type.
		/// </summary>
		public override bool IsA( String sName )
		{
			if ( sName.CompareTo( "DataSet" ) == 0 )
				return true;

			return false;
		}

		/// <summary>
		/// HasA - Returns whether or not the variable object has this property.
		/// </summary>
		public override bool HasA( String sAttribute )
		{
			Object oValue = null;
			
			if ( sAttribute.IndexOf("Select[") >= 0 )
				oValue = GetSelected( sAttribute );
			else if ( ( sAttribute.IndexOf("T[") >= 0 ) && 
				( sAttribute.IndexOf("R[") >= 0 ) && 
				( sAttribute.IndexOf("C[") >= 0 ) )
				oValue = GetDSRowColumn( sAttribute );

			if ( oValue == null )
				return false;

			return true;
		}

		/// <summary>
		/// GetAttribute - Returns the specified property of the object
		/// </summary>
		public override Object GetAttribute( String sAttributeName )
		{
			if ( sAttributeName.IndexOf("Select[") >= 0 )
				return GetSelected( sAttributeName );
			else if ( ( sAttributeName.IndexOf("T[") >= 0 ) && 
				( sAttributeName.IndexOf("R[") >= 0 ) && 
				( sAttributeName.IndexOf("C[") >= 0 ) )
				return GetDSRowColumn( sAttributeName );

			return null;
		}

		/// <summary>
		/// Gets the object that is the result of the Select in the Select[] attribute.
		/// eg Select[id=10] will return the row from the Dataset where the column id = 10
		/// </summary>
		private Object GetSelected( String sAttributeName )
		{
			//Get the locator pattern
			int nt1 = sAttributeName.IndexOf("T[");
			int nt2 = sAttributeName.IndexOf("]", nt1 );
			int nr1 = sAttributeName.IndexOf("R[");
			int nr2 = sAttributeName.IndexOf("]", nr1 );
			int nc1 = sAttributeName.IndexOf("C[");
			int nc2 = sAttributeName.IndexOf("]", nc1 );
				
			//Setup Locator Pattern
			String sTable = sAttributeName.Substring( nt1+1, nt2-nt1 );
			String sRow   = sAttributeName.Substring( nr1+1, nr2-nr1 );
			String sCol   = sAttributeName.Substring( nc1+1, nc2-nc1 );
			DataSetLocation oLocator = new DataSetLocation( sTable, sRow, sCol );

			//Select string
			int nsInd1 = sAttributeName.IndexOf("Select[");//Might as well check
			int nsInd2 = sAttributeName.IndexOf("]", nsInd1 );
			String sSel = sAttributeName.Substring( nsInd1+7, nsInd2 - (nsInd1+7));			

			//Error checker
			//Identify By Name
			if ( oLocator.TableNamed )
			{
				//Find Selected Rows
				DataTable dataTable = _DataSet.Tables[oLocator.TableName];
				DataRow[] foundRows = dataTable.Select( sSel );
				
				//Get Column Info
				int cIndex = oLocator.ColumnIndex;
				if ( !oLocator.ColumnIndexed )
					cIndex = dataTable.Columns.IndexOf(oLocator.ColumnName);

				return foundRows[oLocator.RowIndex].ItemArray.GetValue( cIndex );
			}
			//Identify by Index
			else
			{
				//Find Selected Rows
				DataTable dataTable = _DataSet.Tables[oLocator.TableIndex];
				DataRow[] foundRows = dataTable.Select( sSel );
				
				//Get Column Info
				int cIndex = oLocator.ColumnIndex;
				if ( !oLocator.ColumnIndexed )
					cIndex = dataTable.Columns.IndexOf(oLocator.ColumnName);

				return foundRows[oLocator.RowIndex].ItemArray.GetValue( cIndex );
			}
		}

		/// <summary>
		/// Gets the object that is the result of the T[][].R[][].C[][] locator
		/// </summary>
		private Object GetDSRowColumn( String sAttributeName )
		{
			//Get the locator pattern
			int nt1 = sAttributeName.IndexOf("T[");
			int nt2 = sAttributeName.IndexOf("]", nt1 );
			int nr1 = sAttributeName.IndexOf("R[");
			int nr2 = sAttributeName.IndexOf("]", nr1 );
			int nc1 = sAttributeName.IndexOf("C[");
			int nc2 = sAttributeName.IndexOf("]", nc1 );
				
			//Setup Locator Pattern
			String sTable = sAttributeName.Substring( nt1+1, nt2-nt1 );
			String sRow   = sAttributeName.Substring( nr1+1, nr2-nr1 );
			String sCol   = sAttributeName.Substring( nc1+1, nc2-nc1 );

			DataSetLocation oLocator = new DataSetLocation( sTable, sRow, sCol );

			//Error checker
			DataTable oTab = null;
			if ( oLocator.TableNamed )
				oTab = _DataSet.Tables[oLocator.TableName];
			else
				oTab = _DataSet.Tables[oLocator.TableIndex];

			if ( oTab != null )
			{
				DataRow oRow = null;
				if ( oLocator.RowIndex < oTab.Rows.Count )
					oRow = oTab.Rows[oLocator.RowIndex];
				
				if ( oRow != null )
				{
					DataColumn oCol = null;
					if ( oLocator.ColumnIndexed )
						oCol = oTab.Columns[oLocator.ColumnIndex];
					else
						oCol = oTab.Columns[oLocator.ColumnName];

					if ( oCol != null )
					{
						int nColIndex = oLocator.ColumnIndex;
						if ( !oLocator.ColumnIndexed )
							nColIndex = oTab.Columns.IndexOf(oLocator.ColumnName);

						return oRow.ItemArray.GetValue( nColIndex );
					}
				}
			}

			return null;
		}

		/// <summary>
		/// SetAttribute - Assign the specified attribute an object value.
		/// </summary>
		public override void SetAttribute( String sAttributeName, Object oObject )
		{
			//Select attribute
			if ( sAttributeName.IndexOf("Select[") >= 0 )
				SetSelected( sAttributeName, oObject );
			//Typical attribute
			else if ( ( sAttributeName.IndexOf("T[") >= 0 ) && 
				( sAttributeName.IndexOf("R[") >= 0 ) && 
				( sAttributeName.IndexOf("C[") >= 0 ) )
				SetDSRowColumn( sAttributeName, oObject );
		}

		/// <summary>
		/// Sets the value in the row found by the Select in the Select[] attribute.
		/// eg Select[id=10] will set the value in the row from the Dataset where the column id = 10
		/// </summary>
		private void SetSelected( String sAttributeName, Object oObject )
		{
			//Get the locator pattern
			int nt1 = sAttributeName.IndexOf("T[");
			int nt2 = sAttributeName.IndexOf("]", nt1 );
			int nr1 = sAttributeName.IndexOf("R[");
			int nr2 = sAttributeName.IndexOf("]", nr1 );
			int nc1 = sAttributeName.IndexOf("C[");
			int nc2 = sAttributeName.IndexOf("]", nc1 );
				
			//Setup Locator Pattern
			String sTable = sAttributeName.Substring( nt1+1, nt2-nt1 );
			String sRow   = sAttributeName.Substring( nr1+1, nr2-nr1 );
			String sCol   = sAttributeName.Substring( nc1+1, nc2-nc1 );
			DataSetLocation oLocator = new DataSetLocation( sTable, sRow, sCol );

			//Select string
			int nsInd1 = sAttributeName.IndexOf("Select[");//Might as well check
			int nsInd2 = sAttributeName.IndexOf("]", nsInd1 );
			String sSel = sAttributeName.Substring( nsInd1+7, nsInd2 - (nsInd1+7));			

			//Error checker
			//Identify By Name
			if ( oLocator.TableNamed )
			{
				//Find Selected Rows
				DataTable dataTable = _DataSet.Tables[oLocator.TableName];
				DataRow[] foundRows = dataTable.Select( sSel );
				
				//Get Column Info
				int cIndex = oLocator.ColumnIndex;
				if ( !oLocator.ColumnIndexed )
					cIndex = dataTable.Columns.IndexOf(oLocator.ColumnName);

				foundRows[oLocator.RowIndex][cIndex] = oObject;
			}
			//Identify by Index
			else
			{
				//Find Selected Rows
				DataTable dataTable = _DataSet.Tables[oLocator.TableIndex];
				DataRow[] foundRows = dataTable.Select( sSel );
				
				//Get Column Info
				int cIndex = oLocator.ColumnIndex;
				if ( !oLocator.ColumnIndexed )
					cIndex = dataTable.Columns.IndexOf(oLocator.ColumnName);

				foundRows[oLocator.RowIndex][cIndex] = oObject;
			}
		}

		/// <summary>
		/// Sets the value at the T[][].R[][].C[][] locator
		/// </summary>
		private void SetDSRowColumn( String sAttributeName, Object oObject )
		{
			//Get the locator pattern
			int nt1 = sAttributeName.IndexOf("T[");
			int nt2 = sAttributeName.IndexOf("]", nt1 );
			int nr1 = sAttributeName.IndexOf("R[");
			int nr2 = sAttributeName.IndexOf("]", nr1 );
			int nc1 = sAttributeName.IndexOf("C[");
			int nc2 = sAttributeName.IndexOf("]", nc1 );
				
			//Setup Locator Pattern
			String sTable = sAttributeName.Substring( nt1+1, nt2-nt1 );
			String sRow   = sAttributeName.Substring( nr1+1, nr2-nr1 );
			String sCol   = sAttributeName.Substring( nc1+1, nc2-nc1 );

			DataSetLocation oLocator = new DataSetLocation( sTable, sRow, sCol );

			//Error checker
			DataTable oTab = null;
			if ( oLocator.TableNamed )
				oTab = _DataSet.Tables[oLocator.TableName];
			else
				oTab = _DataSet.Tables[oLocator.TableIndex];

			if ( oTab != null )
			{
				DataRow oRow = null;
				oRow = oTab.Rows[oLocator.RowIndex];
				
				if ( oRow != null )
				{
					DataColumn oCol = null;
					if ( oLocator.ColumnIndexed )
						oCol = oTab.Columns[oLocator.ColumnIndex];
					else
						oCol = oTab.Columns[oLocator.ColumnName];

					if ( oCol != null )
					{
						int nColIndex = oLocator.ColumnIndex;
						if ( !oLocator.ColumnIndexed )
							nColIndex = oTab.Columns.IndexOf(oLocator.ColumnName);

						oTab.Rows[oLocator.RowIndex][nColIndex] = oObject;
					}
				}
			}
		}

		/// <summary>
		/// SetStringValue - Allows the object to be contender with a string.
		/// </summary>
		public override void SetStringValue( String sValue )
		{
			//Convert Varname to Object
			//Get the locator pattern
			int nt1 = sValue.IndexOf("T[");
			int nt2 = sValue.IndexOf("]", nt1 );
			int nr1 = sValue.IndexOf("R[");
			int nr2 = sValue.IndexOf("]", nr1 );
			int nc1 = sValue.IndexOf("C[");
			int nc2 = sValue.IndexOf("]", nc1 );
				
			//Setup Locator Pattern
			String sTable = sValue.Substring( nt1+1, nt2-nt1 );
			String sRow   = sValue.Substring( nr1+1, nr2-nr1 );
			String sCol   = sValue.Substring( nc1+1, nc2-nc1 );
			DataSetLocation oLocator = new DataSetLocation( sTable, sRow, sCol );

			//Error checker
			DataTable oTab = null;
			if ( oLocator.TableNamed )
				oTab = _DataSet.Tables[oLocator.TableName];
			else
				oTab = _DataSet.Tables[oLocator.TableIndex];

			if ( oTab != null )
			{
				DataRow oRow = null;
				oRow = oTab.Rows[oLocator.RowIndex];
				
				if ( oRow != null )
				{
					DataColumn oCol = null;
					if ( oLocator.ColumnIndexed )
						oCol = oTab.Columns[oLocator.ColumnIndex];
					else
						oCol = oTab.Columns[oLocator.ColumnName];

					if ( oCol != null )
					{
						int nColIndex = oLocator.ColumnIndex;
						if ( !oLocator.ColumnIndexed )
							nColIndex = oTab.Columns.IndexOf(oLocator.ColumnName);

						oTab.Rows[oLocator.RowIndex].ItemArray.SetValue( sValue, nColIndex );
					}
				}
			}
		}
		#endregion

	}//end VariableDataset class

}//end Velnetia.Rules namespace
