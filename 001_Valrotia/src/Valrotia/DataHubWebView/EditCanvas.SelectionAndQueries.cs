using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
    public partial class EditCanvas : Canvas, Controls.IPage
    {
        #region Modification Methods (methods that can modify the state of this object)

        #region Selection Routines

        public DynamicElement SelectDeeper()
        {
            // BEO-5085 - Needs evaluation of usage model in webview.
            throw new NotImplementedException("SelectDeeper needs to be reconsidered with the new Grouping model.");
        }

        public DynamicElement SelectShallower()
        {
            // BEO-5085 - Needs evaluation of usage model in webview.
            throw new NotImplementedException("SelectShallower needs to be reconsidered with the new Grouping model.");
        }

        public DynamicElement SelectNext()
        {
            return SelectTo(1);
        }

        public DynamicElement SelectPrevious()
        {
            return SelectTo(-1);
        }

        public DynamicElement SelectTo(int increment)
        {
            // BEO-5085 - Needs evaluation of usage model in webview.
            throw new NotImplementedException("SelectTo needs to be reconsidered with the new Grouping model.");
        }

        public void SelectAll()
        {
            // The selection is emptied before refilling, so calling this replaces the previous
            // selection rather than adding to it.
            if (m_SelectedElements == null)
                m_SelectedElements = new List<DynamicElement>();
            else
                m_SelectedElements.Clear();

            // This ensures the sorted child order exists before the top-level elements are
            // enumerated.
            if (m_SortedChildren == null)
                SortChildren();

            // Only top-level elements are selected; elements nested inside groups stay unselected.
            foreach (var element in GetAllDynamicElements(true))
                m_SelectedElements.Add(element);

            // Listeners receive the first selected element, or null when the page has no elements.
            DoSelectionChanged(m_SelectedElements != null ? m_SelectedElements.FirstOrDefault() : null);
        }

        public void SelectAllOfType(string elementNameFragment)
        {
            m_SelectedElements.Clear();

            if (m_SortedChildren == null)
                SortChildren();

            // The name match is case-sensitive and ordinal. An empty fragment matches every
            // top-level element, and a null fragment throws.
            foreach (var element in GetAllDynamicElements(true))
                if (element.ElementName.Contains(elementNameFragment))
                    m_SelectedElements.Add(element);

            DoSelectionChanged(m_SelectedElements != null ? m_SelectedElements.FirstOrDefault() : null);
        }

        /// <summary>
        /// Gets all <see cref="DynamicElement"/> on the page.
        /// </summary>
        /// <param name="topLevelOnly">True to retrieve all direct children, false to get all elements on the page.</param>
        /// <param name="reverseList">The list is returned in reverse zOrder.</param>
        /// <returns>A collection of <see cref="DynamicElement"/>.</returns>
        public IList<DynamicElement> GetAllDynamicElements(bool topLevelOnly = false, bool reverseList = false)
        {
            // The full and top-level lists and their reversed copies are built once and then
            // reused; callers get the cached instances, so they must not modify the returned
            // lists.
            if (m_AllDynamicElements == null)
            {
                m_AllDynamicElements = CreateListOfAllDynamicElements(BannerPosition.None, true);
                // The reversed copy is kept as a separate list so a reverse-order request does not
                // rebuild or re-enumerate the cached list each time.
                m_AllDynamicElementsReversed = new List<DynamicElement>(m_AllDynamicElements.Reverse());
            }

            if (m_TopLevelDynamicElements == null)
            {
                // The final argument is false here and true above, so this cache holds only the
                // direct children, while the one above holds every element on the page.
                m_TopLevelDynamicElements = CreateListOfAllDynamicElements(BannerPosition.None, false);
                m_TopLevelDynamicElementsReversed = new List<DynamicElement>(m_TopLevelDynamicElements.Reverse());
            }

            if (!topLevelOnly)
            {
                return !reverseList
                    ? m_AllDynamicElements
                    : m_AllDynamicElementsReversed;
            }

            return !reverseList
                ? m_TopLevelDynamicElements
                : m_TopLevelDynamicElementsReversed;
        }

        /// <summary>
        /// Gets all objects on the given page banner.
        /// </summary>
        /// <param name="bannerPosition">The banner position to query.</param>
        /// <param name="topLevelOnly">True to retrieve all direct children, false to get all elements on the banner.</param>
        /// <param name="reverseList">The list is returned in reverse zOrder.</param>
        /// <returns>A collection of <see cref="DynamicElement"/>.</returns>
        public IList<DynamicElement> GetAllBannerDynamicElements(BannerPosition bannerPosition, bool topLevelOnly = false, bool reverseList = false)
        {
            // Banner lists are never cached; every call rebuilds the list, so repeated queries pay
            // the full cost each time.
            if (bannerPosition == BannerPosition.None)
                throw new Exception("BannerPosition should not be 'None'");
            // The second argument inverts topLevelOnly, because here true means include nested
            // elements.
            if (reverseList)
                return CreateListOfAllDynamicElements(bannerPosition, !topLevelOnly).Reverse().ToList();
            return CreateListOfAllDynamicElements(bannerPosition, !topLevelOnly);

        }

        /// <summary>
        /// Gets the single object on the page that has a defined name.
        /// </summary>
        /// <param name="name">The ElementName of the object to export.</param>
        /// <returns>The object whose Name attribute matches the given, or null if none were found.</returns>
        public DynamicElement GetNamedDynamicElement(string name)
        {
            // A null or empty name always returns null without searching, so an unnamed element
            // cannot be matched by passing an empty name.
            if (!string.IsNullOrEmpty(name))
                return GetAllDynamicElements().FirstOrDefault(element => element.ElementName == name);

            return null;
        }

        /// <summary>
        /// Gets the named dynamic element on a given banner.
        /// </summary>
        /// <param name="bannerPosition">The banner to query.</param>
        /// <param name="name">The name of the object to retrieve.</param>
        /// <returns>The object whose Name attribute matches the given, or null if none were found.</returns>
        public DynamicElement GetNamedDynamicElementOnBanner(BannerPosition bannerPosition, string name)
        {
            // None stands for the page itself, not a banner; page lookups go through
            // GetNamedDynamicElement instead.
            if (bannerPosition == BannerPosition.None)
                throw new Exception("BannerPosition should not be 'None'");
            if (!string.IsNullOrEmpty(name))
                return GetAllBannerDynamicElements(bannerPosition).FirstOrDefault(element => element.ElementName == name);

            return null;

        }

        /// <summary>
        /// Gets the DynamicElement instances that have the given names.
        /// </summary>
        public ICollection<DynamicElement> GetNamedDynamicElements(IEnumerable<string> names, bool throwExceptionIfNotFound = true)
        {
            var retVal = new List<DynamicElement>();
            // Names are resolved in input order. With throwExceptionIfNotFound set, the first
            // missing name aborts the whole call and nothing is returned; otherwise missing names
            // are skipped, so the result can be shorter than the input.
            foreach (var name in names)
            {
                var element = GetNamedDynamicElement(name);

                if (element == null)
                {
                    if (throwExceptionIfNotFound)
                        throw new InvalidOperationException(String.Format("Unable to find DynamicElement named '{0}'.", name));

                    continue;
                }

                retVal.Add(element);
            }

            return retVal;
        }

        /// <summary>
        /// Programmatically select the given <see cref="DynamicElement">DynamicElements</see>.
        /// </summary>
        public void SelectElements(ICollection<DynamicElement> elements)
        {
            // The caller's collection becomes the selection itself rather than a copy, so later
            // changes the caller makes to it change the selection. Null is accepted as an empty
            // selection and reported as no first element.
            m_SelectedElements = elements ?? new List<DynamicElement>();

            var firstElement = m_SelectedElements.Count == 0
                ? null
                : m_SelectedElements.First();

            DoSelectionChanged(firstElement);
        }
        #endregion
        #endregion

        #region Events

        public event EventHandler PageSizeChanged;

        public event EventHandler<Controls.PageElementEventArgs> PageElementNameChanged;

        public event EventHandler<Controls.PageElementParameterEventArgs> BindingExpressionChanged;

        #endregion

        #region Public Methods: Source: EditCanvas

        /// <summary>
        /// Return the current page name. Used for display purposes only, will not return the file name.
        /// </summary>
        [PromoteAttribute(true)]
        public string PageName
        {
            get
            {
                // All page descriptor properties return null until a layout has been loaded.
                return m_CurrentInterfaceLayout == null
                    ? null
                    : m_CurrentInterfaceLayout.PageName;
            }
        }

        /// <summary>
        /// Return the current page's associated file name.
        /// </summary>
        [PromoteAttribute(true)]
        public string PageFileName
        {
            get
            {
                return m_CurrentInterfaceLayout == null
                    ? null
                    : m_CurrentInterfaceLayout.FileName;
            }
        }

        /// <summary>
        /// Return the current page's full path.
        /// </summary>
        [PromoteAttribute(true)]
        public string PageFullPath
        {
            get
            {
                return m_CurrentInterfaceLayout == null
                    ? null
                    : m_CurrentInterfaceLayout.FullPath;
            }
        }

        /// <summary>
        /// Return the current page's description property.
        /// </summary>
        [PromoteAttribute(true)]
        public string PageDescription
        {
            get
            {
                return m_CurrentInterfaceLayout == null
                    ? null
                    : m_CurrentInterfaceLayout.Description;
            }
        }

        /// <summary>
        /// Return the current page's owner.
        /// </summary>
        [PromoteAttribute(true)]
        public string PageOwner
        {
            get
            {
                return m_CurrentInterfaceLayout == null
                    ? null
                    : m_CurrentInterfaceLayout.Owner;
            }
        }

        /// <summary>
        /// Returns the size of the drawing area.
        /// </summary>
        [PromoteAttribute(true)]
        public Size PageSize
        {
            get
            {
                // This reads the canvas Width and Height as set, so if they were never assigned it
                // reports NaN rather than the rendered size.
                return new Size(this.Width, this.Height);
            }
        }

        /// <summary>
        /// Returns the default BadDataAdornment setting for this page.
        /// </summary>
        [PromoteAttribute(true)]
        public Controls.BadDataAdornmentDefaultType BadDataAdornmentDefault
        {
            // With no layout loaded, the page defers to the global setting.
            get { return m_CurrentInterfaceLayout != null ? m_CurrentInterfaceLayout.BadDataAdornmentDefault : Controls.BadDataAdornmentDefaultType.IconAndShading; }
        }

        #endregion

        #region Public Methods: Source: Controls.IPage


        [PromoteAttribute(true)]
        public IList<string> GetAllElementNames()
        {
            return GetAllDynamicElements().Select(de => de.ElementName).ToList();
        }

        /// <summary>
        /// Search the set of all DynamicElements and returns the one that matches the name extracted from the DependencyObject.
        /// </summary>
        /// <returns>If retVal == null, then it most likely is a VisualStateManager for a system control.</returns>
        [PromoteAttribute(true)]
        public System.Windows.DependencyObject GetNamedElement(string name)
        {
            return GetNamedDynamicElement(name);
        }

        [PromoteAttribute(true)]
        public IList<Controls.IPageElement> GetAllElements()
        {
            return GetAllDynamicElements().Cast<Controls.IPageElement>().ToList();
        }

        [PromoteAttribute(true)]
        public IList<String> GetAllControlIds()
        {
            return GetAllControlIds(GetAllDynamicElements());
        }

        [PromoteAttribute(true)]
        public IList<string> GetAllControlIds(IList<Controls.IPageElement> elements)
        {
            // The cast requires every element to be a DynamicElement; any other IPageElement
            // implementation throws InvalidCastException.
            return GetAllControlIds(elements.Cast<DynamicElement>().ToList());
        }

        /// <summary>
        /// Returns a list of all symbol name components of all symbols included in the given input collection of DynamicElement objects.
        /// </summary>
        [PromoteAttribute(false)]
        public IList<String> GetAllControlIds(ICollection<DynamicElement> elements)
        {
            // Null or empty input returns a new empty list instead of throwing.
            if (elements == null || elements.Count == 0)
                return new List<string>();

            // Elements without a ControlId are skipped. Duplicates differing only in case collapse
            // to the first one seen, for example "Pump" and "PUMP" give just "Pump".
            return elements.
                Where(e => e.ControlId != null).
                Select(e => e.ControlId).
                Distinct(StringComparer.OrdinalIgnoreCase).
                ToList();
        }

        [PromoteAttribute(true)]
        public IList<Controls.IPageElement> GetElementsWithControlId(string controlId)
        {
            return GetElementsWithControlId(controlId, false);
        }

        /// <summary>
        /// Retrieves all elements on the page with the name component specified.  Comparison is done ignoring case, and comparing the name of the main component of the symbol.
        /// </summary>
        /// <param name="ignoreVersion">If true, we only look at the base ControlConfigurationID without the version number, which indicates that 
        /// the elements' configurations should map to this generic structure.</param>
	    public IList<Controls.IPageElement> GetElementsWithControlId(string controlId, bool ignoreVersion)
        {
            // This searches every element on the page, including nested ones.
            return GetElementsWithControlId(GetAllDynamicElements(), controlId, ignoreVersion).Cast<Controls.IPageElement>().ToList();
        }

        [PromoteAttribute(true)]
        public IList<Controls.IPageElement> GetElementsWithControlId(IList<Controls.PageElement> elements, string controlId)
        {
            return GetElementsWithControlId(elements, controlId, false);
        }

        [PromoteAttribute(true)]
        public IList<Controls.IPageElement> GetElementsWithControlId(IList<Controls.PageElement> elements, string controlId, bool ignoreVersion)
        {
            return GetElementsWithControlId(
                elements.Cast<DynamicElement>().ToList(), controlId, ignoreVersion).Cast<Controls.IPageElement>().ToList();
        }

        [PromoteAttribute(false)]
        public ICollection<DynamicElement> GetElementsWithControlId(ICollection<DynamicElement> elements, string controlId)
        {
            return GetElementsWithControlId(elements, controlId, false);
        }

        /// <summary>
        /// Searches the given list of PageElements and returns all that has a matching ControlId.
        /// </summary>
        /// <param name="ignoreVersion">If true, we only look at the base ControlConfigurationID without the version number, which indicates that 
        /// the elements' configurations should map to this generic structure.</param>
        [PromoteAttribute(false)]
        public ICollection<DynamicElement> GetElementsWithControlId(ICollection<DynamicElement> elements, string controlId, bool ignoreVersion)
        {
            if (ignoreVersion)
            {
                // With ignoreVersion, both the requested ID and each element's ID are reduced to
                // their unversioned form before comparing, so elements with different versions of
                // one configuration all match.
                var controlIdWithoutVersionNumber = EditableObjectConfig.TrimVersionNumberFromControlID(controlId, true);
                return elements
                    .Where(t => t.ControlId != null && EditableObjectConfig.TrimVersionNumberFromControlID(t.ControlId, true).Equals(controlIdWithoutVersionNumber, StringComparison.CurrentCultureIgnoreCase))
                    .ToList();
            }
            // Like GetAllControlIds, this skips elements whose ControlId is null. The comparison
            // ignores case under the current culture, not ordinally.
            return elements.Where(t => t.ControlId != null && t.ControlId.Equals(controlId, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        [PromoteAttribute(true)]
        public IList<String> GetAllTags()
        {
            return GetAllTags(GetAllDynamicElements());
        }

        [PromoteAttribute(true)]
        public IList<String> GetAllTags(IList<Controls.IPageElement> elements)
        {
            return GetAllTags(elements.Cast<DynamicElement>().ToList());
        }

        /// <summary>
        /// Returns a list of all individual tags on all PreConfigured symbols included
        /// in the given input collection of DynamicElement objects.
        /// </summary>
        public IList<string> GetAllTags(ICollection<DynamicElement> elements)
        {
            if (elements == null || elements.Count == 0)
                return new List<string>();

            // Tags from all elements are flattened into one list, with case-insensitive duplicates
            // removed. An element whose Tags is null would throw here.
            return elements.
                SelectMany(e => e.GetAllTags()).
                Distinct(StringComparer.OrdinalIgnoreCase).
                ToList();
        }

        [PromoteAttribute(true)]
        public IList<Controls.IPageElement> GetElementsWithTags(string tags)
        {
            // By default, an element must carry every requested tag to match.
            return GetElementsWithTags(tags, Controls.TagQueryOptions.MatchAll);
        }

        /// <summary>
        /// Returns a list of all DynamicElements on this tag including all tags that match the list of input tags, possibly including tags that are not exactly matched.
        /// </summary>
        [PromoteAttribute(true)]
        public IList<Controls.IPageElement> GetElementsWithTags(string tags, Controls.TagQueryOptions option)
        {
            return GetElementsWithTags(GetAllDynamicElements(), tags, option).
                Cast<Controls.IPageElement>().ToList();
        }

        #endregion

    }
}
