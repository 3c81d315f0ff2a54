/*
 * Builds a RulesEngine from an XML rules document. A file name is loaded into an XmlDocument and
 * passed to LoadEngineByXmlDoc, which fills the engine in a fixed order: first the Variable
 * elements, then the top-level rules with their actions and nested sub-rules, then the triggers.
 * Everything goes into the single engine held in m_oRulesEngine, which NewRulesEngine exposes or
 * replaces. Both load methods write any exception to the console and then rethrow it.
 */
using System;
using System.Xml;

namespace Velnetia.Rules
{
    public class VelnetiaReader
    {
        private RulesEngine m_oRulesEngine;
        /// <summary>
        /// Only LoadEngineByXmlDoc sets this. The public LoadXmlRule reads it through LoadXMLRule,
        /// so it has no namespace manager until a document has been loaded.
        /// </summary>
        private XmlNamespaceManager m_oNSMgr;
        private XmlDocument m_oXmlDoc;

        private string m_sFilename = "";
        /// <summary>
        /// Starts with an empty engine. Rules can then be loaded through either load method or
        /// LoadXmlRule.
        /// </summary>
        public VelnetiaReader()
        {
            m_oRulesEngine = new RulesEngine();
        }

        public VelnetiaReader(string sFilename)
        {
            m_oRulesEngine = new RulesEngine();
            LoadEngineByFileName(sFilename);
        }

        /// <summary>
        /// Load a Rules Engine from an XML file.
        /// </summary>
        /// <param name="sFilename">the xml file.</param>
        public void LoadEngineByFileName(string sFilename)
        {
            try
            {
                m_sFilename = sFilename;
                XmlDocument oXmlDoc = new XmlDocument();
                // With no resolver, external resources the file refers to, such as a DTD, are not
                // fetched while loading.
                oXmlDoc.XmlResolver = null;
                oXmlDoc.Load(m_sFilename);
                LoadEngineByXmlDoc(oXmlDoc);

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\n" + e.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Load a Rules Engine from an XMLDocument.
        /// </summary>
        /// <param name="oXmlDoc">the XMLDOcument.</param>
        public void LoadEngineByXmlDoc(XmlDocument oXmlDoc)
        {
            try
            {
                m_oXmlDoc = oXmlDoc;
                m_oNSMgr = new XmlNamespaceManager(m_oXmlDoc.NameTable);

                // Variables are added before any rule or trigger is read. This matches the order
                // in which the engine receives them.
                LoadXmlVariables(m_oXmlDoc.DocumentElement);                

                // This path matches only Rule elements whose parent is a Rules element. Nested
                // rules sit under SubRules instead, so they are not also added here as top-level
                // rules.
                XmlNodeList oNodeList = m_oXmlDoc.SelectNodes(".//Rules/Rule", m_oNSMgr);
                for (int i = 0; i < oNodeList.Count; i++)
                {
                    XmlNode oRuleNode = oNodeList[i];
                    LoadXMLRule(null,oRuleNode);
                }

                // Only the first Triggers element in the document is read.
                XmlNode oNodeTrigger = m_oXmlDoc.SelectSingleNode("//Triggers",m_oNSMgr);
                if (oNodeTrigger != null)
                {
                    LoadTrigger(oNodeTrigger);
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\n" + e.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Load a Xml rule in the RulesEngine.
        /// </summary>
        /// <param name="oXmlRule">the XmlNode</param>
        public void LoadXmlRule(XmlNode oXmlRule)
        {
            LoadXMLRule(null, oXmlRule);
        }

        private void LoadXmlVariables(XmlNode oXmlRoot)
        {
            // The search is relative to the root and matches Variable elements at any depth. Each
            // element becomes a Variable whose value is its inner text.
            XmlNodeList oNodeList = oXmlRoot.SelectNodes(".//Variable");
            for (int i = 0; i<oNodeList.Count; i++)
            {
                XmlNode oVarNode = oNodeList[i];
                string sId = oVarNode.Attributes.GetNamedItem("id").Value;
                string sValue = oVarNode.InnerText;
                Variable oVar = new Variable(sId, sValue);
                m_oRulesEngine.AddVariable(oVar);
            }
        }


        private void LoadXMLRule(RuleObject oParentRule,XmlNode oXmlRule)
        {
            // A Rule element must carry an id attribute. If the id is empty or there is no
            // Expression child, the rule is skipped along with its actions and sub-rules.
            string sIDRule = oXmlRule.Attributes.GetNamedItem("id").Value;
            XmlNode oNodeUseInf = oXmlRule.Attributes.GetNamedItem("useInferencing");
            XmlNode oNodeExpr = oXmlRule.SelectSingleNode("Expression", m_oNSMgr);

            if (sIDRule != "" && oNodeExpr != null)
            {
                RuleObject oRule = new RuleObject(sIDRule, oNodeExpr.InnerText);

                if (oNodeUseInf != null)
                {
                    string sUseInf = oNodeUseInf.Value;
                    // The check ignores case and surrounding spaces, so " TRUE " gives true and
                    // any other text such as "yes" gives false. If the attribute is absent, the
                    // RuleObject keeps its own default.
                    string sTrim = sUseInf.Trim().ToLower();
                    if(sTrim.CompareTo("true")==0)
                    {
                        oRule.UseInferencing = true;
                    }
                    else
                    {
                        oRule.UseInferencing = false;
                    }
                }


                XmlNode oNodeActions = oXmlRule.SelectSingleNode("Actions", m_oNSMgr);
                if (oNodeActions != null)
                {
                    XmlNodeList oNodeActionList = oNodeActions.SelectNodes("./Action", m_oNSMgr);
                    for (int i = 0; i < oNodeActionList.Count; i++)
                    {
                        XmlNode oActionNode = oNodeActionList[i];
                        Action oAction = MakeAction(oActionNode); 
                        oRule.AddAction(oAction);
                    }
                }

                // if there are any sub rules...

                XmlNode oNodeSubRules = oXmlRule.SelectSingleNode("SubRules", m_oNSMgr);
                if (oNodeSubRules != null)
                {
                    XmlNodeList oNodeSubRulesList = oNodeSubRules.SelectNodes("./Rule", m_oNSMgr);

                    for (int i = 0; i < oNodeSubRulesList.Count; i++)
                    {
                        XmlNode oXmlSubRule = oNodeSubRulesList[i];
                        // Sub-rules are built recursively and attached to this rule before the
                        // rule itself is attached. The recursion has no depth limit.
                        LoadXMLRule(oRule, oXmlSubRule);
                    }
                }

                // Only the outermost call passes a null parent, so only top-level rules go into
                // the engine directly.
                if (oParentRule != null)
                {
                    oParentRule.AddSubRule(oRule);
                }
                else
                {
                    m_oRulesEngine.Add(oRule);
                }

            }
        }

        private Action MakeAction(XmlNode oXmlAction)
        {
            XmlNode match = oXmlAction.SelectSingleNode("Match", m_oNSMgr);
            XmlNode assign = oXmlAction.SelectSingleNode("Assign", m_oNSMgr);

            string sMatch= "";
            string sAssign = "";

            // Match and Assign are optional and fall back to empty text. The assign type stays
            // "none" unless an Assign element gives a type attribute.
            if (match != null) {sMatch = match.InnerText;}

            string sType = "none";
            if (assign != null)
            {
                XmlNode type = assign.Attributes.GetNamedItem("type");
                if (type != null) { sType = type.Value; }
                sAssign = assign.InnerText;
            }

            // Every Action element must have both an actionId attribute and a type attribute.
            string sActionID = oXmlAction.Attributes.GetNamedItem("actionId").InnerText;
            string sActionType = oXmlAction.Attributes.GetNamedItem("type").InnerText;
            Action.ActionType oType = ParseActionType(sActionType);
            Action oAction = new Action(sType, sMatch, sAssign, oType, sActionID);

            // The comparison is case-sensitive. The type can only differ from "none" when an
            // Assign element exists, so assign is set here. The text-based action is then replaced
            // by one that wraps the first child node of Assign.
            if (sType.CompareTo("object") == 0)
            {
                XmlNode oData = assign.FirstChild;
                XMLNodeWrapper oWrapper = new XMLNodeWrapper(oData);
                oAction = new Action(sType, sMatch, oWrapper, oType, sActionID);
            }

            return oAction;
        }

        /// <summary>
        /// Matching ignores case, so "MakeVar" and "makevar" are both accepted. Any unrecognised
        /// text maps to None.
        /// </summary>
        private Action.ActionType ParseActionType(string sType)
        {
            if (sType.ToLower().CompareTo("var") == 0)
            {
                return Action.ActionType.Var;
            }
            else if (sType.ToLower().CompareTo("makevar") == 0)
            {
                return Action.ActionType.MakeVar;
            }
            else if (sType.ToLower().CompareTo("run") == 0)
            {
                return Action.ActionType.Run;
            }
            else if (sType.ToLower().CompareTo("stop") == 0)
            {
                return Action.ActionType.Stop;
            }
            return Action.ActionType.None;
            
        }

        private void LoadTrigger(XmlNode oXmlNode)
        {
            // Every child node of the Triggers element is treated as a trigger. Missing id, varID
            // or ruleID attributes become empty strings.
            XmlNodeList oNodeList = oXmlNode.ChildNodes;
            for (int i = 0; i < oNodeList.Count; i++)
            {
                XmlNode oTriggerNode = oNodeList[i];

                XmlNode oNodeId = oTriggerNode.Attributes.GetNamedItem("id");
                XmlNode oNodeVarId = oTriggerNode.Attributes.GetNamedItem("varID");
                XmlNode oNodeRuleId = oTriggerNode.Attributes.GetNamedItem("ruleID");

                string sTriggerId = GetAttrValue(oNodeId);
                string sTriggerVarId = GetAttrValue(oNodeVarId);
                string sTriggerRuleId = GetAttrValue(oNodeRuleId);

                Trigger oTrigger = new Trigger(sTriggerId, sTriggerVarId, sTriggerRuleId);

                m_oRulesEngine.AddTrigger(oTrigger);

                
            }
        }

        private string GetAttrValue(XmlNode oAttrNode)
        {
            if (oAttrNode != null)
                return oAttrNode.Value;
            else
                return "";
        }

        /// <summary>
        /// Assigning a new engine makes later loads add to that engine instead of the old one.
        /// </summary>
        public RulesEngine NewRulesEngine
        {
            get
            {
                return m_oRulesEngine;
            }

            set
            {
                m_oRulesEngine = value;
            }
        }
    }
}
