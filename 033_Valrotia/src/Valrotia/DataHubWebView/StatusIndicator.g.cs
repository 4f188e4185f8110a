#pragma warning disable 1591

namespace Valrotia.DataHubWebView {
    
    
    /// <summary>
    /// StatusIndicator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class StatusIndicator : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #pragma warning disable 1591
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.Image StatusIndicatorImage;
        
        #line default
        #line hidden
        
        
        #line 82 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.Grid ToolTipGrid;
        
        #line default
        #line hidden
        
        
        #line 86 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.StackPanel ToolTipHeaderStackPanel;
        
        #line default
        #line hidden
        
        
        #line 88 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.Image ToolTipHeaderImage;
        
        #line default
        #line hidden
        
        
        #line 92 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.TextBlock ToolTipHeaderTextBlock;
        
        #line default
        #line hidden
        
        
        #line 100 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.StackPanel ToolTipRow1StackPanel;
        
        #line default
        #line hidden
        
        
        #line 102 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.Image ToolTipRow1Image;
        
        #line default
        #line hidden
        
        
        #line 106 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.TextBlock ToolTipRow1TextBlock;
        
        #line default
        #line hidden
        
        
        #line 114 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.StackPanel ToolTipRow2StackPanel;
        
        #line default
        #line hidden
        
        
        #line 116 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.Image ToolTipRow2Image;
        
        #line default
        #line hidden
        
        
        #line 120 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.TextBlock ToolTipRow2TextBlock;
        
        #line default
        #line hidden
        
        
        #line 128 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.StackPanel ToolTipRow3StackPanel;
        
        #line default
        #line hidden
        
        
        #line 130 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.Image ToolTipRow3Image;
        
        #line default
        #line hidden
        
        
        #line 134 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.TextBlock ToolTipRow3TextBlock;
        
        #line default
        #line hidden
        
        
        #line 142 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.StackPanel ToolTipRow4StackPanel;
        
        #line default
        #line hidden
        
        
        #line 144 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.Image ToolTipRow4Image;
        
        #line default
        #line hidden
        
        
        #line 148 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.TextBlock ToolTipRow4TextBlock;
        
        #line default
        #line hidden
        
        
        #line 156 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.StackPanel ToolTipRow5StackPanel;
        
        #line default
        #line hidden
        
        
        #line 158 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.Image ToolTipRow5Image;
        
        #line default
        #line hidden
        
        
        #line 162 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.TextBlock ToolTipRow5TextBlock;
        
        #line default
        #line hidden
        
        
        #line 170 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.StackPanel ToolTipRow6StackPanel;
        
        #line default
        #line hidden
        
        
        #line 172 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.Image ToolTipRow6Image;
        
        #line default
        #line hidden
        
        
        #line 176 "..\..\StatusIndicator.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="Reliant on MSBUILD PresentationBuildTasks")]
        internal System.Windows.Controls.TextBlock ToolTipRow6TextBlock;
        
        #line default
        #line hidden
        
        #pragma warning restore 1591

        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/DataHubWebView;component/statusindicator.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\StatusIndicator.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.StatusIndicatorImage = ((System.Windows.Controls.Image)(target));
            return;
            case 2:
            this.ToolTipGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.ToolTipHeaderStackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 4:
            this.ToolTipHeaderImage = ((System.Windows.Controls.Image)(target));
            return;
            case 5:
            this.ToolTipHeaderTextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.ToolTipRow1StackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 7:
            this.ToolTipRow1Image = ((System.Windows.Controls.Image)(target));
            return;
            case 8:
            this.ToolTipRow1TextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            this.ToolTipRow2StackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 10:
            this.ToolTipRow2Image = ((System.Windows.Controls.Image)(target));
            return;
            case 11:
            this.ToolTipRow2TextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 12:
            this.ToolTipRow3StackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 13:
            this.ToolTipRow3Image = ((System.Windows.Controls.Image)(target));
            return;
            case 14:
            this.ToolTipRow3TextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 15:
            this.ToolTipRow4StackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 16:
            this.ToolTipRow4Image = ((System.Windows.Controls.Image)(target));
            return;
            case 17:
            this.ToolTipRow4TextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 18:
            this.ToolTipRow5StackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 19:
            this.ToolTipRow5Image = ((System.Windows.Controls.Image)(target));
            return;
            case 20:
            this.ToolTipRow5TextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 21:
            this.ToolTipRow6StackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 22:
            this.ToolTipRow6Image = ((System.Windows.Controls.Image)(target));
            return;
            case 23:
            this.ToolTipRow6TextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
