/*
 * Builds a RulesEngine from XML rule definitions, read from a file path or from an XmlDocument
 * that has already been parsed. Loading turns each Rule element that is a direct child of a Rules
 * element into a RuleObject holding its expression text. It attaches Action objects built from the
 * rule's Actions child, then recursively loads the SubRules children into that rule before the
 * rule itself is attached. Top-level rules go straight into the engine, which callers read back
 * through NewRulesEngine. Both load methods print any exception to the console and throw it on,
 * so a bad node stops the remaining rules from loading and the caller is told.
 */
using System;
using System.Xml;
using System.Security.Permissions;
using System.Security.Principal;


[assembly:CLSCompliant(true)]

namespace RulesProcessingEngine
{
  /// <summary>
  /// This is a class for reading in .xml files and creating RulesEngine objects
  /// </summary>
  public class VelnetiaReader
  {
    /// <summary>
    /// Receives every top-level rule; repeated load calls keep adding to the same instance.
    /// </summary>
    private RulesEngine m_oRulesEngine;
    /// <summary>
    /// Used by all the XPath selections in the loading methods and rebuilt from the current
    /// document's name table on every LoadEngineByXmlDoc call.
    /// </summary>
    private XmlNamespaceManager m_oNSMgr;
    private XmlDocument m_oXmlDoc;
    private string m_sFilename = "";
    private string m_sAuthCode = "";

    // **********************CONSTRUCTORS*************************** //
    /// <summary>
    /// Default Constructor
    /// </summary>
    public VelnetiaReader()
    {
      m_oRulesEngine = new RulesEngine();
    }

    /// <summary>
    /// Constructor (mostly used for testing)
    /// </summary>
    /// <param name="sFilename"></param>
    public VelnetiaReader(string sFilename)
    {
      // call licensing engine - default license
      if(m_sAuthCode != "")
      {
        m_oRulesEngine = new RulesEngine(m_sAuthCode);
      }
      else
      {
        m_oRulesEngine = new RulesEngine();
      }
      // Loading runs inside the constructor, so if the file fails to load, the constructor throws.
      this.LoadEngineByFileName(sFilename);
    }

    /// <summary>
    /// Constructor (mostly used for testing)
    /// </summary>
    /// <param name="sFilename"></param>
    public VelnetiaReader(string sFilename, string sAuthCode)
    {
      m_oRulesEngine = new RulesEngine(sAuthCode);
      this.LoadEngineByFileName(sFilename);
    }

    /// <summary>
    /// for reading in an xml doc with rules
    /// </summary>
    /// <param name="sFilename"></param>
    public void LoadEngineByFileName(String sFilename)
    {
      try
      {
        m_sFilename = sFilename;
        XmlDocument oXmlDoc = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities that the file
        // references.
        oXmlDoc.XmlResolver = null;
        oXmlDoc.Load(m_sFilename);

        this.LoadEngineByXmlDoc(oXmlDoc);
      }
      catch(Exception e)
      {
        // Failures are printed and thrown on to the caller.
        Console.WriteLine(e.Message + "\n" + e.StackTrace);
        throw;
      }
    }

    /// <summary>
    /// for reading in an xml doc with rules
    /// </summary>
    /// <param name="oXmlDoc"></param>
    public void LoadEngineByXmlDoc(XmlDocument oXmlDoc)
    {
      try
      {
        m_oXmlDoc = oXmlDoc;

        // create xml namespace manager to handle xpaths
        m_oNSMgr = new XmlNamespaceManager(m_oXmlDoc.NameTable);
 
        // create rule objects
        XmlNodeList oXmlRules = m_oXmlDoc.SelectNodes("//Rules/Rule", m_oNSMgr);
        // The path matches only Rule elements whose parent is a Rules element, so rules nested
        // under SubRules are not picked up here; they load only through their parent's recursion.
        for(int i = 0; i < oXmlRules.Count; i++)
        {
          XmlNode oXmlRule = oXmlRules[i];
          this.LoadXMLRule(null, oXmlRule);
        }
      }
      catch(Exception e)
      {
        Console.WriteLine(e.Message + "\n" + e.StackTrace);
        throw;
      }
    }

    /// <summary>
    /// This function takes an XmlNode wrapper object and adds it to  the Rules Engine
    /// This is actually an overloaded form of the LoadXMLRule(RuleObject... function which passes in null for the parent
    /// This is necessary for reading in rules defined in Java since we can't do method overloading with the classes we're using
    /// </summary>
    /// <param name="oXmlRule"></param>
    public void LoadXmlRule(XmlNode oXmlRule)
    {
      this.LoadXMLRule(null, oXmlRule);
    }

    /// <summary>
    ///  This function takes an XmlNode and adds it to  the Rules Engine
    /// </summary>
    /// <param name="oXmlRule"></param>
    private void LoadXMLRule(RuleObject oParentRule, XmlNode oXmlRule)
    {
      // If the id attribute is absent, GetNamedItem returns null and this line throws, which ends
      // the whole load and reaches the caller.
      string sId = oXmlRule.Attributes.GetNamedItem("id").Value;
      XmlNode oXmlExpression = oXmlRule.SelectSingleNode("Expression", m_oNSMgr);

      // A rule with an empty id or no Expression child is skipped, and all of its actions and
      // subrules are skipped with it.
      if(sId != "" && oXmlExpression != null)
      {
        RuleObject oRuleObject = new RuleObject(sId, oXmlExpression.InnerText);

        // set up actions
        XmlNode oXmlActions = oXmlRule.SelectSingleNode("Actions", m_oNSMgr);
        if(oXmlActions != null)
        {
          XmlNodeList oXmlActionList = oXmlActions.SelectNodes("./Action", m_oNSMgr);
        
          // add all the actions
          for(int i = 0; i < oXmlActionList.Count; i++)
          {
            XmlNode oXmlAction = oXmlActionList[i];
            Action oRuleAction = this.MakeAction(oXmlAction);
            oRuleObject.AddAction(oRuleAction);
          }
        }

        // set up subrules
        XmlNode oXmlSubRules = oXmlRule.SelectSingleNode("SubRules", m_oNSMgr);
        if(oXmlSubRules != null)
        {
          XmlNodeList oXmlSubRuleList = oXmlSubRules.SelectNodes("./Rule", m_oNSMgr);
        
          for(int i = 0; i < oXmlSubRuleList.Count; i++)
          {
            XmlNode oXmlSubRule = oXmlSubRuleList[i];
            // Each subrule is built and attached to this rule before this rule is attached to its
            // own parent or to the engine.
            this.LoadXMLRule(oRuleObject, oXmlSubRule);
          }
        }

        // A null parent marks a top-level rule, which goes into the engine; nested rules reach the
        // engine only through their parent.
        if(oParentRule != null)
        { 
          oParentRule.AddSubRule(oRuleObject);
        }
        else
        {
          m_oRulesEngine.Add(oRuleObject);
        }
      }
    }


    /// <summary>
    /// Builds one Action from an Action element out of the Match text, the Assign text with its
    /// optional type attribute (default "none"), and the required actionId and type attributes. A
    /// missing Match or Assign child leaves an empty string, while a missing actionId or type
    /// attribute throws.
    /// </summary>
    private Action MakeAction(XmlNode oXmlAction)
    {
      XmlNode oXmlMatch = oXmlAction.SelectSingleNode("Match", m_oNSMgr);
      XmlNode oXmlAssign = oXmlAction.SelectSingleNode("Assign", m_oNSMgr);

      string sMatch = "";
      string sValue = "";
      if(oXmlMatch != null)
      {
        sMatch = oXmlMatch.InnerText;
      }


      string sAssigneeType = "none";
      if(oXmlAssign != null)
      { 
        XmlNode oNode = oXmlAssign.Attributes.GetNamedItem("type");
        if(oNode != null)
        {
          sAssigneeType = oNode.Value;
        }
        sValue = oXmlAssign.InnerText;
      }

      string sActionId = oXmlAction.Attributes.GetNamedItem("actionId").InnerText;

      string sType = oXmlAction.Attributes.GetNamedItem("type").InnerText;
      Action.ActionType eType = this.ParseActionType(sType);

      Action oAction = new Action(sAssigneeType, sMatch, sValue, eType, sActionId);

      // For an "object" assignee, the string-valued action is discarded and rebuilt with the
      // Assign element's first child wrapped as an IVariableObject. For example, an Assign of type
      // "object" holding one element gives an action whose value is that element. This check is
      // case-sensitive, unlike the parsing of the action type.
      if(sAssigneeType.CompareTo("object") == 0)
      {
        // get the first child node from the Assign node
        // we know it's an object type, but what type is the object?
        XmlNode oNode = oXmlAssign.FirstChild;

        // set the XMLNodeWrapper to the type of object we're working with here
        XMLNodeWrapper oWrapper = new XMLNodeWrapper(oNode);

        oAction = new Action(sAssigneeType, sMatch, oWrapper, eType, sActionId);
      }

      return oAction;
    }

    /// <summary>
    /// Matches the type attribute case-insensitively, so "MakeVar" and "MAKEVAR" both give MakeVar;
    /// any other text gives None.
    /// </summary>
    private Action.ActionType ParseActionType(string sType)
    {
      if(sType.ToLower().CompareTo("var") == 0)
      { return Action.ActionType.Var; }
      else if(sType.ToLower().CompareTo("makevar") == 0)
      { return Action.ActionType.MakeVar; }
      else if(sType.ToLower().CompareTo("run") == 0)
      { return Action.ActionType.Run; }
      else if(sType.ToLower().CompareTo("stop") == 0)
      { return Action.ActionType.Stop; }
      else
      { return Action.ActionType.None; }
    }

    /// <summary>
    /// Returns the attribute's value, or an empty string when the node is absent.
    /// </summary>
    private string GetAttrValue(XmlNode oAttrNode)
    {
      if(oAttrNode != null)
      { return oAttrNode.Value; }
      else
      { return ""; }
    }

    /// <summary>
    /// Get the rules engine
    /// </summary>
    /// <returns></returns>
    public RulesEngine NewRulesEngine
    {
      get{ return m_oRulesEngine; }
      // Replacing the engine makes later load calls add their rules to the new instance, while
      // rules already loaded stay in the old one.
      set{ m_oRulesEngine = value; }
    }
    
    /// <summary>
    /// sets the authorization code
    /// </summary>
    public string AuthorizationCode
    {
      set{m_sAuthCode = value;}
    }
  }
}
