using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Ookii.Dialogs.Wpf;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Cleaner implementation of the SettingsEditor than the one from OPC Data Hub's setup, and adding password editing
    /// </summary>
    public partial class SettingsEditor
    {
        #region DependencyProperty references

        public static readonly DependencyProperty UserDataProperty =
            DependencyProperty.Register("UserData", typeof(object), typeof(SettingsEditor), new PropertyMetadata(null));

        #endregion
    }
}
