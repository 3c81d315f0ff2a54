using System;

using System.Data;

using Velnetia.Rules;

namespace Velnetia
{
    /// <summary>
    /// Variable class for binding Dataset variables.
    /// </summary>
    public class VariableDataset : IVariableObject
    {
        private DataSet _DataSet = null;
        public VariableDataset( DataSet oDataSet )
        {
            _DataSet = oDataSet;
        }
        /// <summary>
        /// Returns true if the variable is of the specified type.
        /// </summary>
        /// <param name="sName">Type to compare.</param>
        /// <returns>True if the variable is of the specified type.</returns>
        public bool IsA( string sName )
        {
            if( sName.CompareTo( "DataSet" ) == 0 )
            { return true; }
            else
            { return false; }
        }
        /// <summary>
        /// Determines whether or not the specified table, row and column exist
        /// in the bound dataset.
        /// </summary>
        /// <param name="sAttribute">Attribute name of form: T[table]R[row]C[column].</param>
        /// <returns>True if the table, row and column exist.</returns>
        public bool HasA( string sAttribute )
        {
            // the table, row and column exist when GetAttribute finds the cell
            return GetAttribute( sAttribute ) != null;
        }
        /// <summary>
        /// Method to support retrieval of attribute for this variable.
        /// </summary>
        /// <param name="sAttributeName">Attribute name of form: T[table]R[row]C[column].</param>
        /// <returns>Value of attribute</returns>
        public object GetAttribute( string sAttributeName )
        {
            // split by attribute name by TRC
            string[] sNameSplits = SplitLocation( sAttributeName );

            VariableDataset.DataSetLocation dsLoc = new DataSetLocation( sNameSplits[1], sNameSplits[2], sNameSplits[3] );

            // access dataset
            DataTable dataTable = null;
            if( dsLoc.TableNamed )
            { dataTable = _DataSet.Tables[dsLoc.TableName]; }
            else if( dsLoc.TableIndex < _DataSet.Tables.Count )
            { dataTable = _DataSet.Tables[dsLoc.TableIndex]; }

            if( dataTable != null )
            {
                DataRow dataRow = null;
                if( dsLoc.RowIndexed && dsLoc.RowIndex < dataTable.Rows.Count ) dataRow = dataTable.Rows[dsLoc.RowIndex];
                if( dataRow != null )
                {
                    DataColumn dataCol = null;
                    if( dsLoc.ColumnIndexed ) dataCol = dsLoc.ColumnIndex < dataTable.Columns.Count ? dataTable.Columns[dsLoc.ColumnIndex] : null;
                    else dataCol = dataTable.Columns[dsLoc.ColumnName];
                    if( dataCol != null )
                    {
                        int iCol = dsLoc.ColumnIndex;
                        if( !dsLoc.ColumnIndexed ) iCol = dataTable.Columns.IndexOf( dsLoc.ColumnName );
                        return dataRow.ItemArray.GetValue( iCol );
                    }
                    else return null;
                }
                else return null;
            }
            else return null;


        }
        /// <summary>
        /// Method to support setting of attributes.
        /// </summary>
        /// <param name="sAttributeName">Attribute name of form: T[table]R[row]C[column].</param>
        /// <param name="oObject">Object to set attribute's datavalue</param>
        public void SetAttribute( string sAttributeName, object oObject )
        {
            // split by attribute name by TRC
            string[] sNameSplits = SplitLocation( sAttributeName );

            VariableDataset.DataSetLocation dsLoc = new DataSetLocation( sNameSplits[1], sNameSplits[2], sNameSplits[3] );

            // access dataset
            DataTable dataTable = null;
            if( dsLoc.TableNamed )
            { dataTable = _DataSet.Tables[dsLoc.TableName]; }
            else
            { dataTable = _DataSet.Tables[dsLoc.TableIndex]; }

            if( dataTable != null )
            {
                DataRow dataRow = dataTable.Rows[dsLoc.RowIndex];
                if( dataRow != null )
                {
                    DataColumn dataCol = null;
                    if( dsLoc.ColumnIndexed ) dataCol = dataTable.Columns[dsLoc.ColumnIndex];
                    else dataCol = dataTable.Columns[dsLoc.ColumnName];
                    if( dataCol != null )
                    {
                        int iCol = dsLoc.ColumnIndex;
                        if( !dsLoc.ColumnIndexed ) iCol = dataTable.Columns.IndexOf( dsLoc.ColumnName );
                        dataRow[iCol] = oObject ?? DBNull.Value;
                    }
                }
            }
        }

        public string GetStringValue()
        {
            return "";
        }

        /// <summary>
        /// Splits an address of form T[table]R[row]C[column] at its markers, so that a name may
        /// hold the letters T, R and C; an address without brackets, such as T0R1C2, splits at
        /// those letters.
        /// </summary>
        private static string[] SplitLocation( string sAddress )
        {
            if( sAddress.IndexOf( '[' ) >= 0 )
                return sAddress.Split( new string[] { "T[", "]R[", "]C[" }, StringSplitOptions.None );
            return sAddress.Split( new char[] { 'T', 'R', 'C' } );
        }

        public void SetStringValue( string sValue )
        {
            // split by attribute name by TRC
            string[] sNameSplits = SplitLocation( sValue );

            VariableDataset.DataSetLocation dsLoc = new DataSetLocation( sNameSplits[1], sNameSplits[2], sNameSplits[3] );

            // access dataset
            DataTable dataTable = null;
            if( dsLoc.TableNamed )
            { dataTable = _DataSet.Tables[dsLoc.TableName]; }
            else
            { dataTable = _DataSet.Tables[dsLoc.TableIndex]; }

            if( dataTable != null )
            {
                DataRow dataRow = dataTable.Rows[dsLoc.RowIndex];
                if( dataRow != null )
                {
                    DataColumn dataCol = null;
                    if( dsLoc.ColumnIndexed ) dataCol = dataTable.Columns[dsLoc.ColumnIndex];
                    else dataCol = dataTable.Columns[dsLoc.ColumnName];
                    if( dataCol != null )
                    {
                        int iCol = dsLoc.ColumnIndex;
                        if( !dsLoc.ColumnIndexed ) iCol = dataTable.Columns.IndexOf( dsLoc.ColumnName );
                        dataRow[iCol] = sValue;
                    }
                }
            }
        }

        /// <summary>
        /// Return the variable type.
        /// </summary>
        public Variable.VariableType VarType
        {
            get { return Variable.VariableType.OBJECT; }
        }

        #region Helper Class
        /// <summary>
        /// Helper class formats incoming dataset identifiers appropriately.
        /// Remove brackets
        /// </summary>
        public class DataSetLocation
        {
            private string _TableName = string.Empty;
            private string _RowName = string.Empty;
            private string _ColName = string.Empty;
            private int _TableIndex = 0;
            private int _RowIndex = 0;
            private int _ColIndex = 0;
            private bool _bTableNamed = false;
            private bool _bRowIndexed = false;
            private bool _bColIndexed = false;

            public DataSetLocation( string sTablename, string sRowname, string sColname )
            {
                string sBracklessTable = sTablename.Replace( "[", "" );
                string sTableToUse = sBracklessTable.Replace( "]", "" );
                string sBracklessRow = sRowname.Replace( "[", "" );
                string sRowToUse = sBracklessRow.Replace( "]", "" );
                string sBracklessCol = sColname.Replace( "[", "" );
                string sColToUse = sBracklessCol.Replace( "]", "" );

                SetTypical( sTableToUse, sRowToUse, sColToUse );
            }

            private void SetTypical( string sTable, string sRow, string sCol )
            {
                // set table stuff
                if( IsInteger( sTable ) )
                {
                    _bTableNamed = false;
                    _TableIndex = int.Parse( sTable );
                }
                else
                {
                    _bTableNamed = true;
                    _TableName = sTable;
                }

                // set row stuff
                if( IsInteger( sRow ) )
                {
                    _bRowIndexed = true;
                    _RowIndex = int.Parse( sRow );
                }
                else _bRowIndexed = false;

                // set column stuff
                if( IsInteger( sCol ) )
                {
                    _bColIndexed = true;
                    _ColIndex = int.Parse( sCol );
                }
                else
                {
                    _bColIndexed = false;
                    _ColName = sCol;
                }
            }

            private bool IsInteger( string str )
            {
                try
                {
                    int tmp = int.Parse( str );
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            public string TableName
            {
                get { return _TableName; }
            }
            public string RowName
            {
                get { return _RowName; }
            }
            public string ColumnName
            {
                get { return _ColName; }
            }
            public int TableIndex
            {
                get { return _TableIndex; }
            }
            public int RowIndex
            {
                get { return _RowIndex; }
            }
            public int ColumnIndex
            {
                get { return _ColIndex; }
            }
            public bool TableNamed
            {
                get { return _bTableNamed; }
            }
            public bool RowIndexed
            {
                get { return _bRowIndexed; }
            }
            public bool ColumnIndexed
            {
                get { return _bColIndexed; }
            }
        }
        #endregion Helper Class
    }
}
