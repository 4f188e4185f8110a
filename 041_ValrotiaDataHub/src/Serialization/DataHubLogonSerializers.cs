/*
 * Extension methods turn an AuthenticationFactor into the subclass named by its Key, or back into
 * the base type. They call the target type's public parameterless constructor, then copy every
 * public instance property that AuthenticationFactor itself declares with both a getter and a
 * setter. IsBypassable decides whether a factor may be skipped and writes BypassReason as a side
 * effect. The five subclasses fix Key and ProcessOrder in their constructors and pin some
 * properties to constants through overrides whose setters ignore assignment.
 */
using System;
using System.Reflection;

namespace Valrotia.DataHub.Serialization
{
    public static class AuthenticationFactorExtensions
    {
        public static bool IsBypassable(this AuthenticationFactor af)
        {
            // An already bypassed factor returns true at once and leaves BypassReason untouched.
            if (af.IsBypassed == true)
            {
                return true;
            }

            bool isBypassable = true;
            isBypassable &= af.AllowsBypass;
            // Needs AllowsBypass and a BypassTimestamp no more than 120 seconds before UtcNow, so
            // the stamp must be UTC. Stamped 90 s ago gives true and "Bypassed for 120 seconds.";
            // 121 s ago gives false and sets BypassReason to null.
            isBypassable &= af.BypassTimestamp.HasValue && (DateTime.UtcNow.Subtract(af.BypassTimestamp.Value).TotalSeconds <= 120);
            af.BypassReason = isBypassable ? String.Format("Bypassed for {0} seconds.", 120) : null;

            return isBypassable;
        }

        public static AuthenticationFactor CreateDerivedInstance(this AuthenticationFactor af)
        {
            // Keys match ignoring case, and an unknown key throws. The copy runs after the
            // subclass constructor, so copied values replace what it set. Where an overridden
            // property with an empty setter is among those copied, the override ignores the value
            // and keeps the subclass constant.
            if (af.Key.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase)) {
                return af.Copy<LoginRestrictionsAuthenticationFactor>();
            }

            if (af.Key.Equals("Password", StringComparison.InvariantCultureIgnoreCase)) {
                return af.Copy<PasswordAuthenticationFactor>();
            }

            if (af.Key.Equals("OpenId", StringComparison.InvariantCultureIgnoreCase)) {
                return af.Copy<OpenIdAuthenticationFactor>();
            }

            if (af.Key.Equals("Certificate", StringComparison.InvariantCultureIgnoreCase)) {
                return af.Copy<CertificateAuthenticationFactor>();
            }

            if (af.Key.Equals("Urqui", StringComparison.InvariantCultureIgnoreCase))
            {
                return af.Copy<UrquiAuthenticationFactor>();
            }

            throw new Exception(String.Format("Unable to create AuthenticationFactor derived instance: unexpected key ({0}).", af.Key));
        }

        public static AuthenticationFactor CreateBaseInstance(this AuthenticationFactor af)
        {
            // From a derived source, the copied values come from its getters, so any pinned
            // constants among the copied properties carry over into the plain base instance.
            return af.Copy<AuthenticationFactor>();
        }

        private static T Copy<T>(this AuthenticationFactor source)
        {
            T target = default(T);
            // A null source returns default(T), which is null for these class types.
            if (source != null)
            {
                target = (T)typeof(T).GetConstructor(Type.EmptyTypes).Invoke(new object[] { });

                // DeclaredOnly on typeof(AuthenticationFactor) means properties added only by a
                // subclass are never copied, whatever T is.
                foreach (PropertyInfo pi in typeof(AuthenticationFactor).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Accessors are fetched including non-public ones, so a property with a
                    // private setter is still copied; properties lacking either accessor are
                    // skipped.
                    if (pi.GetGetMethod(true) != null && pi.GetSetMethod(true) != null)
                    {
                        pi.GetSetMethod(true).Invoke(target, new object[] { pi.GetGetMethod(true).Invoke(source, new object[] { }) });
                    }
                }
            }

            return target;
        }
    }

    /// <summary>
    /// Processed first (order 1) and never bypassable through AllowsBypass; the empty setters make
    /// assignments to the pinned properties have no effect.
    /// </summary>
    public class LoginRestrictionsAuthenticationFactor : AuthenticationFactor
    {
        public LoginRestrictionsAuthenticationFactor()
        {
            Key = "LoginRestrictions";
            ProcessOrder = 1;
        }

        public override string AuthenticationProvider { get { return "Lormelin"; } set { } }
        public override bool IsUserIdentifier { get { return false; } set { } }
        public override bool AllowsBypass { get { return false; } set { } }
        public override bool AllowsBypassForNextLoginOnly { get { return true; } set { } }
    }

    /// <summary>
    /// Order 10; with AllowsBypass pinned false, IsBypassable is true for this factor only when
    /// IsBypassed is already set. AuthenticationProvider is not overridden, so the base value
    /// applies.
    /// </summary>
    public class PasswordAuthenticationFactor : AuthenticationFactor
    {
        public PasswordAuthenticationFactor()
        {
            Key = "Password";
            ProcessOrder = 10;
        }

        public override bool IsUserIdentifier { get { return true; } set { } }
        public override bool AllowsBypass { get { return false; } set { } }
        public override bool AllowsBypassForNextLoginOnly { get { return false; } set { } }
    }

    /// <summary>
    /// Order 20; a user identifier that allows bypass, keeping the base AuthenticationProvider.
    /// </summary>
    public class OpenIdAuthenticationFactor : AuthenticationFactor
    {
        public OpenIdAuthenticationFactor()
        {
            Key = "OpenId";
            ProcessOrder = 20;
        }

        public override bool IsUserIdentifier { get { return true; } set { } }
        public override bool AllowsBypass { get { return true; } set { } }
        public override bool AllowsBypassForNextLoginOnly { get { return true; } set { } }
    }

    /// <summary>
    /// Order 30; a user identifier that allows bypass.
    /// </summary>
    public class CertificateAuthenticationFactor : AuthenticationFactor
    {
        public CertificateAuthenticationFactor()
        {
            Key = "Certificate";
            ProcessOrder = 30;
        }

        public override string AuthenticationProvider { get { return "Lormelin"; } set { } }
        public override bool IsUserIdentifier { get { return true; } set { } }
        public override bool AllowsBypass { get { return true; } set { } }
        public override bool AllowsBypassForNextLoginOnly { get { return true; } set { } }
    }
    /// <summary>
    /// Order 40 and the last of the five; allows bypass but is not a user identifier.
    /// </summary>
    public class UrquiAuthenticationFactor : AuthenticationFactor
    {
        public UrquiAuthenticationFactor()
        {
            Key = "Urqui";
            ProcessOrder = 40;
        }

        public override string AuthenticationProvider { get { return "Lormelin"; } set { } }
        public override bool IsUserIdentifier { get { return false; } set { } }
        public override bool AllowsBypass { get { return true; } set { } }
        public override bool AllowsBypassForNextLoginOnly { get { return true; } set { } }
    }
}
