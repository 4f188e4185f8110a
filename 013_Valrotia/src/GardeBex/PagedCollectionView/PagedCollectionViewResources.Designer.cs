namespace GardeBex.PagedCollectionView {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PagedCollectionViewResources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PagedCollectionViewResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GardeBex.PagedCollectionView.PagedCollectionViewResources", typeof(PagedCollectionViewResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CancelEditNotSupported {
            get {
                return ResourceManager.GetString("CancelEditNotSupported", resourceCulture);
            }
        }
        
        internal static string CannotFilter {
            get {
                return ResourceManager.GetString("CannotFilter", resourceCulture);
            }
        }
        
        internal static string ChangingPageSizeNotAllowedDuringAddOrEdit {
            get {
                return ResourceManager.GetString("ChangingPageSizeNotAllowedDuringAddOrEdit", resourceCulture);
            }
        }
        
        internal static string EnumeratorVersionChanged {
            get {
                return ResourceManager.GetString("EnumeratorVersionChanged", resourceCulture);
            }
        }
        
        internal static string IndexOutOfRange {
            get {
                return ResourceManager.GetString("IndexOutOfRange", resourceCulture);
            }
        }
        
        internal static string InvalidEnumArgument {
            get {
                return ResourceManager.GetString("InvalidEnumArgument", resourceCulture);
            }
        }
        
        internal static string InvalidPageSize {
            get {
                return ResourceManager.GetString("InvalidPageSize", resourceCulture);
            }
        }
        
        internal static string NoCheckOrChangeWhenDeferred {
            get {
                return ResourceManager.GetString("NoCheckOrChangeWhenDeferred", resourceCulture);
            }
        }
        
        internal static string OperationNotAllowedDuringAddOrEdit {
            get {
                return ResourceManager.GetString("OperationNotAllowedDuringAddOrEdit", resourceCulture);
            }
        }
        
        internal static string OperationNotAllowedDuringTransaction {
            get {
                return ResourceManager.GetString("OperationNotAllowedDuringTransaction", resourceCulture);
            }
        }
        
        internal static string OperationNotAllowedForView {
            get {
                return ResourceManager.GetString("OperationNotAllowedForView", resourceCulture);
            }
        }
        
        internal static string PropertyNotReadable {
            get {
                return ResourceManager.GetString("PropertyNotReadable", resourceCulture);
            }
        }
        
        internal static string RemoveNotSupported {
            get {
                return ResourceManager.GetString("RemoveNotSupported", resourceCulture);
            }
        }
    }
}
