using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Valrotia
{
    public class InvisibleForm : Control
    {
        /// <summary>
        /// Empty override drops every Show or Visible change, so the control stays hidden.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetVisibleCore(bool value) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InvisibleForm() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InvisibleForm(string title) { }
    }
}
