/*
 * Three ways a security rule data property can be compared: ignored, as a string, or as a list of
 * strings.
 */
namespace Valrotia.DataHub.Serialization.Azure {

	public enum SecurityRuleDataPropertyCompareType {

		Ignore = 0,

		ToString = 1,

		ListOfString = 2
	}
}
