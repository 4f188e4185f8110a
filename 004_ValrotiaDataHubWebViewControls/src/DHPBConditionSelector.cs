/*
 * A control derived from DHPBBase with no properties of its own. After the base template is
 * applied, it only loads the icon under the key PBConditionSelector, and its output update does
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHPBConditionSelector : DHPBBase
    {
        public DHPBConditionSelector()
            : base()
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Update the Image
            this.PART_ControlImage.Source = ImageHelper.CreateBitmapImage(this.PART_ControlImage, GetIconUri("PBConditionSelector"));
        }

        protected override void UpdateOutputValues()
        {
            // Not needed -- 
        }
    }
}
