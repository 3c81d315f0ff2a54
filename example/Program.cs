using System;
using Velnetia.Rules;

namespace Example
{
	/// <summary>Loads a rule file, runs one rule, prints the variables and can write the
	/// engine back to XML.</summary>
	public class Program
	{
		/// <summary>Arguments: the rule file, the rule ID and an optional output file.</summary>
		public static int Main(string[] args)
		{
			if(args.Length < 2)
			{
				Console.WriteLine("usage: Example <rules.xml> <ruleId> [out.xml]");
				return 1;
			}
			RulesEngine oEngine = new VelnetiaReader(args[0]).NewRulesEngine;
			oEngine.RunRule(args[1]);
			for (int i = 0; i < oEngine.GetVariableCount(); i++)
			{
				Variable oVar = oEngine.GetVariable(i);
				Console.WriteLine(oVar.ID + " = " + oVar.StringValue);
			}
			if(args.Length > 2)
				new VelnetiaWriter(args[2], oEngine);
			return 0;
		}
	}
}
