using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RemoteConfig.OpcUa
{
    /// <summary>
    /// Interaction logic for OpcUaManageCertificatesDialog.xaml
    /// </summary>
    public partial class OpcUaManageCertificatesDialog : PersistentWindow, INotifyPropertyChanged
    {
        private UiConfig UiConfig = null;
        private OpcUaApiWrapper FeatureApi = null;
        private OpcUaCertificate _SelectedCertificate = null;
        public OpcUaCertificate SelectedCertificate { get => _SelectedCertificate; set { if (Equals(_SelectedCertificate, value)) return; _SelectedCertificate = value; OnPropertyChanged(); } }
        private OpcUaCertificateStore _SelectedStore = null;
        public OpcUaCertificateStore SelectedStore { get => _SelectedStore; set { if (Equals(_SelectedStore, value)) return; _SelectedStore = value; OnPropertyChanged(); } }
        private CertificateFilter _CertFilter = null;
        public CertificateFilter CertFilter { get => _CertFilter; set { if (Equals(_CertFilter, value)) return; _CertFilter = value; OnPropertyChanged(); } }
        private OpcUaCertificateStoreResponse OriginalStoreResponse = null;

        public override string TranslationDomain => "opcua";

        public OpcUaManageCertificatesDialog()
        {
            InitializeComponent();
            CertFilter = new CertificateFilter();
            CertFilter.PropertyChanged += CertFilter_PropertyChanged;
            // Must be subscribed before SetDataContext sets SelectedStore, or the filter isn't
            // attached to the first store's view.
            this.PropertyChanged += OpcUaManageCertificatesDialog_PropertyChanged;
            SetWindowConfiguration("OpcUaManageCertificatesDialogPosition");
        }

        /// <summary>
        /// The certificate list is bound to SelectedStore.Certificates, so each store change gives
        /// the list a new default view that needs the filter again.
        /// </summary>
        private void OpcUaManageCertificatesDialog_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedStore))
            {
                // The Source of the List View gets set each time you login to the OPC UA Page regardless of if it needs
                // adjusting.  When this happens, the View is recreated but the filter gets lost.
                // This PropertyChanged for SelectedStore trigger gets called every time that happens and lets us
                // assign the filter back where we need it without an explicit call at every login for it
                // Checking for null just for safety, but Default will be a singleton for all controls of the same type it seems
                var collectionView = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(LVCertificates.ItemsSource);
                if (collectionView != null)
                {
                    collectionView.Filter = CertificateFilterCallback;
                }
            }
        }

        /// <summary>
        /// Any change to a filter field re-runs the filter over the current store's list.
        /// </summary>
        private void CertFilter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ApplyFilterToCertificateList();
        }

        /// <summary>
        /// Requires at least one store whose type isn't "Windows"; Stores[0] throws otherwise.
        /// Calling it again resets the selection to the first store.
        /// </summary>
        public void SetDataContext(UiConfig uiConfig, OpcUaApiWrapper featureApi, OpcUaCertificateStoreResponse storeResponse)
        {
            UiConfig = uiConfig;
            FeatureApi = featureApi;

            // Windows stores are dropped before the copy below, so OriginalStoreResponse.Stores
            // lines up by index with the displayed stores.
            storeResponse.Stores = new ObservableCollection<OpcUaCertificateStore>(storeResponse.Stores
                                                                        .Where(x => x.StoreType != "Windows"));

            // The X509 Usage Enhanced Key Usage filtering does not work on the X509Certificate class, but does
            // work for the X509Certificate2 class.  Convert all certificates here to X509Certificate2:
            // https://docs.microsoft.com/en-us/dotnet/api/system.security.cryptography.x509certificates.x509certificate2.x509certificate2?#overloads
            // and https://www.chilkatsoft.com/refdoc/DotNetX509ToCSharpCode.html
            OriginalStoreResponse = storeResponse.Copy();
            foreach (var currentStore in storeResponse.Stores)
            {
                foreach (var currentCertificate in currentStore.Certificates)
                {
                    // Convert.FromBase64String throws FormatException on content that isn't valid
                    // Base64, and that stops the whole load. The list columns read Subject, Issuer
                    // and NotAfter from this object.
                    currentCertificate.Certificate = new X509Certificate2(Convert.FromBase64String(currentCertificate.Base64Content));
                }
            }

            DataContext = storeResponse.Stores;
            SelectedStore = storeResponse.Stores[0];

            TranslateStoreNames();
        }

        /// <summary>
        /// Goes by position: store N on screen takes its untranslated name from
        /// OriginalStoreResponse.Stores[N].
        /// </summary>
        private void TranslateStoreNames()
        {
            int storeCounter = 0;
            foreach (var item in DataContext as ObservableCollection<OpcUaCertificateStore>)
            {
                // If we translate a store name, and then the translation is updated again later (i.e. we change language), then we
                // can't be retranslating a translated name, we must take the original untranslated name from the OriginalStoreResponse
                item.StoreName = _(OriginalStoreResponse.Stores[storeCounter++].StoreName);
            }
        }

        public override void TranslationLocaleChanged()
        {
            // Names are reset before the base call, so anything it refreshes sees the new
            // language.
            TranslateStoreNames();
            base.TranslationLocaleChanged();
        }

        /// <summary>
        /// Keeps the current selection if that store still exists after the reload. Otherwise the
        /// first store stays selected.
        /// </summary>
        private async void RefreshCertificateLists()
        {
            var response = await UiConfig.MakeApiCall(async () => await FeatureApi.GetCertificateStoresAsync());
            if (response != null && response.Code == ErrorCode.None)
            {
                string currentStore = null;
                if (SelectedStore != null)
                {
                    // The name is captured before SetDataContext replaces the stores. It is
                    // already translated, and so are the new names it is matched against.
                    currentStore = SelectedStore.StoreName;
                }
                SetDataContext(UiConfig, FeatureApi, response);
                if (!string.IsNullOrEmpty(currentStore))
                {
                    var foundStore = response.Stores.FirstOrDefault(s => s.StoreName == currentStore);
                    if (foundStore != null)
                    {
                        SelectedStore = foundStore;
                    }
                }
            }
        }

        /// <summary>
        /// The certificate list's filter: a certificate shows when its subject holds the Name text,
        /// its alternative names (or subject) the Domains text and its issuer the IssuerName text,
        /// and, when any type box is checked, it is of a checked type; with HasPrivateKey only
        /// certificates with a private key show.
        /// </summary>
        private bool CertificateFilterCallback(object item)
        {
            var cert = (item as OpcUaCertificate)?.Certificate as X509Certificate2;
            if (cert == null || CertFilter == null)
            {
                return true;
            }
            bool Holds(string text, string part) => string.IsNullOrEmpty(part) || (text ?? "").IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
            string altNames = cert.Extensions.Cast<X509Extension>().Where(x => x.Oid.Value == "2.5.29.17").Select(x => new AsnEncodedData(x.Oid, x.RawData).Format(false)).FirstOrDefault() ?? cert.Subject;
            if (!Holds(cert.Subject, CertFilter.Name) || !Holds(altNames, CertFilter.Domains) || !Holds(cert.Issuer, CertFilter.IssuerName))
            {
                return false;
            }
            if (CertFilter.HasPrivateKey && !cert.HasPrivateKey)
            {
                return false;
            }
            bool isCA = cert.Extensions.OfType<X509BasicConstraintsExtension>().Any(x => x.CertificateAuthority);
            bool selfSigned = cert.Subject == cert.Issuer;
            if (CertFilter.CertTypeApplication || CertFilter.CertTypeCA || CertFilter.CertTypeSelfSigned || CertFilter.CertTypeIssuedByCA)
            {
                return (CertFilter.CertTypeApplication && !isCA) || (CertFilter.CertTypeCA && isCA)
                    || (CertFilter.CertTypeSelfSigned && selfSigned) || (CertFilter.CertTypeIssuedByCA && !selfSigned);
            }
            return true;
        }

        private void ApplyFilterToCertificateList()
        {
            // The Source of the List View gets set each time you login to the OPC UA Page regardless of if it needs
            // adjusting.  When this happens, the View is recreated but the filter gets lost.
            // For now it will get reapplied because we always Refresh the view, but if that changes we will have to explicitly set the Filter
            // when the items source of the ListView gets changed
            System.Windows.Data.CollectionViewSource.GetDefaultView(LVCertificates.ItemsSource).Refresh();
        }

        /// <summary>
        /// The message is not shown; failures are left to MakeApiCall.
        /// </summary>
        private void RefreshOnSuccess(ErrorCode errorCode, string message)
        {
            if (errorCode == ErrorCode.None)
            {
                RefreshCertificateLists();
            }
        }

        #region Action Handlers

        private void BViewCert_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCertificate != null && SelectedCertificate.Certificate != null)
            {
                (new OpcUaViewCertificateDialog(SelectedCertificate.Certificate as X509Certificate2, false) { UiConfig = UiConfig }).ShowDialog();
            }
        }

        private async void BDeleteCert_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCertificate != null && SelectedCertificate.Certificate != null)
            {
                // Delete and Reject ask for confirmation, but Accept runs at once.
                if (MessageBox.Show(_("Are you sure you want to delete the certificates from the store?"), _("Delete Certificate"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    var response = await UiConfig.MakeApiCall(async () => await FeatureApi.DeleteCertificateAsync(
                        new OpcUaCertificateResponse(ErrorCode.None, SelectedCertificate)));

                    if (response != null)
                    {
                        RefreshOnSuccess(response.Code, response.Message);
                    }
                }
            }
        }

        private async void BRejectCert_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCertificate != null && SelectedCertificate.Certificate != null)
            {
                if (MessageBox.Show(_("Are you sure you want to reject the certificates from the store?"), _("Reject Certificate"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    var response = await UiConfig.MakeApiCall(async () => await FeatureApi.RejectCertificateAsync(
                        new OpcUaCertificateResponse(ErrorCode.None, SelectedCertificate)));

                    if (response != null)
                    {
                        RefreshOnSuccess(response.Code, response.Message);
                    }
                }
            }
        }

        private async void BAcceptCert_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCertificate != null && SelectedCertificate.Certificate != null)
            {
                var response = await UiConfig.MakeApiCall(async () => await FeatureApi.AcceptCertificateAsync(
                    new OpcUaCertificateResponse(ErrorCode.None, SelectedCertificate)));

                if (response != null)
                {
                    RefreshOnSuccess(response.Code, response.Message);
                }
            }
        }

        private async void BImportCert_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled prompt gives null or empty, and nothing is sent.
            var filePath = Utilities.PromptForFileOrFolder("Import Certificate", null, "PEM Certificate Files", "*.pem", false, true);

            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    // CreateFromCertFile throws on a file it can't parse, and the catch below
                    // reports it. Only the raw certificate data is sent, as Base64.
                    var fileContents = System.Convert.ToBase64String(X509Certificate.CreateFromCertFile(filePath).GetRawCertData());
                    OpcUaCertificateResponse request = new OpcUaCertificateResponse(ErrorCode.None,
                        new OpcUaCertificate(fileContents, null, SelectedStore.StoreType, SelectedStore.StorePath));
                    await UiConfig.MakeApiCall(async () => await FeatureApi.ImportCertificateAsync(request));

                    // The list reloads whatever the import call returns.
                    RefreshCertificateLists();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not import certificate.\n\n" + ex.Message, "Certificate", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void LVCertificates_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reuses the View handler, which needs a selected certificate and ignores sender and
            // e.
            BViewCert_Click(sender, e);
        }

        #endregion
    }

    /// <summary>
    /// Holds the filter inputs. Text fields compare ordinally, so a change of case alone still
    /// raises PropertyChanged and re-filters.
    /// </summary>
    public class CertificateFilter : INotifyPropertyChanged
    {
        private string _Name = null;
        public string Name { get => _Name; set { if (string.Equals(_Name, value, StringComparison.Ordinal)) return; _Name = value; OnPropertyChanged(); } }
        private string _Domains = null;
        public string Domains { get => _Domains; set { if (string.Equals(_Domains, value, StringComparison.Ordinal)) return; _Domains = value; OnPropertyChanged(); } }
        private string _IssuerName = null;
        public string IssuerName { get => _IssuerName; set { if (string.Equals(_IssuerName, value, StringComparison.Ordinal)) return; _IssuerName = value; OnPropertyChanged(); } }
        private bool _CertTypeApplication = false;
        public bool CertTypeApplication { get => _CertTypeApplication; set { if (_CertTypeApplication == value) return; _CertTypeApplication = value; OnPropertyChanged(); } }
        private bool _CertTypeCA = false;
        public bool CertTypeCA { get => _CertTypeCA; set { if (_CertTypeCA == value) return; _CertTypeCA = value; OnPropertyChanged(); } }
        private bool _CertTypeSelfSigned = false;
        public bool CertTypeSelfSigned { get => _CertTypeSelfSigned; set { if (_CertTypeSelfSigned == value) return; _CertTypeSelfSigned = value; OnPropertyChanged(); } }
        private bool _CertTypeIssuedByCA = false;
        public bool CertTypeIssuedByCA { get => _CertTypeIssuedByCA; set { if (_CertTypeIssuedByCA == value) return; _CertTypeIssuedByCA = value; OnPropertyChanged(); } }
        private bool _HasPrivateKey = false;
        public bool HasPrivateKey { get => _HasPrivateKey; set { if (_HasPrivateKey == value) return; _HasPrivateKey = value; OnPropertyChanged(); } }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Copying the handler first means an unsubscribe between the null check and the call
            // can't cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
