/*
 * Wraps a named value that is kept as a string and typed when it is assigned. SetVarType
 * classifies the text as BOOL, DOUBLE, DATE or TEXT and caches the bool or date reading, while the
 * numeric getters parse the string on every call and fall back to zero. An OBJECT variable instead
 * wraps an IVariableObject and forwards attribute calls to it. The arithmetic and comparison
 * operators choose their behavior from the operand types, and CompareTo orders variables by ID,
 * ignoring case.
 */
using System;
using System.Runtime.InteropServices;

namespace RulesProcessingEngine
{
	[ComVisibleAttribute(true)]
	[Serializable]
	public class Variable : IComparable
	{
		/// <summary>
		/// A variable built with an empty string stays NONE, because SetVarType only classifies
		/// non-empty values.
		/// </summary>
		public enum VariableType {NONE = 0, TEXT, BOOL, DOUBLE, DATE, OBJECT}
		VariableType m_oVartype = VariableType.NONE;
		/// <summary>
		/// Holds the parsed date for DATE values; the other typing paths set it to the current time
		/// instead.
		/// </summary>
		DateTime m_oDateTime;
		object m_oVariableObject;
		string m_sId = "";
		string m_sValue = "";
		/// <summary>
		/// Cached boolean reading, set by isBool for yes/no style text, by the bool constructor,
		/// and by the double constructor as "value greater than zero".
		/// </summary>
		bool m_bBool = false;

		public Variable() 
		{ 
			m_oDateTime = DateTime.Now;
		}
		
		/// <summary>
		/// The type is inferred from the text; for example, "yes" gives BOOL and "3.5" gives
		/// DOUBLE.
		/// </summary>
		public Variable( string sID, string sValue )
		{
			m_sId = sID;
			m_sValue = sValue;
			SetVarType();
		}

		/// <summary>
		/// The string value is taken from the object's GetStringValue once, at construction;
		/// SetAttribute does not refresh it.
		/// </summary>
		public Variable( string sID, IVariableObject oObject  )
		{
			m_sId = sID;
			m_sValue = oObject.GetStringValue();
			m_oVartype = VariableType.OBJECT;
			m_oVariableObject = oObject;
		}

		public Variable( string sID, bool bValue )
		{
			m_sId = sID;
			m_sValue = "" + bValue;
			m_bBool = bValue;
			m_oDateTime = DateTime.Now;
			m_oVartype = VariableType.BOOL;
		}

		/// <summary>
		/// A value of 2.5 stores "2.5" and sets BoolValue to true, while 0 or any negative value
		/// sets it to false.
		/// </summary>
		public Variable( string sID, double dValue )
		{
			m_sId = sID;
			m_sValue = "" + dValue;
			m_bBool = dValue > 0;
			m_oVartype = VariableType.DOUBLE;
			m_oDateTime = DateTime.Now;
		}

		/// <summary>
		/// The order of the checks matters. isBool runs first, so "1" and "0" become BOOL rather
		/// than DOUBLE. Only text that is neither a bool nor a number is tried as a date through
		/// Utilities.MakeDateFromString before falling back to TEXT. An empty string leaves both
		/// the type and the date untouched.
		/// </summary>
		private void SetVarType()
		{
			if( m_sValue.CompareTo("") != 0 )
				if( isBool() ) 
				{
					m_oVartype = VariableType.BOOL;
					m_oDateTime = DateTime.Now;			
				}
				else if( isDouble() ) 
				{
					m_oVartype = VariableType.DOUBLE;
					m_oDateTime = DateTime.Now;
				}
				else 
				{
					DateTime oDateTime;
					if( Utilities.MakeDateFromString( out oDateTime, m_sValue ) )
					{
						m_oVartype = VariableType.DATE;
						m_oDateTime = oDateTime;
					}
					else
					{
						m_oVartype = VariableType.TEXT;
						m_oDateTime = DateTime.Now;
					}
				}
		}

		private bool isInt()
		{
			try
			{
				int iTemp = Int32.Parse( m_sValue );
				return true;
			}
			catch( Exception )
			{
			}
			return false;
		}

		/// <summary>
		/// Parsing uses the current culture's number format.
		/// </summary>
		private bool isDouble()
		{
			try
			{
				double dTemp = Double.Parse( m_sValue );
				return true;
			}
			catch( Exception )
			{
			}
			return false;
		}

		/// <summary>
		/// Matching ignores case, so "YES" and "False" are accepted; a match also stores its
		/// meaning in m_bBool as a side effect.
		/// </summary>
		private bool isBool()
		{
			try
			{
				string sTemp = m_sValue.ToLower();
				if( sTemp.CompareTo("true") == 0 ) { m_bBool = true; return true; }
				if( sTemp.CompareTo("false") == 0 ) { m_bBool = false; return true; }
				if( sTemp.CompareTo("yes") == 0 ) { m_bBool = true; return true; }
				if( sTemp.CompareTo("no") == 0 ) { m_bBool = false; return true; }
				if( sTemp.CompareTo("1") == 0 ) { m_bBool = true; return true; }
				if( sTemp.CompareTo("0") == 0 ) { m_bBool = false; return true; }
				return false;
			}
			catch( Exception )
			{
			}
				return false;
		}

		/// <summary>
		/// The result keeps the left operand's ID and is retyped from its new string. For example,
		/// "2" + "3" gives "5", two BOOLs add as 1 or 0, and two TEXTs concatenate. Mixed types
		/// leave the result with an empty string and type NONE.
		/// </summary>
		public static Variable operator + (Variable oVarOne, Variable oVarTwo )
		{
			Variable oVariable = new Variable( );
			oVariable.ID = oVarOne.ID;
			if( oVarOne.VarType == VariableType.DOUBLE && oVarTwo.VarType == VariableType.DOUBLE )
				oVariable.StringValue = "" + (oVarOne.DoubleValue + oVarTwo.DoubleValue);
			else if( oVarOne.VarType == VariableType.BOOL && oVarTwo.VarType == VariableType.BOOL )
					oVariable.StringValue = "" + (oVarOne.IntValue + oVarTwo.IntValue);
			else if( oVarOne.VarType == VariableType.DATE && oVarTwo.VarType == VariableType.DATE )
					oVariable.StringValue = oVarTwo.DateValue.ToString();
			else if( oVarOne.VarType == VariableType.TEXT && oVarTwo.VarType == VariableType.TEXT )
					oVariable.StringValue = oVarOne.StringValue + oVarTwo.StringValue;
			return oVariable;
		}

		/// <summary>
		/// The result's ID is the two IDs joined with a hyphen. For TEXT, every occurrence of the
		/// right string is removed, so "banana" - "an" gives "ba".
		/// </summary>
		public static Variable operator - ( Variable oVarOne, Variable oVarTwo )
		{
			Variable oVariable = new Variable();
			oVariable.ID = oVarOne.ID + "-" + oVarTwo.ID;
			if( oVarOne.VarType == VariableType.DOUBLE && oVarTwo.VarType == VariableType.DOUBLE )
				oVariable.StringValue = "" + (oVarOne.DoubleValue - oVarTwo.DoubleValue);
			else if( oVarOne.VarType == VariableType.BOOL && oVarTwo.VarType == VariableType.BOOL )
				oVariable.StringValue = "" + (oVarOne.IntValue - oVarTwo.IntValue);
			else if( oVarOne.VarType == VariableType.TEXT && oVarTwo.VarType == VariableType.TEXT )
				oVariable.StringValue = oVarOne.StringValue.Replace(oVarTwo.StringValue, "");
			else if( oVarOne.VarType == VariableType.DATE && oVarTwo.VarType == VariableType.DATE )
				oVariable.StringValue = oVarOne.DateValue.ToString();
			return oVariable;
		}

		/// <summary>
		/// Unlike + and -, any type pair not listed copies the left operand's string instead of
		/// leaving the result empty.
		/// </summary>
		public static Variable operator *( Variable oVarOne, Variable oVarTwo )
		{
			Variable oVariable = new Variable();
			oVariable.ID = oVarOne.ID;
			if( oVarOne.VarType == VariableType.DOUBLE && oVarTwo.VarType == VariableType.DOUBLE )
				oVariable.StringValue = "" + (oVarOne.DoubleValue * oVarTwo.DoubleValue);
			else if( oVarOne.VarType == VariableType.BOOL && oVarTwo.VarType == VariableType.BOOL )
				oVariable.StringValue = "" + (oVarOne.IntValue * oVarTwo.IntValue);
			else if( oVarOne.VarType == VariableType.TEXT && oVarTwo.VarType == VariableType.TEXT )
				oVariable.StringValue = oVarOne.StringValue + oVarTwo.StringValue;
			else oVariable.StringValue = oVarOne.StringValue;
			return oVariable;
		}

		/// <summary>
		/// Only a DOUBLE operand is divided into D, so 10 / a variable holding "4" gives "2.5". A
		/// BOOL yields its 1 or 0, TEXT yields its own string, and any other type yields D itself.
		/// </summary>
		public static Variable operator / ( double D, Variable oVar )
		{
			Variable oVariable = new Variable();
			oVariable.ID = oVar.ID;
			if( oVar.VarType == VariableType.DOUBLE )
				oVariable.StringValue = "" + (D/oVar.DoubleValue);
			else if( oVar.VarType == VariableType.BOOL )
				oVariable.StringValue = "" + oVar.IntValue;
			else if( oVar.VarType == VariableType.TEXT )
				oVariable.StringValue = oVar.StringValue;
			else oVariable.StringValue = "" + D;
			return oVariable;
		}



		/// <summary>
		/// The comparison is chosen by the runtime type of the right operand. A boxed int or any
		/// unlisted type returns false, so v &gt; 5 is false even when v holds "10", whereas v &gt;
		/// 5.0 compares as doubles. For bool, only true &gt; false holds.
		/// </summary>
		public static bool operator > ( Variable oVarOne, object oObj )
		{
			if( oObj is bool )
			{
				bool bTemp = (bool) oObj;
				if( oVarOne.BoolValue == true && bTemp == false ) return true;
				else return false;
			}
			else if( oObj is float )
			{
				float fTemp = (float) oObj;
				if( oVarOne.FloatValue > fTemp ) return true;
				else return false;
			}
			else if( oObj is decimal )
			{
				decimal oTemp = (decimal) oObj;
				if( oVarOne.DecimalValue > oTemp ) return true;
				else return false;
			}
			else if( oObj is double )
			{
				double dTemp = (double) oObj;
				if( oVarOne.DoubleValue > dTemp ) return true;
				else return false;
			}
			else if( oObj is DateTime )
			{
				DateTime oTemp = (DateTime) oObj;
				if( oVarOne.DateValue.CompareTo( oTemp ) > 0 ) return true;
				else return false;
			}
			else if( oObj is string )
			{
				string sTemp = (string) oObj;
				if( oVarOne.StringValue.CompareTo( sTemp ) > 0 ) return true;
				else return false;
			}
			return false;
		}
		/// <summary>
		/// Mirrors operator &gt;; for bool, only false &lt; true holds.
		/// </summary>
		public static bool operator < ( Variable oVarOne, object oObj )
		{
			if( oObj is bool )
			{
				bool bTemp = (bool) oObj;
				if( oVarOne.BoolValue == false && bTemp == true ) return true;
				else return false;
			}
			else if( oObj is float )
			{
				float fTemp = (float) oObj;
				if( oVarOne.FloatValue < fTemp ) return true;
				else return false;
			}
			else if( oObj is decimal )
			{
				decimal oTemp = (decimal) oObj;
				if( oVarOne.DecimalValue < oTemp ) return true;
				else return false;
			}
			else if( oObj is double )
			{
				double dTemp = (double) oObj;
				if( oVarOne.DoubleValue < dTemp ) return true;
				else return false;
			}
			else if( oObj is DateTime )
			{
				DateTime oTemp = (DateTime) oObj;
				if( oVarOne.DateValue.CompareTo( oTemp ) < 0 ) return true;
				else return false;
			}
			else if( oObj is string )
			{
				string sTemp = (string) oObj;
				if( oVarOne.StringValue.CompareTo( sTemp ) < 0 ) return true;
				else return false;
			}
			return false;
		}

		/// <summary>
		/// For bool, the result is false only when the variable is false and the right side is
		/// true.
		/// </summary>
		public static bool operator >= ( Variable oVarOne, object oObj )
		{
			if( oObj is bool )
			{
				bool bTemp = (bool) oObj;
				if( oVarOne.BoolValue || !bTemp ) return true;
				else return false;
			}
			else if( oObj is float )
			{
				float fTemp = (float) oObj;
				if( oVarOne.FloatValue >= fTemp ) return true;
				else return false;
			}
			else if( oObj is decimal )
			{
				decimal oTemp = (decimal) oObj;
				if( oVarOne.DecimalValue >= oTemp ) return true;
				else return false;
			}
			else if( oObj is double )
			{
				double dTemp = (double) oObj;
				if( oVarOne.DoubleValue >= dTemp ) return true;
				else return false;
			}
			else if( oObj is DateTime )
			{
				DateTime oTemp = (DateTime) oObj;
				if( oVarOne.DateValue.CompareTo( oTemp ) >= 0 ) return true;
				else return false;
			}
			else if( oObj is string )
			{
				string sTemp = (string) oObj;
				if( oVarOne.StringValue.CompareTo( sTemp ) >= 0 ) return true;
				else return false;
			}
			return false;
		}

		public static bool operator <= ( Variable oVarOne, object oObj )
		{
			if( oObj is bool )
			{
				bool bTemp = (bool) oObj;
				if( oVarOne.BoolValue == false || bTemp == true ) return true;
				else return false;
			}
			else if( oObj is float )
			{
				float fTemp = (float) oObj;
				if( oVarOne.FloatValue <= fTemp ) return true;
				else return false;
			}
			else if( oObj is decimal )
			{
				decimal oTemp = (decimal) oObj;
				if( oVarOne.DecimalValue <= oTemp ) return true;
				else return false;
			}
			else if( oObj is double )
			{
				double dTemp = (double) oObj;
				if( oVarOne.DoubleValue <= dTemp ) return true;
				else return false;
			}
			else if( oObj is DateTime )
			{
				DateTime oTemp = (DateTime) oObj;
				if( oVarOne.DateValue.CompareTo( oTemp ) <= 0 ) return true;
				else return false;
			}
			else if( oObj is string )
			{
				string sTemp = (string) oObj;
				if( oVarOne.StringValue.CompareTo( sTemp ) <= 0 ) return true;
				else return false;
			}
			return false;
		}

		/// <summary>
		/// Equality and hashing stay by reference, so two variables with the same ID and value are
		/// not Equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals (obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
		public override string ToString()
		{
			return m_sId;
		}

		/// <summary>
		/// Orders by ID ignoring case; a non-Variable argument gives -1.
		/// </summary>
		public int CompareTo(object obj)
		{
			if( obj is Variable )
			{
				Variable oTemp = (Variable) obj;
				return String.Compare(m_sId, oTemp.ID, true);
			}
			return -1;
		}

		public int CompareID( string sID )
		{
			return String.Compare(m_sId, sID, true);
		}

		/// <summary>
		/// These forward to the wrapped IVariableObject and return false, null or nothing when no
		/// object is set, so they can be called on plain values without error.
		/// </summary>
		public bool IsA(string sName)
		{
			if( m_oVariableObject == null ) return false;
			IVariableObject oObj = (IVariableObject) m_oVariableObject;
			return oObj.IsA( sName );
		}

		public bool HasA(string sAttribute)
		{
			if( m_oVariableObject == null ) return false;
			IVariableObject oObj = (IVariableObject) m_oVariableObject;
			return oObj.HasA(sAttribute);
		}
	
		public object GetAttribute(string sAttribute)
		{
			if( m_oVariableObject == null ) return null;
			IVariableObject oObj = (IVariableObject) m_oVariableObject;
			return oObj.GetAttribute( sAttribute );
		}

		public void SetAttribute(string sAttribute, object oValue)
		{
			if( m_oVariableObject == null ) return;
			IVariableObject oObj = (IVariableObject) m_oVariableObject;
			oObj.SetAttribute( sAttribute, oValue );
		}

		public void SetStringValue(string sAttribute, string sValue)
		{
			if( m_oVariableObject == null ) return;
			IVariableObject oObj = (IVariableObject) m_oVariableObject;
			oObj.SetAttribute( sAttribute, sValue );
		}

		public string ID 
		{ get { return m_sId; } set {m_sId = value;} }
		public string StringValue 
		{ 
			get { return m_sValue; } 
			// Assigning a string re-runs type inference, so setting "true" on a DOUBLE variable
			// turns it into a BOOL.
			set { m_sValue = value; SetVarType(); } 
		}
		public bool BoolValue 
		{ get { return m_bBool; } }
		public int  IntValue 
		{ get {return GetIntValue();} }
		public float FloatValue 
		{ get {return GetFloatValue();} }
		public double DoubleValue 
		{ get {return GetDoubleValue();} }
		public decimal DecimalValue 
		{ get {return GetDecimalValue();} }
		public DateTime DateValue 
		{ get {return m_oDateTime;} }
		public object ObjectValue
		{ 
			get { return m_oVariableObject; }
			// The value must implement IVariableObject, otherwise the cast throws.
			set 
			{ 
				m_oVartype = VariableType.OBJECT; 
				IVariableObject oIVar = (IVariableObject) value;
				m_sValue = oIVar.GetStringValue();
				m_oVariableObject = value; 
			}
		}
		public VariableType VarType { get { return m_oVartype; } }
		
		public bool GetBoolValue()
		{
			try
			{
				return m_bBool;
			}
			catch( Exception )
			{
			}
			return false;
		}
		/// <summary>
		/// A BOOL returns 1 or 0 from the cached flag; otherwise the string must be a whole number,
		/// so "2.5" or plain text gives 0.
		/// </summary>
		public int GetIntValue()
		{
			try
			{
				if( m_oVartype == VariableType.BOOL ) return m_bBool ? 1 : 0;
				return Int32.Parse(m_sValue);
			}
			catch( Exception )
			{
			}
			return 0;
		}
		/// <summary>
		/// These parse the string on every call and return zero when it does not parse, so a TEXT
		/// variable reads as 0.
		/// </summary>
		public float GetFloatValue()
		{
			try
			{
				return float.Parse(m_sValue);
			}
			catch( Exception )
			{
			}
			return 0.0f;
		}
		public double GetDoubleValue()
		{
			try
			{
				return Double.Parse(m_sValue);
			}
			catch( Exception )
			{
			}
			return 0.0d;
		}
		public decimal GetDecimalValue()
		{
			try
			{
				return decimal.Parse(m_sValue);
			}
			catch( Exception )
			{
			}
			return 0.00M;
		}

		public string GetDeveloperInfo()
		{
			return "Jane Doe, devshop.example - jane.doe@devshop.example";
		}

	}
}
