/*
 * Contract for objects with type checks, named attributes and a string value.
 */
namespace Velnetia.Rules
{
	public interface IVariableObject
	{
		bool IsA(string sName);
		bool HasA(string sAttribute);
		object GetAttribute(string sAttributeName);
		void SetAttribute(string sAttributeName, object oObject);
		string GetStringValue();
		void SetStringValue(string sValue);
	}
}
