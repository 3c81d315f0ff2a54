using System;
using System.Collections;
using System.Xml;

namespace Velnetia.Rules
{
	/// <summary>Resolves the expressions of rules and actions against the Variables of a
	/// VariableEngine.  Values are Variables; the operators, lowest precedence first, are
	/// or ||, and &amp;&amp;, not !, the comparisons = == != &lt;&gt; &lt; &gt; &lt;= &gt;=,
	/// + -, * / and unary -.  A text that is not one whole expression resolves to itself.
	/// </summary>
	public class ExpressionMachine
	{
		//Tokens of the expression being resolved: a string is an operator, a Variable a value.
		private ArrayList m_oTokens = new ArrayList();
		private int m_iPos = 0;
		private VariableEngine m_oVarEngine = null;
		private Variable m_oResult = new Variable("", "");

		/// <summary>Default constructor.</summary>
		public ExpressionMachine()
		{
		}

		/// <summary>The result of the last Resolve as text.</summary>
		public string StringResult
		{
			get{return m_oResult.StringValue;}
		}

		/// <summary>The result of the last Resolve as a boolean.</summary>
		public bool BoolResult
		{
			get{return m_oResult.BoolValue;}
		}

		/// <summary>Resolves an expression; StringResult and BoolResult then hold its value.
		/// </summary>
		/// <param name="sExpression">The expression to resolve.</param>
		/// <param name="oVarEngine">The Variables that the expression's words name.</param>
		public void Resolve(string sExpression, VariableEngine oVarEngine)
		{
			m_oVarEngine = oVarEngine;
			m_oTokens.Clear();
			m_iPos = 0;
			Variable oResult = null;
			if(Tokenize(sExpression))
			{
				oResult = ParseOr();
				//An operand left over means the text is not one expression
				if(m_iPos < m_oTokens.Count)
					oResult = null;
			}
			if(oResult == null)
				oResult = new Variable("", sExpression.Trim());
			m_oResult = oResult;
		} //End of Resolve(string, VariableEngine) method

		/// <summary>Breaks the expression into values and operators.</summary>
		/// <returns>False if a character, quote or bracket makes no token.</returns>
		private bool Tokenize(string sExpr)
		{
			int i = 0;
			while(i < sExpr.Length)
			{
				char c = sExpr[i];
				int iStart = i;
				if(Char.IsWhiteSpace(c))
				{
					i++;
				}
				else if(Char.IsDigit(c))
				{
					bool bDot = false;
					while(i < sExpr.Length && (Char.IsDigit(sExpr[i]) || (sExpr[i] == '.' && !bDot)))
					{
						if(sExpr[i] == '.')
							bDot = true;
						i++;
					}
					m_oTokens.Add(new Variable("", sExpr.Substring(iStart, i - iStart)));
				}
				else if(c == '\'' || c == '"')
				{
					int iEnd = sExpr.IndexOf(c, i + 1);
					if(iEnd < 0)
						return false;
					m_oTokens.Add(new Variable("", sExpr.Substring(i + 1, iEnd - i - 1)));
					i = iEnd + 1;
				}
				else if(Char.IsLetter(c) || c == '_' || c == '$')
				{
					while(i < sExpr.Length && (Char.IsLetterOrDigit(sExpr[i]) || "_$.[".IndexOf(sExpr[i]) >= 0))
					{
						if(sExpr[i] == '[')
						{
							//A bracket group is taken whole up to its matching ']'
							int iDepth = 0;
							do
							{
								if(i >= sExpr.Length)
									return false;
								if(sExpr[i] == '[')
									iDepth++;
								else if(sExpr[i] == ']')
									iDepth--;
								i++;
							} while(iDepth > 0);
						}
						else
							i++;
					}
					m_oTokens.Add(MakeWord(sExpr.Substring(iStart, i - iStart)));
				}
				else
				{
					string sOp = "";
					if(i + 1 < sExpr.Length)
						sOp = sExpr.Substring(i, 2);
					if(sOp == "==" || sOp == "!=" || sOp == "<>" || sOp == "<=" || sOp == ">=" || sOp == "&&" || sOp == "||")
						i += 2;
					else if("()+-*/=<>!".IndexOf(c) >= 0)
					{
						sOp = "" + c;
						i++;
					}
					else
						return false;
					if(sOp == "==")
						sOp = "=";
					else if(sOp == "<>")
						sOp = "!=";
					m_oTokens.Add(sOp);
				}
			}
			return true;
		} //End of Tokenize(string) method

		/// <summary>Turns a word into its value or operator: true and false, the operators and,
		/// or and not, a Variable's ID, a Variable's ID.attribute, or else the word itself.
		/// </summary>
		private object MakeWord(string sWord)
		{
			string sLower = sWord.ToLower();
			if(sLower == "true")
				return new Variable("", true);
			if(sLower == "false")
				return new Variable("", false);
			if(sLower == "and")
				return "&&";
			if(sLower == "or")
				return "||";
			if(sLower == "not")
				return "!";
			Variable oVar = m_oVarEngine[sWord];
			if(oVar != null)
				return oVar;
			int iDot = sWord.IndexOf(".");
			if(iDot > 0)
			{
				oVar = m_oVarEngine[sWord.Substring(0, iDot)];
				if(oVar != null)
				{
					object oValue = oVar.GetAttribute(sWord.Substring(iDot + 1));
					if(oValue is XmlNode)
						return new Variable("", ((XmlNode) oValue).InnerText);
					return new Variable("", "" + oValue);
				}
			}
			return new Variable("", sWord);
		} //End of MakeWord(string) method

		/// <summary>True if the next token is the operator given.</summary>
		private bool NextIs(string sOp)
		{
			if(m_iPos < m_oTokens.Count && m_oTokens[m_iPos] is string)
				return ((string) m_oTokens[m_iPos]) == sOp;
			return false;
		}

		//Each Parse method returns null when the tokens do not make its part of the expression.
		private Variable ParseOr()
		{
			Variable oLeft = ParseAnd();
			while(oLeft != null && NextIs("||"))
			{
				m_iPos++;
				Variable oRight = ParseAnd();
				if(oRight == null)
					return null;
				oLeft = new Variable("", oLeft.BoolValue || oRight.BoolValue);
			}
			return oLeft;
		}

		private Variable ParseAnd()
		{
			Variable oLeft = ParseNot();
			while(oLeft != null && NextIs("&&"))
			{
				m_iPos++;
				Variable oRight = ParseNot();
				if(oRight == null)
					return null;
				oLeft = new Variable("", oLeft.BoolValue && oRight.BoolValue);
			}
			return oLeft;
		}

		private Variable ParseNot()
		{
			if(NextIs("!"))
			{
				m_iPos++;
				Variable oValue = ParseNot();
				if(oValue == null)
					return null;
				return new Variable("", !oValue.BoolValue);
			}
			return ParseComparison();
		}

		private Variable ParseComparison()
		{
			Variable oLeft = ParseAdditive();
			while(oLeft != null && (NextIs("=") || NextIs("!=") || NextIs("<") || NextIs(">") || NextIs("<=") || NextIs(">=")))
			{
				string sOp = (string) m_oTokens[m_iPos++];
				Variable oRight = ParseAdditive();
				if(oRight == null)
					return null;
				oLeft = Compare(oLeft, sOp, oRight);
			}
			return oLeft;
		}

		private Variable ParseAdditive()
		{
			Variable oLeft = ParseTerm();
			while(oLeft != null && (NextIs("+") || NextIs("-")))
			{
				string sOp = (string) m_oTokens[m_iPos++];
				Variable oRight = ParseTerm();
				if(oRight == null)
					return null;
				oLeft = Calculate(oLeft, sOp, oRight);
			}
			return oLeft;
		}

		private Variable ParseTerm()
		{
			Variable oLeft = ParseUnary();
			while(oLeft != null && (NextIs("*") || NextIs("/")))
			{
				string sOp = (string) m_oTokens[m_iPos++];
				Variable oRight = ParseUnary();
				if(oRight == null)
					return null;
				oLeft = Calculate(oLeft, sOp, oRight);
			}
			return oLeft;
		}

		private Variable ParseUnary()
		{
			if(NextIs("-"))
			{
				m_iPos++;
				Variable oValue = ParseUnary();
				if(oValue == null)
					return null;
				return new Variable("", -oValue.DoubleValue);
			}
			if(NextIs("("))
			{
				m_iPos++;
				Variable oValue = ParseOr();
				if(oValue == null || !NextIs(")"))
					return null;
				m_iPos++;
				return oValue;
			}
			if(m_iPos < m_oTokens.Count && m_oTokens[m_iPos] is Variable)
				return (Variable) m_oTokens[m_iPos++];
			return null;
		}

		/// <summary>+ - * / on two numbers in double arithmetic, otherwise through the
		/// Variable operators.</summary>
		private Variable Calculate(Variable oLeft, string sOp, Variable oRight)
		{
			if(Utilities.IsANumber(oLeft.StringValue) && Utilities.IsANumber(oRight.StringValue))
			{
				double dLeft = oLeft.DoubleValue;
				double dRight = oRight.DoubleValue;
				if(sOp == "+")
					return new Variable("", dLeft + dRight);
				if(sOp == "-")
					return new Variable("", dLeft - dRight);
				if(sOp == "*")
					return new Variable("", dLeft * dRight);
				return new Variable("", dLeft / dRight);
			}
			if(sOp == "+")
				return oLeft + oRight;
			if(sOp == "-")
				return oLeft - oRight;
			if(sOp == "*")
				return oLeft * oRight;
			return oLeft.DoubleValue / oRight;
		}

		/// <summary>Compares numbers by value, two dates by date, two booleans by value and
		/// anything else by text.</summary>
		private Variable Compare(Variable oLeft, string sOp, Variable oRight)
		{
			bool bNumbers = Utilities.IsANumber(oLeft.StringValue) && Utilities.IsANumber(oRight.StringValue);
			bool bDates = oLeft.VarType == Variable.VariableType.DATE && oRight.VarType == Variable.VariableType.DATE;
			if(sOp == "=" || sOp == "!=")
			{
				bool bEqual;
				if(bNumbers)
					bEqual = oLeft.DoubleValue == oRight.DoubleValue;
				else if(bDates)
					bEqual = oLeft.DateValue == oRight.DateValue;
				else if(oLeft.VarType == Variable.VariableType.BOOL && oRight.VarType == Variable.VariableType.BOOL)
					bEqual = oLeft.BoolValue == oRight.BoolValue;
				else
					bEqual = String.CompareOrdinal(oLeft.StringValue, oRight.StringValue) == 0;
				if(sOp == "!=")
					bEqual = !bEqual;
				return new Variable("", bEqual);
			}
			object oValue = oRight.StringValue;
			if(bNumbers)
				oValue = oRight.DoubleValue;
			else if(bDates)
				oValue = oRight.DateValue;
			if(sOp == "<")
				return new Variable("", oLeft < oValue);
			if(sOp == ">")
				return new Variable("", oLeft > oValue);
			if(sOp == "<=")
				return new Variable("", oLeft <= oValue);
			return new Variable("", oLeft >= oValue);
		}
	}
}
