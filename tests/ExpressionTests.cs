/*
 * Checks the expression language through RulesEngine.RunExpression, with each case run on a fresh
 * engine holding Price = 200 and a text variable Name. The theories fix operator precedence,
 * comparison and combination by operand type, and the rule that text which does not parse as an
 * expression comes back as written, only trimmed.
 */
using System;
using Velnetia.Rules;
using Xunit;

namespace Velnetia.Rules.Tests
{
	/// <summary>The expression language, through RulesEngine.RunExpression.</summary>
	public class ExpressionTests
	{
		/// <summary>
		/// A new engine for each call keeps the cases from sharing state, and the result is
		/// compared as text.
		/// </summary>
		private static string Resolve(string sExpression)
		{
			RulesEngine oEngine = new RulesEngine();
			oEngine.AddVariable(new Variable("Price", "200"));
			oEngine.AddVariable(new Variable("Name", "Ann"));
			return oEngine.RunExpression(sExpression).StringValue;
		}

		/// <summary>
		/// * binds tighter than +, subtraction groups left (7 - 2 - 1 = 4), / gives fractions, and
		/// binds tighter than or, and not applies to the whole comparison after it.
		/// </summary>
		[Theory]
		[InlineData("2 + 3 * 4", "14")]
		[InlineData("(2 + 3) * 4", "20")]
		[InlineData("7 - 2 - 1", "4")]
		[InlineData("10 / 4", "2.5")]
		[InlineData("-Price * 2", "-400")]
		[InlineData("true or false and false", "True")]
		[InlineData("not false and false", "False")]
		[InlineData("not 1 > 2", "True")]
		[InlineData("!(1 == 1) || 2 <> 2", "False")]
		[InlineData("Price/4>=50&&Name=='Ann'", "True")]
		public void OperatorsFollowTheirPrecedence(string sExpression, string sExpected)
		{
			Assert.Equal(sExpected, Resolve(sExpression));
		}

		/// <summary>
		/// Operands compare by type: text that parses as a number or a date compares as one, so
		/// differing text can be equal; plain text compares case-sensitively; + and * join text,
		/// and - removes every occurrence ('banana' - 'an' gives 'ba').
		/// </summary>
		[Theory]
		[InlineData("'5.0' = 5", "True")]
		[InlineData("'2024-01-15' = \"2024-01-15 00:00\"", "True")]
		[InlineData("'9/1/2024' < '10/1/2024'", "True")]
		[InlineData("yes = TRUE", "True")]
		[InlineData("'abc' != 'ABC'", "True")]
		[InlineData("'apple' < 'banana'", "True")]
		[InlineData("9 < 10", "True")]
		[InlineData("'Hello ' + 'World'", "Hello World")]
		[InlineData("'banana' - 'an'", "ba")]
		[InlineData("Name * 'x'", "Annx")]
		public void ValuesCompareAndCombineByTheirType(string sExpression, string sExpected)
		{
			Assert.Equal(sExpected, Resolve(sExpression));
		}

		[Fact]
		public void VariableOperatorsTakeTheirOperandsInOrder()
		{
			// With a plain number on the left, that number stays the dividend, so 10 / 2 gives 5;
			// boolean comparisons treat false as less than true.
			Assert.Equal("5", (10 / new Variable("v", "2")).StringValue);
			Assert.True(new Variable("f", false) >= false);
			Assert.True(new Variable("t", true) <= true);
			Assert.False(new Variable("t", true) <= false);
		}

		/// <summary>
		/// An unknown word stays as it is, and a variable name in any case gives its value; broken
		/// syntax (an unclosed bracket or quote, a trailing operator, an unknown symbol) returns
		/// the input unchanged, and empty input gives empty text.
		/// </summary>
		[Theory]
		[InlineData("Gold", "Gold")]
		[InlineData("NAME", "Ann")]
		[InlineData("no.such", "no.such")]
		[InlineData("  Hello World  ", "Hello World")]
		[InlineData("(1 + 2", "(1 + 2")]
		[InlineData("1 +", "1 +")]
		[InlineData("'open", "'open")]
		[InlineData("a[1", "a[1")]
		[InlineData("Price # 2", "Price # 2")]
		[InlineData("", "")]
		public void WordsAndTextThatIsNoExpressionResolveToText(string sExpression, string sExpected)
		{
			Assert.Equal(sExpected, Resolve(sExpression));
		}
	}
}
