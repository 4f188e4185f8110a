/*
 * Three outcomes of matching a URL rule: allow, deny, or no match.
 */
namespace Plugin_AspHost
{
    public enum UrlRuleResult
    {
        Allow = 0,
        Deny = 1,
        NoMatch = 2
    }

}
