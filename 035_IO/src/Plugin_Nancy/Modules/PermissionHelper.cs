/*
 * Decides which permission a web request needs and whether a user holds it. The request path
 * yields a module name only when the executing assembly has a concrete NancyModule class named
 * after it with a Module suffix. The HTTP method yields a view or configure access type. Together
 * these map to a permission name, which is checked on the user's principal. The list of module
 * class names is built by reflection on first use and kept in a static field.
 */
using Valrotia.DataHub.Security;
using Nancy;
using Nancy.Diagnostics;
using Nancy.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Plugin_Nancy.Modules
{
   internal class PermissionHelper
   {
      internal static List<String> FeaturesThatDoNotRequirePermissions { get; } = new List<string> { "about" };

      internal enum FeatureAccessType
      {
         Get,
         Set
      }

      private static List<String> m_NancyModuleNames;

      internal static FeatureAccessType? GetFeatureAccessTypeFromRequestMethod(string method)
      {
         // GET and DELETE count as read access and POST as write access; any other method, or
         // null, gives null.
         switch (method?.ToUpperInvariant())
         {
            case "GET":
            case "DELETE":
               return FeatureAccessType.Get;
            case "POST":
               return FeatureAccessType.Set;
            default:
               return null;
         }
      }

      internal static String GetModuleNameFromRequestPath(string path)
      {
         string moduleName = null;
         if (!string.IsNullOrWhiteSpace(path))
         {
            // The module name is the second non-empty path segment. For example,
            // "/api/MqttBroker/status" gives "MqttBroker", which is returned only if a class named
            // MqttBrokerModule exists, compared ignoring case. A path with one segment gives null.
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            moduleName = parts.Length > 1 ? parts[1] : null;
         }
         return moduleName == null || !NancyModuleNames.Any(x => x.Equals(moduleName + "Module", StringComparison.InvariantCultureIgnoreCase)) ? null : moduleName;
      }

      private static List<String> NancyModuleNames
      {
         get
         {
            // Computed by reflection on first access and then reused for the life of the process.
            if (m_NancyModuleNames == null)
            {
               var types = LoadableTypes(Assembly.GetExecutingAssembly());
               m_NancyModuleNames = types.Where(t => typeof(NancyModule).IsAssignableFrom(t)).Where(t => t.IsClass && !t.IsAbstract).Select(t => t.Name).ToList();
            }
            return m_NancyModuleNames;
         }
      }

      /// <summary>
      /// The assembly's classes that load here. The plugin shares its assembly with WPF parts, whose
      /// classes do not load where WPF is missing; those are left out.
      /// </summary>
      internal static IEnumerable<Type> LoadableTypes(Assembly assembly)
      {
         // Keeps classes and NancyModule-compatible types. It drops interfaces, structs and any
         // type whose check throws TypeLoadException. ToList runs the filter once, so those
         // exceptions are caught here rather than during later enumeration.
         return DataHubPlugin.Helpers.ReflectionHelper.LoadableTypes(assembly).Where(t => {
            try
            {
               // Comparing loads the class, which throws where it cannot be loaded.
               return typeof(NancyModule).IsAssignableFrom(t) || t.IsClass;
            }
            catch (TypeLoadException)
            {
               return false;
            }
         }).ToList();
      }

      internal static Boolean HasExtensionPermission(IUserIdentity user, String moduleName, FeatureAccessType accessType)
      {
         // Only a NancyDataHubIdentity carries the principal checked here. Any other identity,
         // including null, throws instead of returning false.
         if (user is NancyDataHubIdentity)
            return HasPermission(user as NancyDataHubIdentity, GetPermissionName(moduleName, accessType));
         else
            throw new SecurityInfrastructureException("Unexpected object passed to HasModulePermission. User must be NancyDataHubIdentity.");
      }

      internal static String GetPermissionName(String moduleName, FeatureAccessType accessType)
      {
         // In cloud configuration the permission is per module. For example, Get on MqttBroker
         // needs ViewExtension_MqttBroker, and Set needs ConfigureExtension_MqttBroker. Otherwise
         // the single permission AdministerConfigFiles covers every module and access type.
         if (NancyThread.Current.IsCloudConfiguration)
         {
            //ViewExtension_MqttBroker
            //ConfigureExtension_MqttBroker
            String s1;
            switch (accessType)
            {
               case FeatureAccessType.Get: s1 = "ViewExtension_"; break;
               case FeatureAccessType.Set: s1 = "ConfigureExtension_"; break;
               default: throw new SecurityInfrastructureException($"Unexpected FeatureAccessType ({accessType})");
            }
            return s1 + moduleName;
         }
         else
            return "AdministerConfigFiles";
      }

      private static Boolean HasPermission(NancyDataHubIdentity user, String permissionName)
      {
         // A missing user or principal, or a blank permission name, denies access.
         if (user?.Principal == null || String.IsNullOrWhiteSpace(permissionName))
            return false;
         return user.Principal.HasDataHubPermission(permissionName, false);
      }
   }
}
