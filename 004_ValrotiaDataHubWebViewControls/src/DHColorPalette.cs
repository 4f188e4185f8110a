/*
 * Declares the palette control's template contract and defaults. The constructor ties the default
 * style to this type and hooks Loaded. The Design and Run states match the host editor mode names
 * sent to the visual state manager.
 */
namespace Valrotia.DataHubWebView.Controls
{
    using System;
    using Valrotia.DataHubWebView.Controls.Helpers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Represents a control that supports color picking.
    /// </summary>
    [TemplatePart(Name = "PART_ControlImage", Type = typeof(Image))]
    [TemplateVisualState(Name = "Design", GroupName = "RunMode")]
    [TemplateVisualState(Name = "Run", GroupName = "RunMode")]
    public partial class DHColorPalette : 
        Control,
        IEditorThemeColors,
        IEditorColorPalette,
        IHostAware, 
        IHostParameterLabel,
        IControlSizing,
        IControlInitialization,
        IDisposable
    {
        public DHColorPalette()
        {
            DefaultStyleKey = typeof(DHColorPalette);
            // Loaded builds the color collections only when no initialization string was processed
            // first.
            Loaded += DHColorPalette_Loaded;
        }

        #region Class implementation

        /// <summary>
        /// Fallback for both selected colors when SelectedIndex is zero or out of range;
        /// ClearThemeColors also writes it into every theme slot.
        /// </summary>
        private Color DEFAULT_ThemeColor                        = Colors.Black;
        private const int DEFAULT_CustomColorCount              = 16;
        private const int DEFAULT_ThemeColorCount               = 16;

        #endregion
    }
}
