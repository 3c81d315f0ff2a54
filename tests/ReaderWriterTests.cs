/*
 * Tests loading rule sets from XML with VelnetiaReader and writing them back with VelnetiaWriter.
 * RulesFile and LoadEngine are also used by the other test classes, so the contents of rules.xml
 * fix the values those tests expect. The assembly attribute turns off parallel runs for every test
 * class, which keeps tests that touch static state such as StateManager from overlapping. The
 * round-trip test writes to a uniquely named temporary file and compares the reloaded engine
 * member by member with AssertSameRule.
 */
using System;
using System.IO;
using System.Xml;
using Velnetia.Rules;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velnetia.Rules.Tests
{
	/// <summary>Loading rule sets from XML and writing them back.</summary>
	public class ReaderWriterTests
	{
		/// <summary>Path of the rule set that the tests load.</summary>
		public static string RulesFile
		{
			// Built from AppContext.BaseDirectory so the file is found next to the test binaries
			// whatever the working directory is.
			get{return Path.Combine(AppContext.BaseDirectory, "rules.xml");}
		}

		/// <summary>A new engine loaded from the tests' rule set.</summary>
		public static RulesEngine LoadEngine()
		{
			// Each call reads the file again, so every test gets its own engine and changes made
			// in one test do not carry over to another.
			return new VelnetiaReader(RulesFile).NewRulesEngine;
		}

		[Fact]
		public void ReaderLoadsVariablesRulesActionsSubRulesAndTriggersFromAFile()
		{
			RulesEngine oEngine = LoadEngine();

			// rules.xml gives three variables, two top-level rules and one trigger; Level is still
			// Silver because no rule has run yet.
			Assert.Equal(3, oEngine.GetVariableCount());
			Assert.Equal("Silver", oEngine.GetVariable("Level").StringValue);
			Assert.Equal(2, oEngine.Count);
			RuleObject oCustomer = oEngine["Customer"];
			Assert.Equal("Age >= 18", oCustomer.Expression);
			Assert.True(oCustomer.UseInferencing);
			Assert.False(oEngine["Pricing"].UseInferencing);
			Assert.Equal(4, oCustomer.GetActionCount());
			Assert.Equal(Action.ActionType.Var, oCustomer[0].TypeAction);
			Assert.Equal("Level", oCustomer[0].ID);
			// An action's match and assign text are kept unevaluated: the match holds "true", and
			// the assign value holds the quoted 'Gold'.
			Assert.Equal("true", oCustomer[0].TargetVariable.StringValue);
			Assert.Equal("'Gold'", oCustomer[0].AssignVariable.StringValue);
			Assert.Equal(Action.ActionType.MakeVar, oCustomer[1].TypeAction);
			// The third action's assign value is an XML node, held as an OBJECT variable wrapping
			// an XMLNodeWrapper.
			Assert.Equal(Variable.VariableType.OBJECT, oCustomer[2].AssignVariable.VarType);
			Assert.IsType(typeof(XMLNodeWrapper), oCustomer[2].AssignVariable.ObjectValue);
			Assert.Equal(Action.ActionType.Run, oCustomer[3].TypeAction);
			Assert.Equal(Action.ActionType.Stop, oEngine["Pricing"][1].TypeAction);
			Assert.Equal(1, oCustomer.GetSubRuleCount());
			// A sub-rule's path ID joins parent and child with a dot, and the trigger below names
			// its rule by such a path.
			Assert.Equal("Customer.Senior", oCustomer.GetSubRule(0).GetPathID());
			Assert.Equal(1, oEngine.GetTriggerCount());
			Trigger oTrigger = oEngine.GetTrigger(0);
			Assert.Equal("OnAge", oTrigger.ID);
			Assert.Equal("Age", oTrigger.VariableID);
			Assert.Equal("Customer.Senior", oTrigger.RuleID);
		}

		[Fact]
		public void ReaderLoadsFromAnXmlDocumentAndOneRuleNode()
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.Load(RulesFile);
			VelnetiaReader oReader = new VelnetiaReader();
			oReader.LoadEngineByXmlDoc(oDoc);
			Assert.Equal(2, oReader.NewRulesEngine.Count);
			Assert.Equal(1, oReader.NewRulesEngine.GetTriggerCount());

			VelnetiaReader oSingle = new VelnetiaReader();
			// LoadXmlRule takes one Rule node and adds only that rule with its three actions.
			oSingle.LoadXmlRule(oDoc.SelectSingleNode("/Rules/Rule[@id='Pricing']"));
			Assert.Equal(1, oSingle.NewRulesEngine.Count);
			Assert.Equal(3, oSingle.NewRulesEngine["Pricing"].GetActionCount());

			XmlDocument oBare = new XmlDocument();
			// Rules with an empty Expression and with missing or empty Actions still load.
			oBare.LoadXml("<Rules><Rule id='A'><Expression /></Rule><Rule id='B'><Expression /><Actions /></Rule></Rules>");
			VelnetiaReader oBareReader = new VelnetiaReader();
			oBareReader.LoadEngineByXmlDoc(oBare);
			Assert.Equal(2, oBareReader.NewRulesEngine.Count);
		}

		[Fact]
		public void ReaderThrowsWhenTheFileOrARuleCannotBeLoaded()
		{
			string sMissing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			// A missing file makes the constructor throw FileNotFoundException, so no engine is
			// produced.
			Assert.Throws(typeof(FileNotFoundException), delegate { new VelnetiaReader(sMissing); });

			XmlDocument oDoc = new XmlDocument();
			oDoc.LoadXml("<Rules><Rule><Expression /></Rule><Rule id='B'><Expression /></Rule></Rules>");
			// A Rule without an id attribute makes loading throw NullReferenceException, and the
			// test expects that exact exception type.
			Assert.Throws(typeof(NullReferenceException), delegate { new VelnetiaReader().LoadEngineByXmlDoc(oDoc); });
		}

		[Fact]
		public void WriterOutputLoadsBackToTheSameRuleSet()
		{
			RulesEngine oEngine = LoadEngine();
			string sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			try
			{
				// Constructing the writer writes the file; nothing else is called on it.
				new VelnetiaWriter(sFile, oEngine);
				RulesEngine oLoaded = new VelnetiaReader(sFile).NewRulesEngine;

				Assert.Equal(oEngine.GetVariableCount(), oLoaded.GetVariableCount());
				for (int i = 0; i < oEngine.GetVariableCount(); i++)
				{
					// Variables must reload in the same order with the same ID and text.
					Assert.Equal(oEngine.GetVariable(i).ID, oLoaded.GetVariable(i).ID);
					Assert.Equal(oEngine.GetVariable(i).StringValue, oLoaded.GetVariable(i).StringValue);
				}
				Assert.Equal(oEngine.Count, oLoaded.Count);
				for (int i = 0; i < oEngine.Count; i++)
					AssertSameRule(oEngine[i], oLoaded[i]);
				Assert.Equal(oEngine.GetTriggerCount(), oLoaded.GetTriggerCount());
				Assert.Equal("OnAge", oLoaded.GetTrigger(0).ID);
				Assert.Equal("Age", oLoaded.GetTrigger(0).VariableID);
				Assert.Equal("Customer.Senior", oLoaded.GetTrigger(0).RuleID);
			}
			finally
			{
				// The temporary file is deleted even when an assertion fails.
				File.Delete(sFile);
			}
		}

		/// <summary>
		/// Compares two rules recursively: path ID, expression, inferencing flag, then for each
		/// action its ID, type, match text, assign text and type and whether the assign value has a
		/// city attribute, then every sub-rule in order.
		/// </summary>
		private static void AssertSameRule(RuleObject oExpected, RuleObject oActual)
		{
			Assert.Equal(oExpected.GetPathID(), oActual.GetPathID());
			Assert.Equal(oExpected.Expression, oActual.Expression);
			Assert.Equal(oExpected.UseInferencing, oActual.UseInferencing);
			Assert.Equal(oExpected.GetActionCount(), oActual.GetActionCount());
			for (int i = 0; i < oExpected.GetActionCount(); i++)
			{
				Assert.Equal(oExpected[i].ID, oActual[i].ID);
				Assert.Equal(oExpected[i].TypeAction, oActual[i].TypeAction);
				Assert.Equal(oExpected[i].TargetVariable.StringValue, oActual[i].TargetVariable.StringValue);
				Assert.Equal(oExpected[i].AssignVariable.StringValue, oActual[i].AssignVariable.StringValue);
				Assert.Equal(oExpected[i].AssignVariable.VarType, oActual[i].AssignVariable.VarType);
				// HasA("city") checks that the XML-node assign value keeps its attribute through
				// writing and reading; the other assign values must agree as well.
				Assert.Equal(oExpected[i].AssignVariable.HasA("city"), oActual[i].AssignVariable.HasA("city"));
			}
			Assert.Equal(oExpected.GetSubRuleCount(), oActual.GetSubRuleCount());
			for (int i = 0; i < oExpected.GetSubRuleCount(); i++)
				AssertSameRule(oExpected.GetSubRule(i), oActual.GetSubRule(i));
		}
	}
}
