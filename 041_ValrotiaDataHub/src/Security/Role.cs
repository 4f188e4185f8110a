namespace Valrotia.DataHub.Security
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// A single immutable type represents DataHub, application and web roles. The Context property
    /// tells which kind it is, and each kind is built through its own factory.
    /// </summary>
    [DefaultProperty("Name")]
    internal class Role : IRole, IBaseRole, IDataHubRole, IApplicationRole, IWebRole
    {
        #region Properties

        [ParenthesizePropertyName(true)]
        [Category("Unique Identifiers")]
        public Guid Id { get; private set; }

        [ParenthesizePropertyName(true)]
        public String Name { get; private set; }

        [Browsable(false)]
        public String Context { get; private set; }

        public string Description { get; private set; }

        [Category("Unique Identifiers")]
        public Guid OrganizationId { get; private set; }

        public String Organization { get; private set; }

        [Category("Unique Identifiers")]
        public Guid ApplicationId { get; private set; }
        public String Application { get; private set; }

        public String WebPath { get; private set; }

        #endregion

        #region Constructor

        public static Role CreateDataHubRole(Guid id, String name, String description, Guid organizationId, String organization)
        {
            // new Guid() equals Guid.Empty, so ToString treats this as a role without an
            // application.
            return new Role(id, name, "DataHub", description, organizationId, organization, new Guid(), null, null);
        }

        public static Role CreateApplicationRole(Guid id, String name, String description, Guid organizationId, String organization, Guid applicationId, String application)
        {
            return new Role(id, name, "Application", description, organizationId, organization, applicationId, application, null);
        }
        
        public static Role CreateWebRole(String name, Guid organizationId, String organization, String webPath)
        {
            // Web roles have no Id or application, and are distinguished by their WebPath.
            return new Role(Guid.Empty, name, "Web", null, organizationId, organization, Guid.Empty, null, webPath);
        }

        #endregion

        #region Construction

        private Role(Guid id, String name, String context, String description, Guid organizationId, String organization, Guid applicationId, String application, String webPath)
        {
            this.Context = context;
            this.Id = id;
            this.Name = name;
            // Any description passed in is discarded, so the Description property is always null.
            this.Description = null; // Always ignore the description to reduce data sent back to the client and over the network
            this.OrganizationId = organizationId;
            this.Organization = organization;
            this.ApplicationId = applicationId;
            this.Application = application;
            this.WebPath = webPath;
        }

        #endregion

        /// <summary>
        /// This is defined to allow use of the null conditional operator in the caller.
        /// </summary>
        internal static IRole[] GetAllRoles(IDataHubPrincipal principal, bool allowUnauthenticated = false)
        {
            if(principal != null)
            {
                return principal.GetAllRoles(allowUnauthenticated);
            }
            return new IRole[] {};
        }

        /// <summary>
        /// This is defined to allow use of the null conditional operator in the caller.
        /// </summary>
        internal static IRole[] GetRoles(IDataHubPrincipal principal, bool allowUnauthenticated = false)
        {
            if(principal != null)
            {
                return principal.GetRoles(allowUnauthenticated);
            }
            return new IRole[] {};
        }

        /// <summary>
        /// This is defined to allow use of the null conditional operator in the caller.
        /// </summary>
        internal static IRole[] GetApplicationRoles(IDataHubPrincipal principal, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetApplicationRoles(allowUnauthenticated);
            }
            return new IRole[] { };
        }

        /// <summary>
        /// Same null handling as the other wrappers: a null principal yields an empty array.
        /// </summary>
        internal static IRole[] GetWebRoles(IDataHubPrincipal principal, String path, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetWebRoles(path, allowUnauthenticated);
            }
            return new IRole[] { };
        }

        /// <summary>
        /// This is defined to allow use of the null conditional operator in the caller.
        /// </summary>
        internal static IRole GetRole(IDataHubPrincipal principal, String roleName, bool allowUnauthenticated = false)
        {
            if(principal != null)
            {
                return principal.GetRole(roleName, allowUnauthenticated);
            }
            return null;
        }

        /// <summary>
        /// This is defined to allow use of the null conditional operator in the caller.
        /// </summary>
        internal static IRole GetApplicationRole(IDataHubPrincipal principal, String organizationName, String roleName, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetApplicationRole(organizationName, roleName, allowUnauthenticated);
            }
            return null;
        }

        /// <summary>
        /// This is defined to allow use of the null conditional operator in the caller.
        /// </summary>
        internal static IRole GetApplicationRole(IDataHubPrincipal principal, String roleName, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetApplicationRole(roleName, allowUnauthenticated);
            }
            return null;
        }

        /// <summary>
        /// A null principal yields null, so callers must check the result.
        /// </summary>
        internal static IRole GetWebRole(IDataHubPrincipal principal, String path, String roleName, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetWebRole(path, roleName, allowUnauthenticated);
            }
            return null;
        }

        /// <summary>
        /// This is defined to allow use of the null conditional operator in the caller.
        /// </summary>
        internal static bool IsInRole(IDataHubPrincipal principal, String roleName, bool allowUnauthenticated = false)
        {
            return principal != null && principal.IsInRole(roleName, allowUnauthenticated);
        }

        /// <summary>
        /// This is defined to allow use of the null conditional operator in the caller.
        /// </summary>
        internal static bool IsInApplicationRole(IDataHubPrincipal principal, String organizationName, String roleName, bool allowUnauthenticated = false)
        {
            return principal != null && principal.IsInApplicationRole(organizationName, roleName, allowUnauthenticated);
        }

        internal static bool IsInApplicationRole(IDataHubPrincipal principal, String roleName, bool allowUnauthenticated = false)
        {
            return principal != null && principal.IsInApplicationRole(roleName, allowUnauthenticated);
        }

        /// <summary>
        /// A null principal is never in any role, whatever path or name is given.
        /// </summary>
        internal static bool IsInWebRole(IDataHubPrincipal principal, String path, String roleName, bool allowUnauthenticated = false)
        {
            return principal != null && principal.IsInWebRole(path, roleName, allowUnauthenticated);
        }

        public IRole Clone()
        {
            // Every member is an immutable value or string, so a shallow copy is a full one.
            return (IRole)MemberwiseClone();
        }

        public override string ToString()
        {
            // Application roles are shown as "Org.App: Name" and all others as "Org: Name". A
            // DataHub role built with new Guid() always takes the second form.
            if (ApplicationId != Guid.Empty)
            {
                return string.Format("{0}.{1}: {2}", Organization, Application, Name);
            }
            return string.Format("{0}: {1}", Organization, Name);
        }
    }
}
