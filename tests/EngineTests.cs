/*
 * Tests RulesEngine through its public members: adding, finding and setting variables, keeping
 * rules sorted by ID, running rules with their actions and sub-rules, triggers, inferencing and
 * expression evaluation. Three handlers append text to the shared m_oEvents list, so a test that
 * subscribes them can compare the whole order of variable and rule events as one comma-joined
 * string. Several tests start from ReaderWriterTests.LoadEngine, so their expected values come
 * from rules.xml; the others build a small engine by hand with MakeRule. xUnit creates a new
 * instance of the class for each test, so m_oEvents starts empty every time.
 */
using System;
using System.Collections;
using Velnetia.Rules;
using Xunit;

namespace Velnetia.Rules.Tests
{
	/// <summary>Variables, rules, running, triggers, inferencing and expressions through the RulesEngine.</summary>
	public class EngineTests
	{
		/// <summary>
		/// Event log filled by the handlers below; each entry is plain text, so a test can compare
		/// a whole sequence with one assertion.
		/// </summary>
		private ArrayList m_oEvents = new ArrayList();

		/// <summary>
		/// Handles the added, changing and changed events alike, so a log entry does not show which
		/// of the three events raised it.
		/// </summary>
		private void OnVariableEvent(Variable oVar)
		{
			m_oEvents.Add(oVar.ID + "=" + oVar.StringValue);
		}

		/// <summary>
		/// Logs the rule's ID on entry here and on completion below, so a nested rule shows up as
		/// an enter/leave pair inside its parent's pair.
		/// </summary>
		private void OnRuleEntered(RuleObject oRule)
		{
			m_oEvents.Add("enter " + oRule.ID);
		}

		private void OnRuleComplete(RuleObject oRule)
		{
			m_oEvents.Add("leave " + oRule.ID);
		}

		/// <summary>
		/// Builds a rule with exactly one action; sMatch is the text the expression's result must
		/// equal for the action to run, as ActionsRunOnlyWhenTheirMatchGivesTheExpressionsResult
		/// shows.
		/// </summary>
		private static RuleObject MakeRule(string sID, string sExpression, string sMatch, string sAssign, Action.ActionType oType, string sActionID)
		{
			RuleObject oRule = new RuleObject(sID, sExpression);
			oRule.AddAction(new Action("", sMatch, sAssign, oType, sActionID));
			return oRule;
		}

		[Fact]
		public void VariablesAreAddedFoundAndSetWithTheirEvents()
		{
			RulesEngine oEngine = new RulesEngine();
			oEngine.VariableAdded += new RulesEngine.VariableAddedDelegate(OnVariableEvent);
			oEngine.VariableChanging += new RulesEngine.VariableChangingDelegate(OnVariableEvent);
			oEngine.VariableChanged += new RulesEngine.VariableChangedDelegate(OnVariableEvent);
			Variable oAge = new Variable("Age", "42");
			oEngine.AddVariable(oAge);
			oEngine.AddVariable(new Variable("Name", "Ann"));

			Assert.Equal(2, oEngine.GetVariableCount());
			// Lookup by ID ignores case, so "age" finds the variable added as "Age"; index 0 is
			// the first variable added.
			Assert.Same(oAge, oEngine.GetVariable("age"));
			Assert.Same(oAge, oEngine.GetVariable(0));
			Assert.True(oEngine.VariableExists(oAge));

			// Setting the number 43 turns the variable's type to DOUBLE, and its text becomes
			// "43".
			oEngine.SetVariableValue("Age", 43);
			Assert.Equal("43", oEngine.GetVariable("Age").StringValue);
			Assert.Equal(Variable.VariableType.DOUBLE, oEngine.GetVariable("Age").VarType);
			oEngine.SetVariableValue(1, "Bo");
			Assert.Equal("Bo", oEngine.GetVariable("Name").StringValue);
			// The expected sequence has the two adds, then two entries for each set: for Age the
			// first still shows 42 and the second 43, while both entries for Name show Bo.
			Assert.Equal("Age=42,Name=Ann,Age=42,Age=43,Name=Bo,Name=Bo", String.Join(",", (string[]) m_oEvents.ToArray(typeof(string))));

			// An unknown ID throws VariableNotFoundException, and the message quotes the ID.
			Exception oGet = Assert.Throws(typeof(VariableNotFoundException), delegate { oEngine.GetVariable("Nope"); });
			Assert.Equal("Variable with ID \"Nope\" is not found", oGet.Message);
			// A dotted name still throws when the part before the dot is unknown, while
			// "Name.Text" sets Name itself, as the next assertion checks.
			Assert.Throws(typeof(VariableNotFoundException), delegate { oEngine.SetVariableValue("Nope.attr", 1); });
			oEngine.SetVariableValue("Name.Text", "Cy");
			Assert.Equal("Cy", oEngine.GetVariable("Name").StringValue);
		}

		[Fact]
		public void RulesAreKeptSortedFoundAndRemovedByID()
		{
			RulesEngine oEngine = new RulesEngine();
			RuleObject oB = new RuleObject("b", "");
			RuleObject oA = new RuleObject("A", "");
			RuleObject oSub = new RuleObject("Sub", "");
			oA.AddSubRule(oSub);
			oEngine.Add(oB);
			oEngine.Add(new RuleObject("c", ""));
			oEngine.Add(oA);

			// Rules are held sorted by ID without regard to case, so they come out as A, b, c even
			// though they were added as b, c, A.
			Assert.Equal("A", oEngine[0].ID);
			Assert.Equal("b", oEngine[1].ID);
			Assert.Equal("c", oEngine[2].ID);
			// "B" clashes with the existing "b" because IDs are compared without regard to case.
			Assert.Throws(typeof(DuplicateRuleIDException), delegate { oEngine.Add(new RuleObject("B", "")); });
			Assert.Same(oB, oEngine.Find("B"));
			Assert.Same(oB, oEngine["b"]);
			Assert.Equal(2, oEngine.FindIndexOf("C"));
			Assert.Equal(-1, oEngine.FindIndexOf("d"));
			Assert.Throws(typeof(RuleNotFoundException), delegate { oEngine.Find("d"); });
			// GetRule follows a dotted path, A and then its sub-rule Sub, ignoring case; a missing
			// link at either level throws RuleNotFoundException.
			Assert.Same(oSub, oEngine.GetRule(null, "a.sub"));
			Assert.Throws(typeof(RuleNotFoundException), delegate { oEngine.GetRule(null, "A.Other"); });
			Assert.Throws(typeof(RuleNotFoundException), delegate { oEngine.GetRule(null, "x.Sub"); });

			RuleObject[] aRules = new RuleObject[3];
			oEngine.CopyTo(aRules, 0);
			Assert.Same(oB, aRules[1]);
			oEngine.Remove(oB);
			Assert.Equal(-1, oEngine.FindIndexOf("b"));
			// Insert puts "z" at index 0, breaking the order (z, A, c); ReSort restores it to A,
			// c, z, leaving z at index 2.
			oEngine.Insert(0, new RuleObject("z", ""));
			oEngine.ReSort();
			Assert.Equal("z", oEngine[2].ID);
		}

		[Fact]
		public void FindWithOneRuleChecksTheID()
		{
			RulesEngine oEngine = new RulesEngine();
			oEngine.Add(new RuleObject("A", ""));

			// With only one rule, Find still checks the ID, ignoring case, rather than returning
			// the only rule; the indexer and RunRule also throw for an ID that is not there.
			Assert.Equal("A", oEngine.Find("a").ID);
			Assert.Throws(typeof(RuleNotFoundException), delegate { oEngine.Find("B"); });
			Assert.Throws(typeof(RuleNotFoundException), delegate { RuleObject oRule = oEngine["B"]; });
			Assert.Throws(typeof(RuleNotFoundException), delegate { oEngine.RunRule("B"); });
		}

		[Fact]
		public void RunRuleRunsActionsSubRulesAndRunActionsUntilStop()
		{
			RulesEngine oEngine = ReaderWriterTests.LoadEngine();
			oEngine.RuleEntered += new RulesEngine.RuleEnteredDelegate(OnRuleEntered);
			oEngine.RuleComplete += new RulesEngine.RuleCompleteDelegate(OnRuleComplete);

			// Passing a second ID runs Customer and returns the variable named Total once the run
			// ends.
			Variable oTotal = oEngine.RunRule("Customer", "Total");

			// Pricing is entered and left before Senior, and both are nested inside Customer;
			// these steps and the values below come from rules.xml.
			Assert.Equal("enter Customer,enter Pricing,leave Pricing,enter Senior,leave Senior,leave Customer", String.Join(",", (string[]) m_oEvents.ToArray(typeof(string))));
			Assert.Equal("Gold", oEngine.GetVariable("Level").StringValue);
			Assert.Equal("Welcome back", oEngine.GetVariable("Greeting").StringValue);
			Assert.Equal(Variable.VariableType.OBJECT, oEngine.GetVariable("Address").VarType);
			Assert.Equal("180", oTotal.StringValue);
			Assert.Equal("200", oEngine.GetVariable("Price").StringValue);
			Assert.Equal(-1, FindVariable(oEngine, "Never"));
		}

		/// <summary>
		/// Searches by exact, case-sensitive ID and returns -1 when none matches;
		/// GetVariable(string) throws instead, so the tests use this helper to assert that a
		/// variable was not created.
		/// </summary>
		private static int FindVariable(RulesEngine oEngine, string sID)
		{
			for (int i = 0; i < oEngine.GetVariableCount(); i++)
			{
				if(oEngine.GetVariable(i).ID == sID)
					return i;
			}
			return -1;
		}

		[Fact]
		public void ActionsRunOnlyWhenTheirMatchGivesTheExpressionsResult()
		{
			RulesEngine oEngine = new RulesEngine();
			oEngine.AddVariable(new Variable("Level", "Gold"));
			oEngine.AddVariable(new Variable("Rate", "1"));
			// The expression "Level" resolves to Gold, so an action runs only when its match also
			// resolves to Gold: the first one sets Rate to 1 * 5 = 5, the Silver one is skipped,
			// and the third runs because its match "Level" resolves to Gold as well.
			RuleObject oRule = MakeRule("R", "Level", "Gold", "Rate * 5", Action.ActionType.Var, "Rate");
			oRule.AddAction(new Action("", "Silver", "2", Action.ActionType.Var, "Rate"));
			oRule.AddAction(new Action("", "Level", "Level", Action.ActionType.Var, "Copy"));
			oEngine.Add(oRule);
			// 1 > 2 is false, which is not the match "true", so the MakeVar action never creates
			// Made.
			oEngine.Add(MakeRule("Off", "1 > 2", "true", "x", Action.ActionType.MakeVar, "Made"));

			oEngine.RunRule("R");
			oEngine.RunRule("Off");

			Assert.Equal("5", oEngine.GetVariable("Rate").StringValue);
			Assert.Equal("Gold", oEngine.GetVariable("Copy").StringValue);
			Assert.Equal(-1, FindVariable(oEngine, "Made"));
		}

		[Fact]
		public void SettingAWatchedVariableRunsItsTrigger()
		{
			RulesEngine oEngine = ReaderWriterTests.LoadEngine();

			// Setting Age fires the OnAge trigger from rules.xml, which runs Customer.Senior and
			// leaves Price at 100.
			oEngine.SetVariableValue("Age", 70);

			Assert.Equal("100", oEngine.GetVariable("Price").StringValue);
		}

		[Fact]
		public void TriggersAreOrderedAndFoundByTheirVariable()
		{
			RulesEngine oEngine = new RulesEngine();
			oEngine.AddVariable(new Variable("a", "1"));
			oEngine.AddVariable(new Variable("b", "1"));
			oEngine.Add(MakeRule("R1", "", "", "'one'", Action.ActionType.MakeVar, "Ran1"));
			oEngine.Add(MakeRule("R2", "", "", "'two'", Action.ActionType.MakeVar, "Ran2"));
			// Triggers are added out of order, and the third has the ID "a", the same text as a
			// variable ID, while it watches c.
			oEngine.AddTrigger("T1", "b", "R1");
			oEngine.AddTrigger("T2", "a", "R2");
			oEngine.AddTrigger("a", "c", "R1");

			Assert.Equal(3, oEngine.GetTriggerCount());
			// Index 0 holds T2, the trigger on variable a, so triggers are ordered by the variable
			// they watch (a, b, c), not by trigger ID or by the order they were added.
			Assert.Equal("a", oEngine.GetTrigger(0).VariableID);
			Assert.Equal("T2", oEngine.GetTrigger(0).ID);
			Assert.Equal("b", oEngine.GetTrigger("T1").VariableID);
			// An unknown trigger ID returns null rather than throwing.
			Assert.Null(oEngine.GetTrigger("T9"));
			oEngine.SetVariableValue("a", 2);
			Assert.Equal("two", oEngine.GetVariable("Ran2").StringValue);

			// A trigger on "A" takes the place of T2 because variable IDs compare without regard
			// to case: the count stays at 3 and T2 can no longer be found.
			oEngine.AddTrigger("T3", "A", "R1");
			Assert.Equal(3, oEngine.GetTriggerCount());
			Assert.Null(oEngine.GetTrigger("T2"));
		}

		[Fact]
		public void InferencingRunsTheRulesThatNameTheVariable()
		{
			RulesEngine oEngine = ReaderWriterTests.LoadEngine();
			oEngine.RuleEntered += new RulesEngine.RuleEnteredDelegate(OnRuleEntered);

			// Only Senior is entered for Price; Level and Unknown then enter no rule, so the log
			// still holds a single entry.
			oEngine.RunInferencing("Price");
			Assert.Equal("enter Senior", String.Join(",", (string[]) m_oEvents.ToArray(typeof(string))));
			oEngine.RunInferencing("Level");
			oEngine.RunInferencing("Unknown");
			Assert.Single(m_oEvents);
			// Inferencing on Age runs the rules that name Age, which sets Level to Gold.
			oEngine.RunInferencing("Age");
			Assert.Equal("Gold", oEngine.GetVariable("Level").StringValue);
		}

		[Fact]
		public void EngineInferencingBuildsInferencesForEveryRuleAdded()
		{
			RulesEngine oEngine = new RulesEngine();
			oEngine.AddVariable(new Variable("x", "5"));
			oEngine.Add(MakeRule("Before", "x > 1", "true", "'yes'", Action.ActionType.MakeVar, "Early"));
			// Turning on UseInferencing affects only rules added afterwards: After gets its
			// inferences and runs on x, while Before does not, so Early is never created.
			oEngine.UseInferencing = true;
			oEngine.Add(MakeRule("After", "x > 1", "true", "'yes'", Action.ActionType.MakeVar, "Late"));

			oEngine.RunInferencing("x");

			Assert.Equal("yes", oEngine.GetVariable("Late").StringValue);
			Assert.Equal(-1, FindVariable(oEngine, "Early"));
		}

		[Fact]
		public void RunExpressionResolvesTextOrPicksAVariable()
		{
			RulesEngine oEngine = new RulesEngine();
			oEngine.AddVariable(new Variable("Price", "200"));
			oEngine.AddVariable(new Variable("Yes", "accepted"));
			oEngine.AddVariable(new Variable("No", "refused"));

			// With one argument, text is evaluated and variable names match without regard to
			// case; with three, the condition picks the variable named by the second argument when
			// true and by the third when false.
			Assert.Equal("400", oEngine.RunExpression("price * 2").StringValue);
			Assert.Equal("accepted", oEngine.RunExpression("Price > 100", "Yes", "No").StringValue);
			Assert.Equal("refused", oEngine.RunExpression("Price > 300 and true", "Yes", "No").StringValue);
		}
	}
}
