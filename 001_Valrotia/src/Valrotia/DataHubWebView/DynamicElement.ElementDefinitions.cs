/*
 * Keeps a static cache of element definitions keyed by a name that may have ':'-separated parts,
 * where each entry holds a configuration prototype, cached XAML text, a requested flag and a list
 * of DynamicElement instances waiting for that XAML. Lookups try the exact key first and then
 * match on the last ':' segment, so the config and XAML accessors accept either the full key or
 * its short final name. When new XAML text is stored through CacheElementDefinition, the entry's
 * waiting elements are told to load their control. The cache can be emptied as a whole, have
 * single entries removed, or have only their XAML dropped. Each element also builds its own
 * adornment visuals: a left status icon, a right data-binding icon and an outline rectangle,
 * themed from application resources.
 */
namespace Valrotia.DataHubWebView {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Resources;
    using System.Windows.Shapes;


    using Valrotia.DataHubWebView;
    using Valrotia.DataHubWebView.Controls;
    using Valrotia.DataHubWebView.Diagnostics;
    using Valrotia.DataHubWebView.Resources;


    public partial class DynamicElement : PageElement {

        /// <summary>
        /// Removes the entry keyed by ec.ControlID, which is assumed to be the same key the cache
        /// uses. A null config, a cache that does not exist yet, or an unknown ID is silently
        /// ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void          RemoveControlFromList( EditableObjectConfig ec ) {
                                        {
                                            if( ec != null ) {
                                                if( m_AllControlConfigs != null ) {
                                                    if( m_AllControlConfigs.ContainsKey( ec.ControlID ) ) {
                                                        m_AllControlConfigs.Remove( ec.ControlID );
                                                    }
                                                }
                                            }
                                        }
        } //..........................RemoveControlFromList( EditableObjectConfig ec )

        /// <summary>
        /// Returns a deferred query over the live dictionary. Enumerating it after the cache has
        /// changed reflects the new contents, and changing the cache during enumeration throws.
        /// Results are sorted by Category (the control type), then by ControlName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IOrderedEnumerable<EditableObjectConfig>
                                    GetControls() {
                                            {return m_AllControlConfigs.Values.Select(o=>o.Config).OrderBy(o=>o.Category).ThenBy(o=>o.ControlName);
                                            }
        } //.............................GetControls()

        /// <summary>
        /// True only when a definition is found, by full key or by last segment, and that
        /// definition has a config prototype. A definition whose Config is null counts as absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool          HasConfigPrototype( string ecfullname ) {
                                        {
                                            ElementDefinition   ed  = LookupElementDefinition(ecfullname);
                                            return (ed!=null)&&(ed.Config!=null);
                                        }
        } //.............................HasConfigPrototype()

        /// <summary>
        /// Returns the config prototype, or null when no definition matches. A null result does not
        /// tell a missing definition apart from one with no Config; HasConfigPrototype is the check
        /// that covers both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EditableObjectConfig     LookupCachedElement( string ecfullname ) {
                                            ElementDefinition   ed  = LookupElementDefinition(ecfullname);
                                            if( ed != null )
                                                return ed.Config;
                                            else
                                                return null;
        } //.............................LookupCachedElement( string type )

        /// <summary>
        /// Returns the cached XAML text, or null when nothing matches or the XAML was never stored
        /// or was cleared. After ClearElementDefinitionFromCache the entry still exists, so
        /// HasConfigPrototype can be true while this returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string        LookupXamlDefinition( string ecfullname ) {
                                            ElementDefinition   ed  = LookupElementDefinition(ecfullname);
                                            if( ed != null )
                                                return ed.XamlCache;
                                            else
                                                return null;
        } //............................LookupDefinition( string type )

        /// <summary>
        /// Central lookup used by the three public accessors above. The name is passed to
        /// ContainsKey, so it must not be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ElementDefinition    LookupElementDefinition( string ecfullname ) {
                                            ElementDefinition   ed      = null;
                                            if( m_AllControlConfigs.ContainsKey( ecfullname ) ) {
                                                ed = m_AllControlConfigs[ecfullname];
                                            } else {
                                                // Fallback when the exact key is missing: a linear
                                                // scan comparing the last ':' segment of each key.
                                                // For example, "Charts:Pie" is found by "Pie". If
                                                // several keys share that last segment, the first
                                                // one in dictionary enumeration order wins.
                                                foreach( var key in m_AllControlConfigs.Keys ) {
                                                    string[]    names   = key.Split(':');
                                                    // CompareTo is a culture-sensitive comparison,
                                                    // unlike the exact-key match above. A key with no
                                                    // ':' splits into a single segment, which is the
                                                    // whole key.
                                                    if( names.Length > 0 && names[names.Length-1].CompareTo( ecfullname ) == 0 ) {
                                                        ed = m_AllControlConfigs[key];
                                                        break;
                                                    }
                                                }
                                            }
                                            return ed;

        } //.............................LookupElementDefinitionByType( string type )

        /// <summary>
        /// Per-instance lookup in m_IDs, which maps an id to the collection of objects registered
        /// under it. Returns null rather than an empty collection when the id is unknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableCollection<DependencyObject>
                                    LookupID( string id ) {
                                            if( m_IDs.ContainsKey(id) ) {
                                                return m_IDs[id];
                                            } else {
                                                return null;
                                            }
        } //............................LookupByID(string id)

        /// <summary>
        /// Clears the existing dictionary in place instead of replacing it. Deferred queries from
        /// GetControls, and any other holders of the same instance, therefore see the empty cache.
        /// A new dictionary is only created when none exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void          ClearElementDefinitionCache() {
                                            {if( m_AllControlConfigs == null ) {
                                                m_AllControlConfigs = new Dictionary<string,ElementDefinition>();
                                            } else {
                                                m_AllControlConfigs.Clear();
                                            }
                                            }
        } //.............................ClearElementDefinitionCache()

        /// <summary>
        /// Only drops the XAML text. The entry, its Config, its waiting list and its XamlRequested
        /// flag stay as they are. Unknown names are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void           ClearElementDefinitionFromCache( string name )  {
                                        {if( m_AllControlConfigs.ContainsKey( name ) ) {
                                            m_AllControlConfigs[name].XamlCache = null;
                                        }
                                        }
        } //............................ClearElementDefinitionFromCache( string fullname ) 

        /// <summary>
        /// Stores XAML text for an entry that must already be in the cache and then wakes its
        /// waiting elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void                 CacheElementDefinition( string name, string definition ) {
                                            {
                                                // An empty or null name is only traced as a warning
                                                // and returns without storing anything.
                                                if( string.IsNullOrEmpty( name ) ) {
                                                    Trace.TraceWarning( "Name argument should not be null.", true );
                                                    return;
                                                } else {
                                                    if( !m_AllControlConfigs.ContainsKey( name ) ) {
                                                        // An unknown name throws rather than creating an
                                                        // entry, so the definition has to be registered
                                                        // before its XAML arrives.
                                                        throw new Exception( String.Format( "Element '{0}' not found in cache.", name ) );
                                                    } else {
                                                        ElementDefinition   needdef = m_AllControlConfigs[name];
                                                        // Text equal to what is already cached is skipped
                                                        // entirely, and waiting elements are not reprocessed
                                                        // in that case. A null definition over a null cache
                                                        // still takes this branch. It then stores null and
                                                        // runs the waiting list.
                                                        if( needdef.XamlCache == null || !needdef.XamlCache.Equals(definition) ) {
                                                            Trace.TraceInformation( String.Format( "Caching '{0}' ElementDefinition.", name ), true );
                                                            // The write and the reset of XamlRequested happen
                                                            // together under the dictionary lock. The reset
                                                            // marks that the request is no longer outstanding.
                                                            lock( m_AllControlConfigs )
                                                            {
                                                                needdef.XamlCache       = definition;
                                                                needdef.XamlRequested   = false;
                                                            }
                                                            // Runs after the lock is released, so the
                                                            // LoadMyControl calls do not execute while the lock
                                                            // is held.
                                                            ProcessXamlWaitingList(needdef);
                                                        }
                                                    }
                                                }
                                            }
        } //............................CacheElementDefinition( string name, ElementDefinition ced ) 

        /// <summary>
        /// Calls LoadMyControl on every element queued for this definition. A null or empty waiting
        /// list does nothing. The list itself is not cleared here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void                 ProcessXamlWaitingList( ElementDefinition ed ) {
                                            if( ed.WaitingList != null && ed.WaitingList.Values.Count > 0 ) {
                                                // Copies the waiting elements first. This lets a
                                                // LoadMyControl call change ed.WaitingList without
                                                // invalidating the enumeration, since a Dictionary
                                                // changed during a foreach throws.
                                                List<DynamicElement>    list    = new List<DynamicElement>();
                                                foreach( DynamicElement cur in ed.WaitingList.Values ) { list.Add(cur); }
                                                foreach( DynamicElement ci in list ) { ci.LoadMyControl();  }
                                            }
        } //............................ProcessXamlWaitingList(ElementDefinition ed)
        #region Element adornments 

                                        /// <summary>
                                        /// Creates this element's adornment visuals, keeps
                                        /// references to them in properties, and adds them as
                                        /// children. All three start collapsed; SetAdorningIcon and
                                        /// SetAdorningRectangle change them later.
                                        /// </summary>
                                        [MethodImpl(MethodImplOptions.NoInlining)]
                                        void AddElementAdornments() {
                                            {
                                            var     icon    = new Image         { 
                                                                                Visibility  = Visibility.Collapsed, 
                                                                                IsHitTestVisible = false, 
                                                                                HorizontalAlignment=HorizontalAlignment.Left };

                                            // The -1 margin lets the rectangle extend one unit
                                            // past the element on every side. Stretch.Fill sizes
                                            // it to the element's area, and Stroke stays null
                                            // until a style sets it, so it shows nothing at first.
                                            var     adorner = new Rectangle     { 
                                                                                Visibility  = Visibility.Collapsed, 
                                                                                IsHitTestVisible = false, 
                                                                                Margin = new Thickness(-1.0), 
                                                                                StrokeLineJoin = PenLineJoin.Round, 
                                                                                StrokeEndLineCap = PenLineCap.Round, 
                                                                                Fill = new SolidColorBrush(Colors.Transparent), 
                                                                                Stroke = null, 
                                                                                RadiusX = 0.0, 
                                                                                RadiusY = 0.0,
                                                                                Stretch=Stretch.Fill, StrokeThickness=2, 
                                                                                StrokeDashCap=PenLineCap.Round};

                                            // The status icon sits 16 by 16 at the bottom left,
                                            // with a 1 unit margin.
                                            icon.VerticalAlignment = VerticalAlignment.Bottom; icon.Margin = new Thickness(1); icon.Height=icon.Width=16.0f;
                                            // The shadow values come from application resources
                                            // and are cast directly. A missing
                                            // "ThemeShadowOpacity" or "ThemeShadowColor", or a
                                            // value of the wrong type, throws here.
                                            AdorningIconEffect = new DropShadowEffect( ) { 
                                                                                    Opacity = (double) Application.Current.Resources["ThemeShadowOpacity"], 
                                                                                    Color = (Color) Application.Current.Resources["ThemeShadowColor"] };
                                            icon.Effect = AdorningIconEffect;

                                            AdorningIcon = icon;
                                            AdorningRectangle = adorner;

                                            // Unlike the status icon, the data-binding icon is
                                            // hit-testable, so it can receive mouse input. It sits
                                            // at the bottom right.
                                            var     dbIcon  = new Image         { 
                                                                                Visibility  = Visibility.Collapsed, 
                                                                                IsHitTestVisible = true,
                                                                                HorizontalAlignment=HorizontalAlignment.Right };
                                            dbIcon.VerticalAlignment = VerticalAlignment.Bottom; dbIcon.Margin = new Thickness(1); dbIcon.Height=dbIcon.Width=16.0f;
                                            DataBindingIconEffect = new DropShadowEffect( ) { 
                                                                                    Opacity = (double) Application.Current.Resources["ThemeShadowOpacity"], 
                                                                                    Color = (Color) Application.Current.Resources["ThemeShadowColor"] };
                                            dbIcon.Effect = DataBindingIconEffect;

                                            DataBindingIcon = dbIcon;
                                            // The three visuals are added after any existing
                                            // children, in this order. With equal ZIndex in a
                                            // panel, the rectangle renders above both icons and
                                            // the status icon above the data-binding icon.
                                            Children.Add(DataBindingIcon);
                                            Children.Add(AdorningIcon);
                                            Children.Add(AdorningRectangle);
                                            }
        } //............................AddElementAdornments()

                                        /// <summary>
                                        /// Resets both the status icon and the outline rectangle to
                                        /// AdornmentStyle.None, passing no icon image. The
                                        /// data-binding icon is left unchanged.
                                        /// </summary>
                                        [MethodImpl(MethodImplOptions.NoInlining)]
                                        public void ClearAdorningIconAndRectangle() {
                                            SetAdorningIcon(AdornmentStyle.None, null);
                                            SetAdorningRectangle(AdornmentStyle.None);
        } //............................ClearAdorningIconAndRectangle() 
        #endregion
    } // DynamicElement
} // Valrotia.DataHubWebView
