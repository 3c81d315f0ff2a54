/*
 * Exposes an XmlNode through IVariableObject, so that rule actions can test its element name and
 * attributes and can read or write its text and attributes, changing the underlying document in
 * place.
 */
using System; 
using System.Xml;

namespace RulesProcessingEngine
{
  public class XMLNodeWrapper : IVariableObject
  {
    /// <summary>
    /// Stays null when the parameterless constructor is used, and then every member throws on
    /// access.
    /// </summary>
    private XmlNode m_oXmlNode;

    /// <summary>
    /// Constructor
    /// </summary>
    public XMLNodeWrapper()
    {}

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="oXmlNode"></param>
    public XMLNodeWrapper(XmlNode oXmlNode)
    {
      m_oXmlNode = oXmlNode;
    }

    public bool IsA(string sName)
    {
      if(m_oXmlNode.Name.CompareTo(sName) == 0)
      {
        return true;
      }
      else
      {
        return false;
      }
    }
    public bool HasA(string sAttribute)
    {
      if(m_oXmlNode.Attributes[sAttribute] != null)
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    public object GetAttribute(string sAttributeName)
    {
      if(m_oXmlNode.Attributes[sAttributeName] != null)
      {
        // Returns the XmlAttribute node itself, not its string value.
        return m_oXmlNode.Attributes[sAttributeName];
      }
      else
      {
        return null;
      }
    }

    public void SetAttribute(string sAttributeName, object oObject)
    {
      // SetNamedItem replaces any existing attribute of the same name, and the value is stored as
      // oObject.ToString().
      XmlAttribute oAttr = m_oXmlNode.OwnerDocument.CreateAttribute(sAttributeName);
      oAttr.Value = oObject.ToString();
      m_oXmlNode.Attributes.SetNamedItem(oAttr);
    }

    public string GetStringValue()
    {
      return m_oXmlNode.InnerText; 
    }

    public void SetStringValue(string sValue)
    {
      // Setting InnerText replaces all of the node's children with a single text node.
      m_oXmlNode.InnerText = sValue;
    }
  }
}
