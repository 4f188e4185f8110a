using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
	{
#pragma warning disable 414
	public partial class EditCanvas : Canvas, IPage
		{
		#region Type declarations
		/// <summary>
        /// Structure to hold all the properties
        /// of the canvas.  It can be serialized
        /// and written out to a file, and read back
        /// to create a new canvas instance.
		/// </summary>
        public struct CanvasProperties
			{
			#region Constants

			/// <summary>
			/// Positions of each value in the comma-separated string written by ToString; the order
			/// here must match the argument order in ToString.
			/// </summary>
			private const int IDX_Width = 0;
			private const int IDX_Height = 1;
			private const int IDX_BackgroundColor = 2;
			private const int IDX_GridSize = 3;
			private const int IDX_GridLineColor = 4;
			private const int IDX_BackgroundImageSource = 5;
			private const int IDX_BackgroundImageStretch = 6;
			private const int IDX_RunModeBackground = 7;
			/// <summary>
			/// The parsing constructor rejects any string whose value count differs from this.
			/// </summary>
			private const int PROPERTY_COUNT = 8;

            #endregion Constants

			#region Local Variables

			private int m_Width;
			private int m_Height;
			private Color m_BackgroundColor;
			private int m_GridSize;
			private Color m_GridLineColor;
			private string m_BackgroundImageSource;
			private Stretch m_BackgroundImageStretch;
			private RunModeBackground m_RunModeBackground;

			#endregion Local Variables

			#region Public Properties

			/// <summary>
            /// The width of the canvas.
			/// </summary>
			public int Width
				{
                get { return m_Width; }
				}

			/// <summary>
            /// The height of the canvas.
			/// </summary>
			public int Height
				{
                get { return m_Height; }
				}

			/// <summary>
            /// The color of the canvas background.
			/// </summary>
			public Color BackgroundColor
				{
                get { return m_BackgroundColor; }
				}

            /// <summary>
            /// The grid size
            /// </summary>
            public int GridSize
                {
                get { return m_GridSize; }
                }

            /// <summary>
            /// The grid line color
            /// </summary>
            public Color GridLineColor
                {
                get { return m_GridLineColor; }
                }

			/// <summary>
            /// The source of the background image.
			/// </summary>
			public string BackgroundImageSource
				{
				get { return m_BackgroundImageSource; }
				}

			/// <summary>
            /// The stretch value for the background image.
			/// </summary>
            public Stretch BackgroundImageStretch
				{
				get { return m_BackgroundImageStretch; }
				}

            /// <summary>
            /// Choose option for rendering runmode background.
            /// </summary>
            public RunModeBackground RunModeBackground
                {
                get { return m_RunModeBackground; }
                }

			#endregion Public Properties

            #region Construction and Initial State

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="width">width of the page</param>
            /// <param name="height">height of the canvas</param>
            /// <param name="backgroundColor">the background color</param>
            /// <param name="gridSize">the grid size</param>
            /// <param name="gridLineColor">the grid color</param>
            /// <param name="backgroundImageSource">the background image</param>
            /// <param name="backgroundImageStretch">how to stretch the background image</param>
            /// <param name="runModeBackground">what to show in runmode for the background</param>
            public CanvasProperties(int width, int height, Color backgroundColor, int gridSize, Color gridLineColor, string backgroundImageSource, Stretch backgroundImageStretch, RunModeBackground runModeBackground)
                {
                m_Width = width;
                m_Height = height;
                m_BackgroundColor = backgroundColor;
                m_GridSize = gridSize;
                m_GridLineColor = gridLineColor;
                m_BackgroundImageSource = backgroundImageSource;
                m_BackgroundImageStretch = backgroundImageStretch;
                m_RunModeBackground = runModeBackground;
                }

            /// <summary>
            /// Initialize from a property string as produced by ToString.
            /// Invalid strings give the initialization defaults.
            /// </summary>
            public CanvasProperties(string propertyString)
                {
                if (propertyString != null
                    && propertyString.Length > 2
                    && propertyString.StartsWith("{", StringComparison.Ordinal)
                    && propertyString.EndsWith("}", StringComparison.Ordinal))
                    {
                    // Strips the outer braces and splits on every comma; any extra values from a
                    // background image source that contains a comma are joined back into that source.
                    var values = propertyString.Substring(1, propertyString.Length - 2).Split(',');
                    int extraValues = values.Length - PROPERTY_COUNT;
                    if (extraValues > 0)
                        {
                        values = values.Take(IDX_BackgroundImageSource)
                            .Concat(new[] { string.Join(",", values, IDX_BackgroundImageSource, extraValues + 1) })
                            .Concat(values.Skip(IDX_BackgroundImageSource + extraValues + 1))
                            .ToArray();
                        }
                    if (values.Length == PROPERTY_COUNT)
                        {
                        // The parse order follows the && chain; the first failure stops it, and
                        // any fields already written are overwritten by the defaults below.
                        if (int.TryParse(values[IDX_Width], out m_Width)
                            && int.TryParse(values[IDX_Height], out m_Height)
                            && int.TryParse(values[IDX_GridSize], out m_GridSize)
                            && Enum.TryParse(values[IDX_BackgroundImageStretch], out m_BackgroundImageStretch)
                            && Enum.TryParse(values[IDX_RunModeBackground], out m_RunModeBackground))
                            {
                            var colorConverter = new ColorEditorTypeConverter();
                            var tempColor = colorConverter.Convert(values[IDX_BackgroundColor], typeof(Color), null, null);
                            // A null result from the converter means the text was not a colour;
                            // the grid line colour is only tried once the background colour has
                            // converted.
                            if (tempColor != null)
                                {
                                m_BackgroundColor = (Color)tempColor;

                                tempColor = colorConverter.Convert(values[IDX_GridLineColor], typeof(Color), null, null);
                                if (tempColor != null)
                                    {
                                    m_GridLineColor = (Color)tempColor;
                                    // The image source is copied after the split with only the one
                                    // leading separator space removed; an empty entry between two
                                    // commas is accepted as an empty source.
                                    m_BackgroundImageSource = values[IDX_BackgroundImageSource].StartsWith(" ", StringComparison.Ordinal)
                                        ? values[IDX_BackgroundImageSource].Substring(1)
                                        : values[IDX_BackgroundImageSource];

                                    // use a validation method in case the ctor is modified later
                                    if (IsInitialized())
                                        {
                                        return;
                                        }
                                    }
                                }
                            }
                        }
                    }

                // Every failure path, including a null string, ends here, so the struct is always
                // fully assigned on return.
                var msg = string.Format("Unable to initialize CanvasProperties. Invalid PropertyString ({0}).", propertyString);
                Trace.TraceWarning(msg, true);
                // These defaults have zero width, height and grid size, so IsInitialized returns
                // false on a struct built from a bad string.
                m_Width = 0;
                m_Height = 0;
                m_BackgroundColor = Colors.Black;
                m_GridSize = 0;
                m_GridLineColor = Colors.White;
                m_BackgroundImageSource = string.Empty;
                m_BackgroundImageStretch = Stretch.Uniform;
                m_RunModeBackground = RunModeBackground.UseBoth;
                }

            /// <summary>
            /// Validate the properties to determine if initialization should 
            /// be allowed.
            /// </summary>
            /// <returns>
            /// True if the width, height and grid size are all set. False if the properties
            /// are not valid, and they should be set to initialization defaults.
            /// </returns>
            public bool IsInitialized()
                {
                // Only checks for zero, so negative sizes still count as initialized.
                return (Width != 0 && Height != 0 && GridSize != 0);
                }

            #endregion Construcion and Initial State

            #region Custom Methods
            /// <summary>
            /// Get a string representing the instance.
            /// </summary>
            /// <returns>All the properties, comma separated, inside braces.</returns>
            public override string ToString()
                {
                // Fields are joined with ", ", so every value after the first is read back with a
                // leading space; int.TryParse accepts the space, and the parsing constructor removes
                // it from the image source.
                return string.Format("{{{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}}}",
                    m_Width,
                    m_Height,
                    m_BackgroundColor.ToString(),
                    m_GridSize,
                    m_GridLineColor.ToString(),
                    m_BackgroundImageSource,
                    m_BackgroundImageStretch.ToString(),
                    m_RunModeBackground.ToString()
                    );
                }

            #endregion Custom Methods
			}
				
		#endregion Type declarations

		#region IPage Implementation

        [PromoteAttribute(false)]
        public IList<IPageElement> GetElementsWithTags(IList<IPageElement> elements, string tags, TagQueryOptions option)
            {
            // Casts every element to DynamicElement, so an element of another IPageElement type
            // throws InvalidCastException; a null list throws before the inner null check is
            // reached.
            return GetElementsWithTags(elements.Cast<DynamicElement>().ToList(), tags, option).Cast<IPageElement>().ToList();
            }

        [PromoteAttribute(false)]
        public ICollection<DynamicElement> GetElementsWithTags(ICollection<DynamicElement> elements, string tags, TagQueryOptions option)
            {
            if (elements == null || elements.Count == 0)
                {
                // Null or empty input returns a new empty collection rather than null, so callers
                // can enumerate the result directly.
                return new Collection<DynamicElement>();
                }
            
            // An element matches when the query finds any of its tags (for MatchAll, all of the
            // queried tags).
            return elements.Where(de => de.GetMatchingTags(tags, option).Count > 0).ToList();
            }

        [PromoteAttribute(true)]
        public IPageElementParameter GetParameter(string parameterExpression)
            {
            return Parameter.GetParameter(this, null, parameterExpression);
            }

        [PromoteAttribute(true)]
        public IPageProperty GetPageProperty(string propertyExpression)
            {
            // Without a current interface layout there are no page properties, and null is
            // returned.
            if (null != m_CurrentInterfaceLayout)
                {
                return m_CurrentInterfaceLayout.GetPageProperty(propertyExpression);
                }

            return null;
            }

        [PromoteAttribute(true)]
        public IPageElementParameter GetParameter(IPageElement defaultElement, string parameterExpression)
            {
            return Parameter.GetParameter(this, defaultElement, parameterExpression);
            }

        /// <summary>
        /// Get a string identifying the target platforms.
        /// </summary>
        [PromoteAttribute(true)]
        public string TargetPlatforms
            {
            get
                {
                // Null with no layout, which is distinct from a layout that supports no platforms.
                if (null == m_CurrentInterfaceLayout)
                    {
                    return null;
                    }

                return InterfaceLayoutPlatform.PlatformSupportToString(m_CurrentInterfaceLayout.PlatformSupport);
                }
            }
        #endregion IPage Implementation

        #region Custom Methods

        /// <summary>
        /// Get a string naming the page.
        /// </summary>
        public override string ToString()
            {
            // An unnamed page shows as "new [Page]", a named one as "Name [Page]".
            return string.Format("{0} [{1}]", string.IsNullOrEmpty(PageName) ? "new" : PageName, "Page");
            }

        // Returns true if we should hide the handles for a selected item.
        bool ShouldHandlesBeHidden(DynamicElement de)
            {
            return ShouldGrabHandlesOnChildrenBeHidden(de.ParentDynamicElement);
            }

        /// <summary>
        /// Only the first selected element is compared; m_SelectedElements must not be empty, or
        /// First throws.
        /// </summary>
        bool IsJustSelected(DynamicElement de)
            {
            return (de.ParentDynamicElement == m_SelectedElements.First().ParentDynamicElement);
            }

        #endregion Custom Methods
        }
#pragma warning restore 414
	}
