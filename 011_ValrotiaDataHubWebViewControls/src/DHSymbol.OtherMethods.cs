/*
 * Keeps the symbol picker list in step with the filters, shares downloaded XAML style files among
 * controls, and moves saved symbols from the older beta layout to the newer one. ReadXamlStyleFile
 * first asks SymbolNeedsUpgradeFromBeta, which reads the host's UpgradeInstructions parameter and
 * may run InitializeUsingUpgradeInstructions to rewrite the saved set, ID and version. Only once
 * that answer is false does it bind to a XamlStyleFile entry in the static m_XamlStyleFiles cache,
 * keyed by filename, and ask the host connection to download the file. ReceivedControlTemplate
 * fills the entry when the download returns. After the first style is applied,
 * CheckSymbolVersionUpgrade may move SymbolVersion to the newest symbol map that holds the same
 * ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls.Helpers;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class DHSymbol : System.Windows.Controls.Primitives.ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
    {
        /// <summary>
        /// Rebuilds MatchingSymbolsProperty from the current set and filters, then keeps the
        /// selected ID if it is still among the matches and otherwise falls back to the first
        /// match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMatchingSymbols()
        {
            if (!string.IsNullOrEmpty(CategoryFilter))
            {
                // The current ID is saved before SymbolID is cleared, so it can be restored below
                // if the new list still contains it.
                var state = new { savedSymbolID = SymbolID };

                SymbolID = null;

                // Items are sorted by Description and built into a list, so the Any and Select
                // checks below read the same finished list rather than running the lookup again.
                IEnumerable<ItemPickerItem> symbols = (from symbol in
                                                            Valrotia.DataHubWebView.SymbolMapHelper.GetSymbols(
                                                            SymbolSet, CategoryFilter, NameFilter, DescriptionFilter)
                                                       orderby symbol.Description
                                                       select new ItemPickerItem(symbol.Description, symbol.SymbolID, null)).ToList();

                SetValue(DHSymbol.MatchingSymbolsProperty, symbols);

                // For example, if the saved ID is "A" and the matches are "B" and "C" in
                // description order, both SelectedSymbolID and SymbolID become "B". If there are
                // no matches at all, FirstOrDefault gives null and both become null.
                if (!symbols.Any(d => (string)d.Value == state.savedSymbolID))
                {
                    SelectedSymbolID = SymbolID = symbols.Select(d => (string)d.Value).FirstOrDefault();
                }
                else
                {
                    SelectedSymbolID = SymbolID = state.savedSymbolID;
                }
            }
            else
            {
                // With no category filter the picker list is cleared, but SymbolID keeps whatever
                // value it has.
                SetValue(DHSymbol.MatchingSymbolsProperty, null);
            }
        }

        /*************** BEGIN static XAML CONTROL TEMPLATE MANAGEMENT *********/
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearXamlStyleFileCache()
        {
            // Every cached entry is emptied with Reset(null) and then downloaded again. The keys
            // stay in the cache, so controls already bound to an entry keep the same object.
            foreach (XamlStyleFile file in m_XamlStyleFiles.Values)
            {
                file.Reset(null);
                DHSymbol.RequestStyleFile(file.Filename);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RequestStyleFile(string filename)
        {
            // The filename is passed as the user data, so the callback can find the cache entry
            // that the download belongs to.
            DHSymbol.m_HostingApplicationConnection.ReadFromUrl(filename, new ReadDelegate(ReceivedControlTemplate), filename);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ReceivedControlTemplate(object sender, string result, HttpStatusCode statusCode, object userdata)
        {
            // Only an OK reply updates the entry. Any other status leaves the entry's content as
            // it was, which after ClearXamlStyleFileCache is null.
            switch (statusCode)
            {
                case HttpStatusCode.OK:
                    // The key must already be in the cache. Both callers of RequestStyleFile make
                    // sure of this: ReadXamlStyleFile adds the entry before the request, and
                    // ClearXamlStyleFileCache only walks existing entries.
                    string xamlStyleFileKey = (userdata != null ? userdata.ToString() : string.Empty);
                    m_XamlStyleFiles[xamlStyleFileKey].Reset(result);
                    break;
                default:
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadXamlStyleFile()
        {
            // While a beta upgrade is pending, or the answer is not yet known (null is reported as
            // true), no style file is bound.
            if (SymbolNeedsUpgradeFromBeta())
            {
                return;
            }
            else if (!string.IsNullOrEmpty(XamlStyleFilename))
            {
                // AttachXamlFile(false) runs while m_ControlTemplateFile still points at the old
                // entry, and AttachXamlFile(true) runs after the new entry is in place.
                AttachXamlFile(false);

                // The first control to use a filename creates the shared entry with null content
                // and starts the one download. Later controls with the same filename reuse that
                // entry.
                if (!m_XamlStyleFiles.ContainsKey(XamlStyleFilename))
                {
                    m_ControlTemplateFile = new XamlStyleFile(XamlStyleFilename, null);
                    m_XamlStyleFiles.Add(XamlStyleFilename, m_ControlTemplateFile);

                    RequestStyleFile(XamlStyleFilename);
                }
                else
                {
                    m_ControlTemplateFile = m_XamlStyleFiles[XamlStyleFilename];
                }
            }
            else
            {
                // An empty filename returns here, so AttachXamlFile(true) is not called.
                return;
            }

            AttachXamlFile(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitialXamlStyleApplied()
        {
            // Runs the automatic version check once the first style has been applied.
            CheckSymbolVersionUpgrade();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckSymbolVersionUpgrade()
        {
            // Runs on each call until m_AlreadyCheckedForSymbolVersionUpgrade is set. When a
            // manual version setting is detected, the flag is left unset, so later calls check
            // again.
            if (!m_AlreadyCheckedForSymbolVersionUpgrade && m_HostingElement != null)
            {
                if (m_HostingElement.AreParametersAccessible && !string.IsNullOrEmpty(SymbolSet) && !string.IsNullOrEmpty(SymbolID))
                {
                    if (SymbolMapSymbol.AllowAutoVersionUpgrade)
                    {
                        IPageElementParameter savedSymbolID = m_HostingElement.GetParameter(this, "SymbolID");
                        IPageElementParameter savedSymbolVersion = m_HostingElement.GetParameter(this, "SymbolVersion");
                        IPageElementParameter preferredSymbolVersion = m_HostingElement.GetParameter(this, "PreferredSymbolVersion");

                        IPageElementParameter autoUpgradeSymbolVersion = m_HostingElement.GetParameter(this, "AutoUpgradeSymbolVersion");

                        // Auto-upgrade is on when the parameter is missing. If the parameter is
                        // present, bool.TryParse sets the out value to false on text it cannot
                        // parse, so a value such as "yes" turns auto-upgrade off.
                        bool effectiveAutoUpgradeSymbolVersion = true;

                        if (autoUpgradeSymbolVersion != null)
                        {
                            bool.TryParse(autoUpgradeSymbolVersion.Value == null ? autoUpgradeSymbolVersion.Default : autoUpgradeSymbolVersion.Value.ToString(), out effectiveAutoUpgradeSymbolVersion);
                        }

                        // the representation differs from the one that was saved on the element
                        bool manualVersionSetting = savedSymbolID.Value == null
                                                    || savedSymbolID.Value.ToString() != this.SymbolID;

                        // manualVersionSetting becomes true in three cases: the saved ID differs
                        // from the current one, the saved version is missing or is not a number,
                        // or the saved version differs from the current SymbolVersion.
                        double savedSymbolVersionValue = 0.0;

                        if (savedSymbolVersion.Value != null
                            && double.TryParse(((object)savedSymbolVersion.Value).ToString(), out savedSymbolVersionValue))
                        {
                            manualVersionSetting = manualVersionSetting
                                                    || (this.SymbolVersion != null && (this.SymbolVersion.Value != savedSymbolVersionValue));
                        }
                        else
                        {
                            manualVersionSetting = true;
                        }

                        // This second block parses the saved SymbolVersion parameter again and
                        // compares it with PreferredSymbolVersion. A missing or non-numeric saved
                        // value again forces manualVersionSetting to true.
                        double effectivePreferredSymbolVersion = 0.0;

                        if (savedSymbolVersion.Value != null
                            && double.TryParse(((object)savedSymbolVersion.Value).ToString(), out effectivePreferredSymbolVersion))
                        {
                            manualVersionSetting = manualVersionSetting
                                                    || (this.PreferredSymbolVersion != null && (this.PreferredSymbolVersion.Value != effectivePreferredSymbolVersion));
                        }
                        else
                        {
                            manualVersionSetting = true;
                        }

                        if (effectiveAutoUpgradeSymbolVersion)
                        {
                            if (SymbolMapSymbol != null)
                            {
                                // Takes the highest SymbolSetVersion among all symbol maps that
                                // contain this set and ID. LINQ's Max on doubles throws on an
                                // empty sequence.
                                double latestSymbolVersion = SymbolMapHelper.GetSymbolsByID(SymbolSet, SymbolID).Max(d => d.ParentSymbolMap.SymbolSetVersion);

                                // A pinned version is left alone. For example, with
                                // PreferredSymbolVersion 2.0 and SymbolVersion 2.0 nothing
                                // changes. With PreferredSymbolVersion null or 0, and
                                // SymbolVersion 1.0 while the latest is 3.0, SymbolVersion becomes
                                // 3.0.
                                if (!(this.PreferredSymbolVersion > 0.0 && this.SymbolVersion == this.PreferredSymbolVersion))
                                {
                                    if (this.SymbolVersion != latestSymbolVersion)
                                    {
                                        this.SymbolVersion = latestSymbolVersion;
                                    }
                                }

                                // The check is marked done only when the saved values match the
                                // current ones. A manual setting keeps the check open for later
                                // calls.
                                if (!manualVersionSetting)
                                {
                                    m_AlreadyCheckedForSymbolVersionUpgrade = true;
                                }
                            }
                        }
                        else
                        {
                            // With auto-upgrade turned off, the check is marked done and is never
                            // repeated.
                            m_AlreadyCheckedForSymbolVersionUpgrade = true;
                        }

                    }
                    else
                    {
                        // When the symbol map does not allow automatic version upgrades, the check
                        // is likewise settled for good.
                        m_AlreadyCheckedForSymbolVersionUpgrade = true;
                    }

                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SymbolNeedsUpgradeFromBeta()
        {
            // m_SymbolNeedsUpgradeFromBeta works as three states: null means not yet decided. The
            // answer is worked out only while it is still null and a host element exists.
            if (m_SymbolNeedsUpgradeFromBeta == null
                && m_HostingElement != null)
            {
                if (this.m_HostingElement.AreParametersAccessible)
                {
                    var instructions = this.m_HostingElement.GetParameter(this, "UpgradeInstructions");

                    if (instructions != null)
                    {
                        // A null parameter value is read as the empty string, which counts as
                        // nothing to upgrade.
                        string instructionValue = (instructions.Value == null ? string.Empty : instructions.Value.ToString());

                        switch (instructionValue)
                        {
                            case "InitializeUsingXamlStyle":
                            case "InitializeUsingSymbolID":

                                // The flag is set to true before the upgrade runs.
                                // InitializeUsingUpgradeInstructions sets it to false on success,
                                // on a failed assignment, and when the symbol is not found. If it
                                // throws instead, the exception leaves this method with the flag
                                // still true.
                                m_SymbolNeedsUpgradeFromBeta = true;

                                this.InitializeUsingUpgradeInstructions(instructionValue);

                                break;

                            // An empty instruction means the page has no beta content to convert.
                            // The marker written after a conversion means the same.
                            case "Converted to Valrotia:Symbol:3":
                            case "":

                                m_SymbolNeedsUpgradeFromBeta = false;

                                break;

                            // Any other text makes this throw.
                            default:

                                throw new Exception(string.Format("Unexpected UpgradeInstructions ({0}).", instructionValue));
                        }

                    }
                    else
                    {
                        // With no UpgradeInstructions parameter at all, the element is treated as
                        // needing no upgrade.
                        m_SymbolNeedsUpgradeFromBeta = false;
                    }
                }


            }

            // If the answer is still undecided, for example because there is no host or parameters
            // cannot be read yet, it is reported as needing an upgrade. This keeps
            // ReadXamlStyleFile from binding a style too early.
            if (m_SymbolNeedsUpgradeFromBeta == null)
            {
                return true;
            }
            else
            {
                return m_SymbolNeedsUpgradeFromBeta.Value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeUsingUpgradeInstructions(string instructions)
        {
            // Without a host, or when parameters cannot be read, nothing changes and errorMessage
            // stays null.
            if (m_HostingElement != null)
            {
                string errorMessage = null;

                if (m_HostingElement.AreParametersAccessible)
                {
                    m_Trace.TraceInformation(string.Format("Upgrading DyamicElement '{0}' from '{1}' to '{2}' using {3}...", m_HostingElement.PageElementName, "Valrotia:Symbol:1", "Valrotia:Symbol:3", instructions));

                    var targetSymbolSet = this.m_HostingElement.GetParameter(this, "SymbolSet");
                    var targetSymbolID = this.m_HostingElement.GetParameter(this, "SymbolID");
                    var targetSymbolVersion = this.m_HostingElement.GetParameter(this, "SymbolVersion");
                    var upgradeFromXamlFileParameter = this.m_HostingElement.GetParameter(this, "UpgradeFromXamlFilename");
                    var upgradeFromXamlStyleParameter = this.m_HostingElement.GetParameter(this, "UpgradeFromXamlStyle");

                    switch (instructions)
                    {
                        case "InitializeUsingXamlStyle":

                            // The XAML style path needs both the old filename parameter and the
                            // old style name parameter. If either is missing, an exception is
                            // thrown.
                            if (upgradeFromXamlFileParameter != null
                                && upgradeFromXamlFileParameter.Value != null)
                            {
                                DataHubWebView.Symbol symbol = null;

                                if (upgradeFromXamlStyleParameter != null
                                    && upgradeFromXamlStyleParameter.Value != null)
                                {
                                    // The old filename and style name are looked up inside the
                                    // "Symbol Factory" symbol set to find the matching new symbol.
                                    symbol = SymbolMapHelper.GetSymbolByXamlStyle("Symbol Factory",
                                                                        upgradeFromXamlFileParameter.Value.ToString(),
                                                                        upgradeFromXamlStyleParameter.Value.ToString());

                                    if (symbol != null)
                                    {
                                        try
                                        {
                                            // The flag is cleared before the assignments. A
                                            // failure caught below therefore logs a warning but
                                            // still counts as no pending upgrade.
                                            m_SymbolNeedsUpgradeFromBeta = false;
                                            SymbolSet = symbol.ParentSymbolMap.SymbolSet;
                                            CategoryFilter = symbol.Category;
                                            SelectedSymbolID = symbol.SymbolID;
                                            SelectedSymbolVersion = symbol.ParentSymbolMap.SymbolSetVersion;
                                            // The new set, ID and version are written back to the
                                            // host's parameters so they are saved with the
                                            // element.
                                            targetSymbolSet.Value = symbol.ParentSymbolMap.SymbolSet;
                                            targetSymbolID.Value = symbol.SymbolID;
                                            targetSymbolVersion.Value = symbol.ParentSymbolMap.SymbolSetVersion;

                                            var upgradeInstructiosns = m_HostingElement.GetParameter(this, "UpgradeInstructions");
                                            if (upgradeInstructiosns != null)
                                            {
                                                // The "Converted to Valrotia:Symbol:3" marker
                                                // written here is the text that
                                                // SymbolNeedsUpgradeFromBeta accepts as already
                                                // upgraded on later loads.
                                                upgradeInstructiosns.Value = string.Format("Converted to {0}", "Valrotia:Symbol:3");
                                            }

                                            m_Trace.TraceInformation(string.Format("Upgrading DyamicElement '{0}' from '{1}' to '{2}'...successful.", m_HostingElement.PageElementName, "Valrotia:Symbol:1", "Valrotia:Symbol:3"));
                                        }
                                        catch (Exception ex)
                                        {
                                            m_Trace.TraceWarning(string.Format("Upgrading DyamicElement '{0}' from '{1}' to '{2}'...failed!\n{3}", m_HostingElement.PageElementName, "Valrotia:Symbol:1", "Valrotia:Symbol:3", ex.ToString()));
                                        }


                                    }
                                    else
                                    {
                                        // When no symbol matches, the error is not thrown. It is
                                        // reported after the switch, where the flag is also
                                        // cleared.
                                        errorMessage = string.Format("Unable to upgrade Symbol from Beta to V1. An appropriate match with XamlStyle {0} was not found in the new SymbolMap.", upgradeFromXamlStyleParameter.Value);
                                    }

                                }
                                else
                                {
                                    throw new Exception("XamlFilename and/or XamlStyle Parameters are missing.");
                                }

                            }
                            else
                            {
                                throw new Exception("XamlFilename and/or XamlStyle Parameters are missing.");
                            }

                            break;

                        case "InitializeUsingSymbolID":

                            if (targetSymbolID != null
                                && targetSymbolID.Value != null)
                            {
                                // The saved ID is turned into culture-invariant text before it is
                                // looked up in "Symbol Factory".
                                DataHubWebView.Symbol symbol = SymbolMapHelper.GetSymbolByID("Symbol Factory",
                                                                     StringExtensions.ToStringCultureInvariant(targetSymbolID.Value));

                                if (symbol != null)
                                {
                                    try
                                    {
                                        m_SymbolNeedsUpgradeFromBeta = false;
                                        SymbolSet = symbol.ParentSymbolMap.SymbolSet;
                                        CategoryFilter = symbol.Category;
                                        SelectedSymbolID = symbol.SymbolID;
                                        SelectedSymbolVersion = symbol.ParentSymbolMap.SymbolSetVersion;
                                        targetSymbolSet.Value = symbol.ParentSymbolMap.SymbolSet;
                                        targetSymbolID.Value = symbol.SymbolID;
                                        targetSymbolVersion.Value = symbol.ParentSymbolMap.SymbolSetVersion;

                                        var upgradeInstructiosns = m_HostingElement.GetParameter(this, "UpgradeInstructions");
                                        if (upgradeInstructiosns != null)
                                        {
                                            upgradeInstructiosns.Value = string.Format("Converted to {0}", "Valrotia:Symbol:3");
                                        }

                                        m_Trace.TraceInformation(string.Format("Upgrading DyamicElement '{0}' from '{1}' to '{2}'...successful.", m_HostingElement.PageElementName, "Valrotia:Symbol:1", "Valrotia:Symbol:3"));
                                    }
                                    catch (Exception ex)
                                    {
                                        m_Trace.TraceWarning(string.Format("Upgrading DyamicElement '{0}' from '{1}' to '{2}'...failed!\n{3}", m_HostingElement.PageElementName, "Valrotia:Symbol:1", "Valrotia:Symbol:3", ex.ToString()));
                                    }
                                }
                                else
                                {
                                    // As in the XAML style path, an unknown ID is recorded as an
                                    // error message rather than thrown.
                                    errorMessage = string.Format("Unable to upgrade Symbol from Beta to V1. SymbolID {0} was not found in the new SymbolMap.", targetSymbolID.Value);
                                }

                            }
                            else
                            {
                                // A missing or null SymbolID parameter cannot be upgraded and
                                // throws.
                                throw new Exception("SymbolID Parameter is missing.");
                            }

                            break;

                        default:

                            throw new Exception(string.Format("Unexpected UpgradeInstructions ({0})", instructions));

                    }

                }

                // A lookup failure is logged, shown as information text on the SymbolID parameter,
                // and marks the element as not needing an upgrade. This lets the control carry on
                // without converted values.
                if (errorMessage != null)
                {
                    m_Trace.TraceWarning(errorMessage);
                    this.SetParameterInformationString("SymbolID", errorMessage, true, true, true);
                    m_SymbolNeedsUpgradeFromBeta = false;
                }
            }


        }
        /*************** END static XAML CONTROL TEMPLATE MANAGEMENT *********/
    }
}
