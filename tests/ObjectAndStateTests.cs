/*
 * Tests variables backed by objects (an XML node and a DataSet), how a Variable infers its type
 * from its text, the static StateManager, and the licence check. MakeUsers builds a three-row
 * Users table that is read both through the two-argument VariableDataset variable and through
 * Velnetia.VariableDataset wrapped in a Variable. StateManager keeps its states in a static list,
 * so its test clears that list first and relies on the assembly running tests one at a time.
 */
using System;
using System.ComponentModel;
using System.Data;
using Velnetia.Rules;
using Xunit;

namespace Velnetia.Rules.Tests
{
	/// <summary>A type that asks the library's licence provider for its licence.</summary>
	[LicenseProvider(typeof(LicenseFileProvider))]
	public class LicensedComponent
	{
	}

	/// <summary>Object variables, variable types, the StateManager and the licence.</summary>
	public class ObjectAndStateTests
	{
		/// <summary>
		/// Row 0 has age 25, row 1 age 35 and row 2 age 45; column 0 is the text name and column 1
		/// the integer age.
		/// </summary>
		private static DataSet MakeUsers()
		{
			DataSet oDataSet = new DataSet();
			DataTable oTable = oDataSet.Tables.Add("Users");
			oTable.Columns.Add("name", typeof(string));
			oTable.Columns.Add("age", typeof(int));
			oTable.Rows.Add(new object[] {"Ann", 25});
			oTable.Rows.Add(new object[] {"Bob", 35});
			oTable.Rows.Add(new object[] {"Cy", 45});
			return oDataSet;
		}

		[Fact]
		public void XmlNodeVariablesReadAndSetTheirAttributes()
		{
			RulesEngine oEngine = ReaderWriterTests.LoadEngine();
			// Running Customer assigns the XML-node Address variable; its plain text is the node's
			// text, a dotted name reads an attribute, and a missing attribute gives empty text.
			oEngine.RunRule("Customer");

			Assert.Equal("Main Street 1", oEngine.GetVariable("Address").StringValue);
			Assert.Equal("Oslo", oEngine.RunExpression("Address.city").StringValue);
			Assert.Equal("", oEngine.RunExpression("Address.zip").StringValue);
			// Attributes can be set through the engine with a dotted name or on the variable with
			// SetStringValue(attribute, value); neither changes the node's own text.
			oEngine.SetVariableValue("Address.city", "Bergen");
			Assert.Equal("True", oEngine.RunExpression("Address.city = 'Bergen'").StringValue);
			oEngine.GetVariable("Address").SetStringValue("city", "Oslo");
			Assert.Equal("Oslo", oEngine.RunExpression("Address.city").StringValue);
			Assert.Equal("Main Street 1", oEngine.RunExpression("Address").StringValue);
		}

		[Fact]
		public void DatasetVariablesReadAndSetCellsByLocatorAndSelect()
		{
			DataSet oDataSet = MakeUsers();
			RulesEngine oEngine = new RulesEngine();
			oEngine.AddVariable(new VariableDataset("ds", oDataSet));

			Assert.Equal("Bob", oEngine.RunExpression("ds.T[Users]R[1]C[name]").StringValue);
			// Select[age > 30] filters the rows first, leaving ages 35 and 45, so R[1] is the
			// second match, the last row.
			Assert.Equal("Cy", oEngine.RunExpression("ds.T[Users]R[1]C[name]Select[age > 30]").StringValue);
			// Tables and columns can also be given by index: T[0]R[2]C[1] is age 45.
			Assert.Equal("True", oEngine.RunExpression("ds.T[0]R[2]C[1] > 40").StringValue);
			// The write lands in the caller's DataSet, which the next line reads directly.
			oEngine.SetVariableValue("ds.T[Users]R[0]C[age]", 41);
			Assert.Equal(41, oDataSet.Tables[0].Rows[0]["age"]);
			// Row 3 is past the last row, so HasA returns false rather than throwing.
			Assert.False(oEngine.GetVariable("ds").HasA("T[Users]R[3]C[name]"));
			Assert.True(oEngine.GetVariable("ds").IsA("DataSet"));
			Assert.False(oEngine.GetVariable("ds").IsA("DataTable"));
		}

		[Fact]
		public void LegacyDatasetObjectsReadAndSetCellsByIndex()
		{
			DataSet oDataSet = MakeUsers();
			// The new table name contains the letters R and C, so it works only in the bracketed
			// form, which splits at "T[", "]R[" and "]C[" instead of at the letters.
			oDataSet.Tables[0].TableName = "CarRenters";
			RulesEngine oEngine = new RulesEngine();
			Velnetia.VariableDataset oUsers = new Velnetia.VariableDataset(oDataSet);
			oEngine.AddVariable(new Variable("users", oUsers));

			// Without brackets the address splits at T, R and C, so T0R1C0 means table 0, row 1,
			// column 0.
			Assert.Equal("Bob", oEngine.RunExpression("users.T0R1C0").StringValue);
			Assert.Equal("Cy", oEngine.RunExpression("users.T[CarRenters]R[2]C[name]").StringValue);
			oEngine.SetVariableValue("users.T0R0C1", 50);
			Assert.Equal(50, oDataSet.Tables[0].Rows[0]["age"]);
			// Bracketed indices work too: DataSetLocation strips the trailing "]" left by the
			// split and then parses each number as an index.
			oEngine.SetVariableValue("users.T[0]R[1]C[1]", 51);
			Assert.Equal(51, oDataSet.Tables[0].Rows[1]["age"]);
			// GetAttribute checks the row index against the row count and returns null, so HasA is
			// false for row 3.
			Assert.False(oUsers.HasA("T0R3C0"));
			Assert.False(oUsers.IsA("DataTable"));
		}

		[Fact]
		public void VariablesTellTheirTypeFromTheirText()
		{
			// The type is chosen by parsing the text: a number gives DOUBLE, "No" is read as BOOL,
			// date-shaped text gives DATE with a parsed DateValue, and anything else is TEXT.
			Assert.Equal(Variable.VariableType.DOUBLE, new Variable("a", "3.5").VarType);
			Assert.Equal(Variable.VariableType.BOOL, new Variable("a", "No").VarType);
			Assert.Equal(Variable.VariableType.DATE, new Variable("a", "2024-01-15").VarType);
			Assert.Equal(new DateTime(2024, 1, 15), new Variable("a", "2024-01-15").DateValue);
			Assert.Equal(Variable.VariableType.TEXT, new Variable("a", "Gold").VarType);
		}

		[Fact]
		public void StatesAreAddedCheckedAndRemoved()
		{
			// The state list is static, so it is cleared to keep earlier tests from changing the
			// count.
			StateManager.states.Clear();
			// Each state in the comma list is added once; the repeated "open" and the empty piece
			// after the trailing comma add nothing, which leaves 2.
			StateManager.AddState("open,paid,open,");

			Assert.Equal(2, StateManager.states.Count);
			// A list counts as present when any one of its states is held: closed is not held, but
			// paid is.
			Assert.True(StateManager.IsState("closed,paid,"));
			StateManager.RemoveState("paid,");
			Assert.False(StateManager.IsState("paid,"));
			Assert.True(StateManager.IsState("open,"));
			// A single name without a comma works the same as a one-item list.
			StateManager.AddState("closed");
			Assert.True(StateManager.IsState("closed"));
			StateManager.RemoveState("open");
			Assert.False(StateManager.IsState("open"));
		}

		[Fact]
		public void WithoutALicenceFileTheLibraryRunsUnderThePersonalLicense()
		{
			// Validate asks the provider named on LicensedComponent, and this test expects the
			// personal licence key back.
			License oLicense = LicenseManager.Validate(typeof(LicensedComponent), new LicensedComponent());

			Assert.Equal("Personal License", oLicense.LicenseKey);
		}
	}
}
