namespace DataHubWebView
{
    using Valrotia.DataHub.Security;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Marker attribute with no data; its presence alone marks a command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresControlRequestablePermissionAttribute : Attribute
    {
    }

    /// <summary>
    /// Specifies that a command requires one or more DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class RequiresDataHubPermissionsAttribute : RequiresPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresDataHubPermissionsAttribute class.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresDataHubPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            // Each concrete subclass also sets RequiresPermissionsType; this base sets only the
            // permission family.
            this.PermissionType = PermissionType.DataHub;
        }
    }

    /// <summary>
    /// Specifies that a command requires any of multiple DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAnyDataHubPermissionsAttribute : RequiresDataHubPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresAnyDataHubPermissionsAttribute class.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAnyDataHubPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.Any;
        }
    }

    /// <summary>
    /// Specifies that a command requires all DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAllDataHubPermissionsAttribute : RequiresDataHubPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresAllDataHubPermissionsAttribute class.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAllDataHubPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.All;
        }
    }

    /// <summary>
    /// Specifies that a command requires one or more DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAnyContextDataHubPermissionsAttribute : RequiresDataHubPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresDataHubPermissionsAttribute class with the specified permissions and having to be in any of the current page'Context or groups.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAnyContextDataHubPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            // AnyContext makes both RequiresAny and RequiresContext true.
            this.RequiresPermissionsType = RequiresPermissionsType.AnyContext;
        }
    }

    /// <summary>
    /// Specifies that a command requires all DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAllContextDataHubPermissionsAttribute : RequiresDataHubPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresDataHubPermissionsAttribute class with the specified permissions and that all must be in the current page'Context or groups.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAllContextDataHubPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            // AllContext makes both RequiresAll and RequiresContext true.
            this.RequiresPermissionsType = RequiresPermissionsType.AllContext;
        }
    }

    /// <summary>
    /// Specifies that a command requires one or more DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class RequiresDataPermissionsAttribute : RequiresPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresDataPermissionsAttribute class with the specified permissions and the and default requirement that one must be valid.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresDataPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            // The Data family is separate from DataHub and Web, so the same permission name may be
            // checked in a different store.
            this.PermissionType = PermissionType.Data;
        }
    }

    /// <summary>
    /// Specifies that a command requires any of multiple DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAnyDataPermissionsAttribute : RequiresDataPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresAnyDataPermissionsAttribute class.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAnyDataPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.Any;
        }
    }

    /// <summary>
    /// Specifies that a command requires all data permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAllDataPermissionsAttribute : RequiresDataPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresAllDataPermissionsAttribute class.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAllDataPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.All;
        }
    }

    /// <summary>
    /// Specifies that a command requires one or more data permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAnyContextDataPermissionsAttribute : RequiresDataPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresDataPermissionsAttribute class with the specified permissionsand that the user is a member of ANY of the current page's context groupss.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAnyContextDataPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.AnyContext;
        }
    }

    /// <summary>
    /// Specifies that a command requires all data permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAllContextDataPermissionsAttribute : RequiresDataPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresDataPermissionsAttribute class with the specified permissions and that the user is a member of ALL of the current page's context groups.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAllContextDataPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.AllContext;
        }
    }

    /// <summary>
    /// Specifies base class for all Requires Permissions attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class RequiresPermissionsAttribute : Attribute
    {
        public List<string> Permissions
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the RequiresPermissionsAttribute class with the specified permissions.
        /// </summary>
        /// <param name="permissions"></param>
        public RequiresPermissionsAttribute(params string[] permissions)
        {
            // The permissions are copied into a list in declared order; an empty params call gives
            // an empty list, not null.
            this.Permissions = permissions.ToList();
        }

        /// <summary>
        /// Gets or protected sets the PermissionType.
        /// </summary>
        public PermissionType PermissionType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or protected sets the RequireMultiplePermissionsType.
        /// </summary>
        public RequiresPermissionsType RequiresPermissionsType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns whether the multiple must all be accepted or any one of them.
        /// </summary>
        public bool RequiresAny
        {
            // True for both Any and AnyContext, so a check must also read RequiresContext to tell
            // them apart.
            get { return RequiresPermissionsType == RequiresPermissionsType.Any || RequiresPermissionsType == RequiresPermissionsType.AnyContext; }
        }

        /// <summary>
        /// Returns whether the multiple must all be accepted or any one of them.
        /// </summary>
        public bool RequiresAll
        {
            // RequiresAny and RequiresAll are exclusive for the four types set by the subclasses;
            // for any other value both are false.
            get { return RequiresPermissionsType == RequiresPermissionsType.All || RequiresPermissionsType == RequiresPermissionsType.AllContext; }
        }

        /// <summary>
        /// Returns whether the permission the user must be apart of the current page's group
        /// </summary>
        public bool RequiresContext
        {
            // True only for the two context types, regardless of Any or All.
            get { return RequiresPermissionsType == RequiresPermissionsType.AnyContext || RequiresPermissionsType == RequiresPermissionsType.AllContext; }
        }
    }

    /// <summary>
    /// Specifies that a command requires one or more WebView permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class RequiresWebPermissionsAttribute : RequiresPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresDataHubPermissionsAttribute class.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresWebPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            // Web permissions are the ones the page commands name, such as
            // "WebDesignMode_EditPage".
            this.PermissionType = PermissionType.Web;
        }
    }

    /// <summary>
    /// Specifies that a command requires any of multiple DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAnyWebPermissionsAttribute : RequiresWebPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresAnyWebPermissionsAttribute class.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAnyWebPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.Any;
        }
    }

    /// <summary>
    /// Specifies that a command requires all WebView permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAllWebPermissionsAttribute : RequiresWebPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresAllWebPermissionsAttribute class.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAllWebPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.All;
        }
    }

    /// <summary>
    /// Specifies that a command requires one or more DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAnyContextWebPermissionsAttribute : RequiresWebPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresWebPermissionsAttribute class with the specified permissions and having to be in any of the current page's Context or groups.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAnyContextWebPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.AnyContext;
        }
    }

    /// <summary>
    /// Specifies that a command requires all DataHub permissions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiresAllContextWebPermissionsAttribute : RequiresWebPermissionsAttribute
    {
        /// <summary>
        /// Initializes a new instance of the RequiresWebPermissionsAttribute class with the specified permissions and that all must exist within the current page's Context or groups.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        public RequiresAllContextWebPermissionsAttribute(params string[] permissions)
            : base(permissions)
        {
            this.RequiresPermissionsType = RequiresPermissionsType.AllContext;
        }
    }
}
