using System;
using System.Runtime.InteropServices;

namespace Velnetia.Rules
{
	/// <summary>
	/// Variable - Equivalent to a Memory variable.
	///            Some other languages also have a Variant variable type.  This class fills that need.
	///            This class also supports objects.  By creating a class that inherits from 
	///            IVariableObject, classes can be passed through the Rule Engine.
	/// </summary>
	[ComVisible(true)]
	[Serializable]
	public class Variable : IComparable, IVariableObject
	{
		/// <summary>
		/// VariableType - All variable types that are currently supported.
		/// </summary>
		public enum VariableType{NONE, TEXT, BOOL, DOUBLE, DATE, OBJECT};

		protected string m_sId = "";		// Id of the variable (e.g. MyVariable, a, n$, User.Username )
		protected string m_sValue = "";		// Variable value
		protected bool		m_bBool = false;	// Bool value of string. (e.g. "True" == true, "0" == false)
		protected DateTime	m_oDateTime;		// DateTime value of str
		protected VariableType m_oVartype = VariableType.NONE;  //This variable's type
		protected object m_oVariableObject; // Object to be contended with when working with Variable.ObjectValue

		public Variable()
		{
			m_oDateTime = System.DateTime.Now;
		}

        /// <summary>
        /// Variable Constructor.  This constructor sets the variable type to TEXT, BOOL, DATE,
        /// or DOUBLE based upon what the value is.
        /// </summary>
        /// <param name="sID"></param>
        /// <param name="sValue"></param>
        public Variable ( String sID, String sValue )
		{
			m_sId = sID;
			m_sValue = sValue;

			SetVarType();
		}

		public Variable ( String sID, IVariableObject oObject )
		{
			m_sId = sID;
			m_sValue = oObject.GetStringValue();
			m_oVartype = VariableType.OBJECT;
			m_oVariableObject = oObject;
		}

		public Variable ( String sID, bool bValue )
		{
			m_sId = sID;
			m_sValue = bValue + "";
			m_bBool = bValue;
			m_oDateTime = System.DateTime.Now;
			m_oVartype = VariableType.BOOL;
		}

		public Variable ( String sID, double dValue )
		{
			m_sId = sID;
			m_sValue = dValue + "";
			m_bBool = (dValue > 0);
			m_oVartype = VariableType.DOUBLE;
			m_oDateTime = System.DateTime.Now;
		}

		/// <summary>
		/// SetVarType - Either implicitly defines the Variable type based on the string value, 
		///              or just forces the variable to default to type TEXT.
		/// </summary>
		private void SetVarType()
		{
			//If there is a value check to see what the value is to provide
			//an educated guess as to what type the value is.
			if ( m_sValue.CompareTo("") != 0 )
			{
				//Check for Boolean
				if ( isBool() )
				{
					m_oVartype = VariableType.BOOL;
					m_oDateTime = System.DateTime.Now;
				}
				//Check for DECIMAL
				else if ( isDouble() )
				{
					m_oVartype = VariableType.DOUBLE;
					m_oDateTime = System.DateTime.Now;
				}
				else
				{
					//Check for DATE
					DateTime oDateTime;
					if ( Utilities.MakeDateFromString( out oDateTime, m_sValue ) )
					{
						m_oVartype = VariableType.DATE;
						m_oDateTime = oDateTime;
					}
					//This will just store it as string ("TEXT")
					else
					{
						m_oVartype = VariableType.TEXT;
						m_oDateTime = System.DateTime.Now;
					}
				}
			}
		}

		#region Type determination functions
		private bool isInt()
		{
			return Utilities.IsANumber( m_sValue );
		}

		private bool isDouble()
		{
			return Utilities.IsANumber( m_sValue );
		}

		/// <summary>
		/// uncertainty - The current variable value can either be true or false.
		/// </summary>
		/// <returns></returns>
		private bool isBool()
		{
			try
			{
				string lower = m_sValue.ToLower();
				if ( lower.CompareTo("true") == 0 )
				{
					m_bBool = true;
					return true;
				}
				else if ( lower.CompareTo("false") == 0 )
				{
					m_bBool = false;
					return true;
				}
				else if ( lower.CompareTo("yes") == 0 )
				{
					m_bBool = true;
					return true;
				}
				else if ( lower.CompareTo("no") == 0 )
				{
					m_bBool = false;
					return true;
				}
				else if ( lower.CompareTo("1") == 0 )
				{
					m_bBool = true;
					return true;
				}
				else if ( lower.CompareTo("0") == 0 )
				{
					m_bBool = false;
					return true;
				}

				return false;
			}
			catch{ return false; }
		}
		#endregion

		#region "operator" overloads

		/// <summary>
		/// operator - Returns the result of the two variable objects added together
		/// </summary>
		public static Variable operator + ( Variable oVarOne, Variable oVarTwo )
		{
			Variable oVar = new Variable();
			oVar.ID = oVarOne.ID;

			if ( oVarOne.VarType == VariableType.DOUBLE && 
				oVarTwo.VarType == VariableType.DOUBLE )
				oVar.StringValue = "" + ( oVarOne.DoubleValue + oVarTwo.DoubleValue );
			else if ( oVarOne.VarType == VariableType.BOOL && 
				oVarTwo.VarType == VariableType.BOOL )
				oVar.StringValue = "" + ( oVarOne.IntValue + oVarTwo.IntValue );
			else if ( oVarOne.VarType == VariableType.DATE && 
				oVarTwo.VarType == VariableType.DATE )
				oVar.StringValue = "" + oVarTwo.DateValue;
			else if ( oVarOne.VarType == VariableType.TEXT && 
				oVarTwo.VarType == VariableType.TEXT )
				oVar.StringValue = oVarOne.StringValue + oVarTwo.StringValue;

			return oVar;
		}

		/// <summary>
		/// operator - Subtracts one var from another
		/// </summary>
		public static Variable operator - ( Variable oVarOne, Variable oVarTwo )
		{
			Variable oVar = new Variable();
			oVar.ID = oVarOne.ID + "-" + oVarTwo.ID;

			if ( oVarOne.VarType == VariableType.DOUBLE && 
				oVarTwo.VarType == VariableType.DOUBLE )
				oVar.StringValue = "" + ( oVarOne.DoubleValue - oVarTwo.DoubleValue );
			else if ( oVarOne.VarType == VariableType.BOOL && 
				oVarTwo.VarType == VariableType.BOOL )
				oVar.StringValue = "" + ( oVarOne.IntValue - oVarTwo.IntValue );
			else if ( oVarOne.VarType == VariableType.TEXT && 
				oVarTwo.VarType == VariableType.TEXT )
				oVar.StringValue = oVarOne.StringValue.Replace( oVarTwo.StringValue, "" );
			else if ( oVarOne.VarType == VariableType.DATE && 
				oVarTwo.VarType == VariableType.DATE )
				oVar.StringValue = "" + oVarOne.DateValue;

			return oVar;
		}

		/// <summary>
		/// operator - Multiplies one var by another var
		/// </summary>
		public static Variable operator * ( Variable oVarOne, Variable oVarTwo )
		{
			Variable oVar = new Variable();
			oVar.ID = oVarOne.ID;

			if ( oVarOne.VarType == VariableType.DOUBLE && 
				oVarTwo.VarType == VariableType.DOUBLE )
				oVar.StringValue = "" + ( oVarOne.DoubleValue * oVarTwo.DoubleValue );
			else if ( oVarOne.VarType == VariableType.BOOL && 
				oVarTwo.VarType == VariableType.BOOL )
				oVar.StringValue = "" + ( oVarOne.IntValue * oVarTwo.IntValue );
			else if ( oVarOne.VarType == VariableType.TEXT && 
				oVarTwo.VarType == VariableType.TEXT )
				oVar.StringValue = oVarOne.StringValue + oVarTwo.StringValue;
			else
				oVar.StringValue = oVarOne.StringValue;

			return oVar;
		}

		/// <summary>
		/// operator - Divides var by another value
		/// </summary>
		public static Variable operator / ( double D, Variable oVar )
		{
			Variable oVarSnap = new Variable();
			oVarSnap.ID = oVar.ID;

			if ( oVar.VarType == VariableType.DOUBLE )
				oVarSnap.StringValue = "" + ( D / oVar.DoubleValue );
			else if ( oVar.VarType == VariableType.BOOL )
				oVarSnap.StringValue = "" + oVar.IntValue;
			else if ( oVar.VarType == VariableType.TEXT )
				oVarSnap.StringValue = oVar.StringValue;
			else
				oVarSnap.StringValue = "" + D;

			return oVarSnap;
		}
		#endregion

		#region Boolean Operator overrides
		/// <summary>
		/// operator - Greater than comparison against a value
		/// </summary>
		public static bool operator > ( Variable oVarOne, object oObj )
		{
			if ( oObj is bool )
			{
				bool t = (bool) oObj;
				if ( oVarOne.BoolValue && !t )
					return true;
				
				return false;
			}
			else if ( oObj is float )
			{
				float f = (float) oObj;
				if ( oVarOne.FloatValue > f )
					return true;
				
				return false;
			}
			else if ( oObj is decimal )
			{
				decimal d = (decimal) oObj;
				if ( oVarOne.DecimalValue > d )
					return true;
				
				return false;
			}
			else if ( oObj is double )
			{
				double d = (double) oObj;
				if ( oVarOne.DoubleValue > d )
					return true;
				
				return false;
			}
			else if ( oObj is DateTime )
			{
				DateTime d = (DateTime) oObj;
				if ( oVarOne.DateValue.CompareTo(d) > 0 )
					return true;

				return false;
			}
			else if ( oObj is string )
			{
				string s = (string) oObj;
				if( oVarOne.StringValue.CompareTo(s) > 0 )
					return true;

				return false;
			}
			return false;
		}

		/// <summary>
		/// operator - Less than comparison against a value
		/// </summary>
		public static bool operator < ( Variable oVarOne, object oObj )
		{
			if ( oObj is bool )
			{
				bool t = (bool) oObj;
				if ( !oVarOne.BoolValue && t != false )
					return true;
				
				return false;
			}
			else if ( oObj is float )
			{
				float f = (float) oObj;
				if ( oVarOne.FloatValue < f )
					return true;
				
				return false;
			}
			else if ( oObj is decimal )
			{
				decimal d = (decimal) oObj;
				if ( oVarOne.DecimalValue < d )
					return true;
				
				return false;
			}
			else if ( oObj is double )
			{
				double d = (double) oObj;
				if ( oVarOne.DoubleValue < d )
					return true;
				
				return false;
			}
			else if ( oObj is DateTime )
			{
				DateTime d = (DateTime) oObj;
				if ( oVarOne.DateValue.CompareTo(d) < 0 )
					return true;

				return false;
			}
			else if ( oObj is string )
			{
				string s = (string) oObj;
				if( oVarOne.StringValue.CompareTo(s) < 0 )
					return true;

				return false;
			}
			return false;
		}

		/// <summary>
		/// operator - Greater than or equal comparison against a value
		/// </summary>
		public static bool operator >= ( Variable oVarOne, object oObj )
		{
			if ( oObj is bool )
			{
				bool t = (bool) oObj;
				if ( oVarOne.BoolValue || !t )
					return true;
				
				return false;
			}
			else if ( oObj is float )
			{
				float f = (float) oObj;
				if ( oVarOne.FloatValue >= f )
					return true;
				
				return false;
			}
			else if ( oObj is decimal )
			{
				decimal d = (decimal) oObj;
				if ( oVarOne.DecimalValue >= d )
					return true;
				
				return false;
			}
			else if ( oObj is double )
			{
				double d = (double) oObj;
				if ( oVarOne.DoubleValue >= d )
					return true;
				
				return false;
			}
			else if ( oObj is DateTime )
			{
				DateTime d = (DateTime) oObj;
				if ( oVarOne.DateValue.CompareTo(d) >= 0 )
					return true;

				return false;
			}
			else if ( oObj is string )
			{
				string s = (string) oObj;
				if( oVarOne.StringValue.CompareTo(s) >= 0 )
					return true;

				return false;
			}
			return false;
		}

		/// <summary>
		/// operator - Less than or equal comparison against a value
		/// </summary>
		public static bool operator <= ( Variable oVarOne, object oObj )
		{
			if ( oObj is bool )
			{
				bool t = (bool) oObj;
				if ( !oVarOne.BoolValue || t )
					return true;
				
				return false;
			}
			else if ( oObj is float )
			{
				float f = (float) oObj;
				if ( oVarOne.FloatValue <= f )
					return true;
				
				return false;
			}
			else if ( oObj is decimal )
			{
				decimal d = (decimal) oObj;
				if ( oVarOne.DecimalValue <= d )
					return true;
				
				return false;
			}
			else if ( oObj is double )
			{
				double d = (double) oObj;
				if ( oVarOne.DoubleValue <= d )
					return true;
				
				return false;
			}
			else if ( oObj is DateTime )
			{
				DateTime d = (DateTime) oObj;
				if ( oVarOne.DateValue.CompareTo(d) <= 0 )
					return true;

				return false;
			}
			else if ( oObj is string )
			{
				string s = (string) oObj;
				if( oVarOne.StringValue.CompareTo(s) <= 0 )
					return true;

				return false;
			}
			return false;
		}
		#endregion
	
		#region Object Class Overrides
		/// <summary>
		/// Overridden ivar for comparing two variables
		/// </summary>
		/// <param name="obj"></param>
		public override bool Equals(object obj)
		{
			return base.Equals (obj);
		}

		/// <summary>
		/// Overridden ivar for the hashcode of a variable
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Overridden ivar.
		/// </summary>
		public override string ToString()
		{
			return m_sId;
		}

		#endregion

		#region IComparable Interface
		/// <summary>
		/// CompareTo - Variables are compared against each other with this 
		///             method.  If Variable ID are the same, the rule engine
		///             consideres them to be the same variable and updates
		///             the existing array object.  To create an additional
		///             variable, simply name it something else.
		/// </summary>
		public int CompareTo(object obj)
		{
			if ( obj is Variable )
			{
				Variable oVar = (Variable) obj;
				//Case insensitive compare, note Visual Basic would also do case insensitive
				return String.Compare( m_sId, oVar.ID, true );
			}

			return -1;
		}

		public int CompareID( string sID )
		{
			return String.Compare( m_sId, sID, true );
		}
		#endregion

		#region IVariableObject Interface
		/// <summary>
		/// IsA - Returns whether or not the variable object is (atomically) this type.
		/// </summary>
		public virtual bool IsA( String sName )
		{
			if ( m_oVariableObject == null )
				return false;

			IVariableObject oVarObj = (IVariableObject) m_oVariableObject;
			return oVarObj.IsA( sName );
		}

		/// <summary>
		/// HasA - Returns whether or not the variable object has this property.
		/// </summary>
		public virtual bool HasA( String sAttribute )
		{
			if ( m_oVariableObject == null )
				return false;

			IVariableObject oVarObj = (IVariableObject) m_oVariableObject;
			return oVarObj.HasA( sAttribute );
		}

		/// <summary>
		/// GetAttribute - Returns the specified property of the object
		/// </summary>
		public virtual Object GetAttribute( String sAttribute )
		{
			if ( m_oVariableObject == null )
				return null;

			IVariableObject oVarObj = (IVariableObject) m_oVariableObject;
			return oVarObj.GetAttribute( sAttribute );
		}

		/// <summary>
		/// SetAttribute - Assign the specified attribute an object value.
		/// </summary>
		public virtual void SetAttribute( String sAttribute, Object oValue )
		{
			if ( m_oVariableObject == null )
				return;

			IVariableObject oVarObj = (IVariableObject) m_oVariableObject;
			oVarObj.SetAttribute( sAttribute, oValue );
		}

        /// <summary>
        /// SetStringValue - Assign the specified attribute an object string value.
        /// </summary>
        public virtual void SetStringValue(String sAttribute, String sValue)
        {
            if (m_oVariableObject == null)
                return;

            IVariableObject oVarObj = (IVariableObject)m_oVariableObject;
            oVarObj.SetAttribute(sAttribute, sValue);
        }

        /// <summary>
        /// GetStringValue - Returns a string representation of the object.
        /// </summary>
        public virtual String GetStringValue()
		{
			return m_sValue;
		}

		/// <summary>
		/// SetStringValue - Allows the object to be contender with a string.
		/// </summary>
		public virtual void SetStringValue( String sValue )
		{
			m_sValue = sValue;
		}
		#endregion

		#region Variable Property Methods
		public bool GetBoolValue()
		{
			try
			{
				return m_bBool;
			}
			catch
			{
				return false;
			}
		}
		
		public int GetIntValue()
		{
			try
			{
				if ( m_oVartype == VariableType.BOOL )
				{
					if ( m_bBool == true )
						return 1;
					else
						return 0;
				}
				else
					return System.Int32.Parse( m_sValue );
			}
			catch
			{
				return 0;
			}
		}
		
		public float GetFloatValue()
		{
			try
			{
			if ( m_oVartype == VariableType.BOOL )
			{
				if ( m_bBool == true )
					return (float) 1.00;
				else
					return (float) 0.00;
			}
			else
				return System.Single.Parse( m_sValue );
			}
			catch
			{
				return 0;
			}
		}
		
		public double GetDoubleValue()
		{
			try
			{
			if ( m_oVartype == VariableType.BOOL )
			{
				if ( m_bBool == true )
					return 1.00;
				else
					return 0.00;
			}
			else
				return System.Double.Parse( m_sValue );
			}
			catch
			{
				return 0;
			}
		}
		
		public decimal GetDecimalValue()
		{
			try
			{
			if ( m_oVartype == VariableType.BOOL )
			{
				if ( m_bBool == true )
					return new Decimal(1);
				else
					return new Decimal(0);
			}
			else
				return System.Decimal.Parse( m_sValue );
			}
			catch
			{
				return new Decimal();
			}
		}

		public string GetDeveloperInfo()
		{
			return "Jane Developer, devsite.example - jane.developer@mail.example";
		}
		#endregion

		#region Variable Properties Get/Set
		/// <summary>Variable ID </summary>
		public String ID
		{
			get
			{
				return m_sId;
			}
			set
			{
				m_sId = value;
			}
		}

		/// <summary>Variable String Representation </summary>
		public String StringValue
		{
			get
			{
				return m_sValue;
			}
			set
			{
				m_sValue = value;
				SetVarType();
			}
		}

		/// <summary>Variable Boolean Representation </summary>
		public bool BoolValue
		{
			get
			{
				return m_bBool;
			}
		}

		/// <summary>Variable Integer Representation </summary>
		public int IntValue
		{
			get
			{
				return GetIntValue();
			}
		}

		/// <summary>Variable Float Representation </summary>
		public float FloatValue
		{
			get
			{
				return GetFloatValue();
			}
		}

		/// <summary>Variable Double Representation </summary>
		public double DoubleValue
		{
			get
			{
				return GetDoubleValue();
			}
		}

		/// <summary>Variable Decimal Representation </summary>
		public decimal DecimalValue
		{
			get
			{
				return GetDecimalValue();
			}
			
		}

		/// <summary>Variable DateTime Representation </summary>
		public DateTime DateValue
		{
			get
			{
				return m_oDateTime;
			}
		}

		/// <summary>Object Representation </summary>
		public object ObjectValue
		{
			get
			{
				return m_oVariableObject;
			}
			set
			{
				m_oVartype = VariableType.OBJECT;
				IVariableObject oVarObject = (IVariableObject) value;
				m_sValue = oVarObject.GetStringValue();
				m_oVariableObject = value;
			}
		}
		
		/// <summary>Get variable type of this object.</summary>
		public VariableType VarType
		{
			get
			{
				return m_oVartype;
			}
		}
		#endregion

	}
}
