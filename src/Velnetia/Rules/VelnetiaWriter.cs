/*
 * Serializes a RulesEngine into an XML file. The file has a Rules root holding a Variables list,
 * one Rule element per top-level rule and then a Triggers list. The two-argument constructor does
 * all the work: it stores the engine and calls SaveXmlDocument, which builds the whole tree in one
 * XmlDocument and saves it. MakeRuleNode builds each Rule element and calls itself for sub rules,
 * so nested rules become nested Rule elements under SubRules. Every node comes from the single
 * m_oXmlDoc, which is why XML carried in from other documents must be imported.
 */
using System;
using System.Xml;

namespace Velnetia.Rules
{
    public class VelnetiaWriter
    {
        /// <summary>
        /// The single document that owns every node this writer creates; nodes from its factory
        /// methods can only be appended within it.
        /// </summary>
        private XmlDocument m_oXmlDoc;
        /// <summary>
        /// Set only by the two-argument constructor and read by SaveXmlDocument and its helpers.
        /// </summary>
        private RulesEngine m_oRulesEngine;
        
        public VelnetiaWriter()
        {
            m_oXmlDoc = new XmlDocument();
        }

        /// <summary>
        /// Writing happens during construction, so the file is saved before the object is returned,
        /// and any exception from Save propagates out of the constructor.
        /// </summary>
        public VelnetiaWriter(string sFilename, RulesEngine oRulesEngine)
        {
            m_oXmlDoc = new XmlDocument();
            m_oRulesEngine = oRulesEngine;
            SaveXmlDocument(sFilename);
        }

        /// <summary>
        /// The root's children follow a fixed order: Variables, then the bare Rule elements, then
        /// Triggers. Unlike variables and triggers, rules are not wrapped in a container element.
        /// </summary>
        private void SaveXmlDocument(string sFilename)
        {
            XmlElement oRuleEngXmlEl = m_oXmlDoc.CreateElement("Rules");

            int iNumVars = m_oRulesEngine.GetVariableCount();
            // An empty namespace URI gives an element with no namespace.
            XmlNode oNodeVars = m_oXmlDoc.CreateNode(XmlNodeType.Element,"Variables","");
            
            for (int i = 0; i < iNumVars; i++)
            {
                Variable oVar = m_oRulesEngine.GetVariable(i);
                XmlNode oNodeVar = m_oXmlDoc.CreateNode(XmlNodeType.Element,"Variable","");
                XmlAttribute oAttr = m_oXmlDoc.CreateAttribute("id");
                oAttr.Value = oVar.ID;
                oNodeVar.Attributes.Append(oAttr);
                // The value goes in as element text, so a variable with ID "x" and string value
                // "5" becomes <Variable id="x">5</Variable>.
                oNodeVar.InnerText = oVar.StringValue;
                oNodeVars.AppendChild(oNodeVar);
            }


            oRuleEngXmlEl.AppendChild(oNodeVars);

            //write all the rules to the document...
            for (int i = 0; i < m_oRulesEngine.Count; i++)
            {
                RuleObject oRule = m_oRulesEngine[i];
                oRuleEngXmlEl.AppendChild(MakeRuleNode(oRule));
            }

            //write out the Triggers...
            XmlNode oNodeTriggers = m_oXmlDoc.CreateNode(XmlNodeType.Element, "Triggers", "");

            // Each trigger keeps its own id and stores links to a variable and a rule as the varID
            // and ruleID attributes.
            for (int i = 0; i < m_oRulesEngine.GetTriggerCount(); i++)
            {
                Trigger oTrigger = m_oRulesEngine.GetTrigger(i);
                XmlNode oNodeTrigger = m_oXmlDoc.CreateNode(XmlNodeType.Element, "Trigger", "");
                XmlAttribute oAttrID = m_oXmlDoc.CreateAttribute("id");
                oAttrID.Value = oTrigger.ID;
                oNodeTrigger.Attributes.Append(oAttrID);

                XmlAttribute oVarID = m_oXmlDoc.CreateAttribute("varID");
                oVarID.Value = oTrigger.VariableID;
                oNodeTrigger.Attributes.Append(oVarID);

                XmlAttribute oRuleID = m_oXmlDoc.CreateAttribute("ruleID");
                oRuleID.Value = oTrigger.RuleID;
                oNodeTrigger.Attributes.Append(oRuleID);

                oNodeTriggers.AppendChild(oNodeTrigger);
            }

            oRuleEngXmlEl.AppendChild(oNodeTriggers);

            // The root is attached only after it is fully built. An XmlDocument accepts one
            // document element, and this method runs once per new document.
            m_oXmlDoc.AppendChild(oRuleEngXmlEl);

            m_oXmlDoc.Save(sFilename);
        }

        /// <summary>
        /// Builds a Rule element with id and useInferencing attributes, an Expression child, an
        /// Actions list and a SubRules list. Actions and SubRules are written even when empty. The
        /// recursion goes as deep as the sub rules are nested.
        /// </summary>
        private XmlNode MakeRuleNode(RuleObject oRule)
        {
            XmlNode oNodeRule = m_oXmlDoc.CreateNode(XmlNodeType.Element,"Rule","");

            XmlAttribute oAttrID = m_oXmlDoc.CreateAttribute("id");
            oAttrID.Value = oRule.ID;
            oNodeRule.Attributes.Append(oAttrID);

            XmlAttribute oAttrInference = m_oXmlDoc.CreateAttribute("useInferencing");
            // Concatenating a bool with a string yields "True" or "False".
            oAttrInference.Value = "" + oRule.UseInferencing;
            oNodeRule.Attributes.Append(oAttrInference);

            XmlNode oNodeExpression = m_oXmlDoc.CreateNode(XmlNodeType.Element,"Expression","");
            oNodeExpression.InnerText = oRule.Expression;
            oNodeRule.AppendChild(oNodeExpression);

            
            //Action nodes
            XmlNode oNodeActions = m_oXmlDoc.CreateNode(XmlNodeType.Element,"Actions","");
            
            for (int i = 0; i < oRule.GetActionCount(); i++)
            {
                Action oAction = oRule[i];
                
                //the main action node
                XmlNode oNodeAction = m_oXmlDoc.CreateNode(XmlNodeType.Element,"Action","");

                //attribute for the actionId
                XmlAttribute oAttrActionId = m_oXmlDoc.CreateAttribute("actionId");
                oAttrActionId.Value = oAction.ID;
                oNodeAction.Attributes.Append(oAttrActionId);

                //attr for the type of action this is
                XmlAttribute oAttrType = m_oXmlDoc.CreateAttribute("type");
                // Maps the action type enum onto the lowercase names stored in the type attribute.
                if (oAction.TypeAction == Action.ActionType.Run)
                {
                    oAttrType.Value = "run";
                }
                else if (oAction.TypeAction == Action.ActionType.Var)
                {
                    oAttrType.Value = "var";
                }
                else if (oAction.TypeAction == Action.ActionType.MakeVar)
                {
                    oAttrType.Value = "makeVar";
                }
                else if(oAction.TypeAction== Action.ActionType.Stop)
                {
                    oAttrType.Value = "stop";
                }
                oNodeAction.Attributes.Append(oAttrType);


                //the node for the Match
                XmlNode oNodeMatch = m_oXmlDoc.CreateNode(XmlNodeType.Element, "Match", "");
                // Match holds the target variable's string form.
                oNodeMatch.InnerText = oAction.TargetVariable.StringValue;
                oNodeAction.AppendChild(oNodeMatch);

                //the node for the Assignment
                XmlNode oNodeAssign = m_oXmlDoc.CreateNode(XmlNodeType.Element, "Assign", "");
                // An object assignment is marked type="object" and carries the wrapped XML as a
                // child element; any other value is stored as plain text.
                if (oAction.AssignVariable.ObjectValue is XMLNodeWrapper)
                {
                    //an object assignment keeps its type and its XML
                    XmlAttribute oAttrAssignType = m_oXmlDoc.CreateAttribute("type");
                    oAttrAssignType.Value = "object";
                    oNodeAssign.Attributes.Append(oAttrAssignType);
                    XMLNodeWrapper oWrapper = (XMLNodeWrapper) oAction.AssignVariable.ObjectValue;
                    // A deep ImportNode copies the wrapped node and its descendants into
                    // m_oXmlDoc, because a node owned by another document cannot be appended
                    // directly; the wrapper's own node is left unchanged.
                    oNodeAssign.AppendChild(m_oXmlDoc.ImportNode(oWrapper.Node, true));
                }
                else
                {
                    oNodeAssign.InnerText = oAction.AssignVariable.StringValue;
                }
                oNodeAction.AppendChild(oNodeAssign);

                oNodeActions.AppendChild(oNodeAction);
            }

            oNodeRule.AppendChild(oNodeActions);

            //write out the SubRules
            //1. the main node
            XmlNode oNodeSubRules = m_oXmlDoc.CreateNode(XmlNodeType.Element, "SubRules", "");

            //2. recursively write the sub rules
            for (int i = 0; i < oRule.GetSubRuleCount(); i++)
            {
                RuleObject oSub = oRule.GetSubRule(i);
                // Each sub rule is built by the same method, so it gets its own Actions and
                // SubRules.
                oNodeSubRules.AppendChild(MakeRuleNode(oSub));
            }

            oNodeRule.AppendChild(oNodeSubRules);

            return oNodeRule;
        }

        
    }
}
