/*
 * Answers permission questions for commands, DataHub actions, data domains and web paths, keeping
 * each answer in static dictionaries so repeat queries skip the lookup. The Has* methods that take
 * a name return false for a null or empty one, check their cache, and on a miss call GetPermission
 * and store what comes back, null included, so an unknown permission is resolved only once. Web
 * checks either become an any-path check when the user profile marks web permissions as path
 * independent, or turn the path into a concrete one before the cache lookup. The any-context
 * checks and HasPermission read m_AllPermissions or GetPermission directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.DataHub.Serialization;
using Valrotia.DataHub;
using System.Windows.Threading;
using System.Diagnostics;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHub.Security;
using Permission = Valrotia.DataHub.Serialization.Permission;

namespace Valrotia.DataHubWebView
{
    public static partial class PermissionManagement
    {
        /// <summary>
        /// Returns true only for the fixed set of command names below, matched exactly and
        /// case-sensitively, and never consults the user's permissions; a null name or any other
        /// spelling falls through to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasControlRequestableCommandPermission(string commandName)
        {
            switch (commandName)
            {
                case "COMMAND_ViewControls":
                case "COMMAND_ViewProperties":
                case "COMMAND_ViewPageExplorer":
                case "COMMAND_ViewScripts":
                case "COMMAND_ViewMessages":
                case "COMMAND_OpenDefaultPage":
                case "COMMAND_OpenPage":
                case "COMMAND_CancelPendingOperation":
                case "COMMAND_EnterRunMode":
                case "COMMAND_ToggleControlsTabVisibility":
                case "COMMAND_TogglePropertiesTabVisibility":
                case "COMMAND_TogglePagesTabVisibility":
                case "COMMAND_ToggleScriptsTabVisibility":
                case "COMMAND_ToggleMessagesTabVisibility":
                case "COMMAND_ToggleKioskView":
                case "COMMAND_ToggleScriptDebugWindow":
                case "COMMAND_ExitRunMode":
                case "COMMAND_ArrangeNamedElementsRelativeTo":
                case "COMMAND_RunJavascript":
                case "COMMAND_PrintPage":
                case "COMMAND_ReopenCurrentPage":
                case "COMMAND_Exit":
                case "COMMAND_NavigateToUrl":
                case "COMMAND_SecurityLogout":
                case "COMMAND_ChangeLanguage":
                case "COMMAND_ZoomIn":
                case "COMMAND_ZoomOut":
                case "COMMAND_Zoom100":
                case "COMMAND_ZoomBestFit":
                case "COMMAND_ZoomMin":
                case "COMMAND_ZoomMax":
                case "COMMAND_ZoomPercent":
                    {
                        return true;
                    }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasDataHubPermission(string permissionName)
        {
            Permission permission = null;
            // Rejected before the cache, so an empty key is never stored.
            if (permissionName == null || permissionName == string.Empty) return false;

            if (m_DataHubPermissions.ContainsKey(permissionName))
            {
                permission = m_DataHubPermissions[permissionName];
            }
            else
            {
                // On a miss the result is added to the cache even when null, so a missing
                // permission keeps answering false without another lookup.
                permission = GetPermission(PermissionType.DataHub, null, null, permissionName);
                m_DataHubPermissions.Add(permissionName, permission);
            }

            if (permission != null) return permission.IsPermitted;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasDataPermission(string dataDomain, string permissionName)
        {
            Permission permission = null;
            if (string.IsNullOrEmpty(dataDomain)) return false;
            if (string.IsNullOrEmpty(permissionName)) return false;

            // Each domain gets its own inner dictionary, created with the default comparer, so
            // permission names within a domain are matched case-sensitively.
            if (!m_DataPermissions.ContainsKey(dataDomain))
            {
                m_DataPermissions.Add(dataDomain, new Dictionary<string, Permission>());
            }

            if (m_DataPermissions[dataDomain].ContainsKey(permissionName))
            {
                permission = m_DataPermissions[dataDomain][permissionName];
            }
            else
            {
                // Data permissions are scoped by domain only, so the web path is passed as null.
                permission = GetPermission(PermissionType.Data, dataDomain, null, permissionName);
                m_DataPermissions[dataDomain].Add(permissionName, permission);
            }

            if (permission != null) return permission.IsPermitted;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasDataPermissionForAnyDomain(string permissionName)
        {
            if (string.IsNullOrEmpty(permissionName)) return false;

            // The computed bool is cached, so the scan of m_AllPermissions runs once per name and
            // later calls return that first answer.
            if (!m_AnyDataPermissions.ContainsKey(permissionName))
            {
                m_AnyDataPermissions.Add(permissionName, PermissionManagement.HasPermissionForAnyContext(PermissionType.Data, permissionName));
            }

            return m_AnyDataPermissions[permissionName];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasWebPermission(string permissionName)
        {
            // Checks against the current permission context, which is used as the web path.
            return HasWebPermission(PermissionManagement.CurrentPermissionContext, permissionName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasWebPermissionForAnyPath(string permissionName)
        {
            if (string.IsNullOrEmpty(permissionName)) return false;

            if (!m_AnyWebPermissions.ContainsKey(permissionName))
            {
                m_AnyWebPermissions.Add(permissionName, PermissionManagement.HasPermissionForAnyContext(PermissionType.Web, permissionName));
            }

            return m_AnyWebPermissions[permissionName];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasWebPermission(string webPath, string permissionName)
        {
            Permission permission = null;

            // A path-independent profile makes the path irrelevant: any web permission of that
            // name granted anywhere counts.
            if (UserProfile != null && UserProfile.AreWebPermissionsPathIndependent)
            {
                return HasWebPermissionForAnyPath(permissionName);
            }

            // An empty path falls back to the default, and the result is then resolved from its
            // literal form; if that still yields an empty path, nothing is looked up and the
            // method returns false.
            if (string.IsNullOrEmpty(webPath))
            {
                webPath = GetDefaultWebPath();
            }

            webPath = GetWebPathFromWebPathLiteral(webPath);

            if (!string.IsNullOrEmpty(webPath))
            {
                if (!string.IsNullOrEmpty(permissionName))
                {
                    // Cache hit for this path: reuse the stored permission, or fetch and store it
                    // when only this name is new.
                    if (m_WebPermissions.ContainsKey(webPath))
                    {
                        if (m_WebPermissions[webPath].ContainsKey(permissionName))
                        {
                            permission = m_WebPermissions[webPath][permissionName];
                        }
                        else
                        {
                            permission = GetPermission(PermissionType.Web, null, webPath, permissionName);

                            if (m_WebPermissions.ContainsKey(webPath))
                            {
                                // The indexer assignment stores the result, null included, under
                                // the existing path entry.
                                m_WebPermissions[webPath][permissionName] = permission;
                            }
                            else
                            {
                                // Names under a web path use InvariantCultureIgnoreCase, so "Edit"
                                // and "edit" share one cache entry for that path.
                                m_WebPermissions.Add(webPath, new Dictionary<string, Permission>(StringComparer.InvariantCultureIgnoreCase));
                                m_WebPermissions[webPath].Add(permissionName, permission);
                            }
                        }
                    }
                    else
                    {
                        // First query for this path: fetch, then create the path's dictionary
                        // holding this one result.
                        permission = GetPermission(PermissionType.Web, null, webPath, permissionName);
                        m_WebPermissions.Add(webPath, new Dictionary<string, Permission>(StringComparer.InvariantCultureIgnoreCase));
                        m_WebPermissions[webPath].Add(permissionName, permission);
                    }
                }
            }

            // A null permission, an empty path or an empty name all end here as false.
            if (permission != null) return permission.IsPermitted;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasPermissionForAnyContext(PermissionType permissionType, string permissionName)
        {
            // Matches on type and exact, case-sensitive name across every context; only an entry
            // whose IsPermitted is set counts, so a present but denied permission yields false.
            return m_AllPermissions.Values.Any(p =>
                ((p.PermissionTypeAsEnum == permissionType)
                && (p.Name == permissionName)
                && p.IsPermitted));
        }

        /// <summary>
        /// Unlike the Has* helpers, this method never touches the caches, so every call goes
        /// through GetPermission.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasPermission(PermissionType permissionType, string dataDomain, string webPath, string permissionName)
        {
            Permission permission = null;

            // While initial permissions are still pending, every request is denied rather than
            // answered from incomplete data.
            if (AwaitingInitialPermissions())
            {
                return false;
            }

            permission = GetPermission(permissionType, dataDomain, webPath, permissionName);

            if (permission == null)
            {
                // not found, warn about permissions of the same name that have a different type
                foreach (Permission p in m_AllPermissions.Values)
                {
                    // For each entry with the same name but another type a warning is traced; e.g.
                    // asking for Data "Edit" when only a Web "Edit" exists logs Name=Edit,
                    // requested=Data, found=Web, and the call still returns false.
                    if ((p.Name == permissionName) && (p.PermissionTypeAsEnum != permissionType))
                    {
                        DataHubWebView.Diagnostics.Trace.TraceWarning(String.Format("Call to HasPermission seems to have requested the wrong PermissionType. Name={0}; requested={1}; found={2}.", permissionName, permissionType, p.PermissionType), true);
                    }
                }
            }

            // A found permission answers through its IsPermitted flag, so a present but denied
            // entry also yields false.
            if (permission != null) return permission.IsPermitted;

            return false;
        }
    }
}
