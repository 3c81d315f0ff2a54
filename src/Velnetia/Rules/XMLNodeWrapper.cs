/*
 * Adapts one XmlNode to IVariableObject, so XML can be held as a variable's object value and
 * reported as the OBJECT variable type. Name checks, attribute reads and writes and text access
 * all act directly on the wrapped node, so any change shows up in that node's owning document.
 */
using System;
using System.Xml;
namespace Velnetia.Rules
{
    public class XMLNodeWrapper:IVariableObject
    {
        private XmlNode m_oXmlNode;

        public XMLNodeWrapper()
        {

        }

        public XMLNodeWrapper(XmlNode oXmlNode)
        {
            m_oXmlNode = oXmlNode;
        }

        public bool IsA(string sName)
        {
            // string.CompareTo uses a culture-sensitive comparison, and a result of 0 means the
            // names are equal.
            if (m_oXmlNode.Name.CompareTo(sName) == 0)
            {
                return true;
            }
            return false;
        }

        public bool HasA(string sAttribute)
        {
            if (m_oXmlNode.Attributes[sAttribute] != null)
            {
                return true;
            }
            return false;
        }

        public object GetAttribute(string sAttributeName)
        {
            if (m_oXmlNode.Attributes[sAttributeName] != null)
            {
                return m_oXmlNode.Attributes[sAttributeName];
            }
            return null;
        }

        public void SetAttribute(string sAttributeName, object oObject)
        {
            // SetNamedItem replaces any attribute with the same name, so setting one twice leaves
            // a single attribute holding oObject.ToString() from the later call.
            XmlAttribute oXmlAttr = m_oXmlNode.OwnerDocument.CreateAttribute(sAttributeName);
            oXmlAttr.Value = oObject.ToString();
            m_oXmlNode.Attributes.SetNamedItem(oXmlAttr);
        }

        public string GetStringValue()
        {
            // InnerText joins the text of all descendant nodes.
            return m_oXmlNode.InnerText;
        }

        public void SetStringValue(string sValue)
        {
            // Setting InnerText replaces all of the node's children with a single text node.
            m_oXmlNode.InnerText = sValue;
        }

        /// <summary>
        /// The wrapped XmlNode.
        /// </summary>
        public XmlNode Node
        {
            get
            {
                return m_oXmlNode;
            }
        }

        public Variable.VariableType VarType
        {
            
            get 
            {
                return Variable.VariableType.OBJECT;
            }     
        }
    }
}
