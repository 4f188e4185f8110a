using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Licensing
{
    /// <summary>
    /// Chooses between the two license count templates for each item in the license list. Anything
    /// that is not a UiLicenseType gets UseTemplate, so a null item never reaches the Permanent
    /// lookup.
    /// </summary>
    public class LicenseCountTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Return the template that shows both the in-use and available licenses.
        /// This template is not used for licenses that cannot be activated after
        /// the initial installation of R_DAS.
        /// </summary>
        public DataTemplate NodeTemplate { get; set; }

        /// <summary>
        /// Return the template that shows only the in-use licenses. This template
        /// is used for licenses that cannot be activated after installation.
        /// </summary>
        public DataTemplate UseTemplate { get; set; }

        /// <summary>
        /// Permanent must hold at least one entry for a real license, since index 0 is read without
        /// a bounds check.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var lic = item as UiLicenseType;
            // If the item isn't a UiLicenseType, use the generic template
            if (lic == null) return UseTemplate;

            // The generic "Use" license has a zero in "TotalValue". The other types only
            // have a "1" there, indicating that no more licenses can be activated
            if (lic.Permanent[0].Value == 0) return UseTemplate;

            return NodeTemplate;
        }
    }
}
