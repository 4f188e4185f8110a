/*
 * Lists X.509 certificates from an OPC UA certificate store, or from a given collection, one row
 * per certificate with name, thumbprint, type, private-key state, domains, URI, expiry date and
 * issuer. Initialize reads the certificates through the store or through MainThread.Current and
 * adds rows with the inherited AddItem. UpdateItem fills a row's cells, and a snapshot of the
 * loaded rows in m_items lets SetFilter hide and restore rows without reloading. View, delete and
 * import act on the store through MainThread.Current, while the Accept, Reject and Global Accept
 * menu items only raise events. Every change to the store is followed by a reload from m_storeId
 * and the UpdatedCertificateStatus event, so Initialize with a store id must run before those
 * actions.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;
using Opc.Ua.Configuration;
using Opc.Ua.Client.Controls;

#endregion

namespace Plugin_OPCUA {
	/// <summary>
	/// Displays a list of certificates
	/// </summary>
	public partial class CertificateListCtrl : BaseListCtrl {
		#region ExistsCertificateInAnotherStoreCallback Delegate
		/// <summary>
		/// Callback to Check if the certificate with same thumbprint exists in other certificate stores.
		/// </summary>
		public delegate bool ExistsCertificateInAnotherStoreCallback(string currentStoreType, string currentStorePath, X509Certificate2 certificate, out IList<string> storeNames, out IList<CertificateStoreId> otherStoreIds);
		#endregion

		#region Private Constants
		/// <summary>
		/// Registry name under which LoadColumnWidth and SaveColumnWidth keep the column widths.
		/// </summary>
		private const string widthsRegistryName = "opcua_cert_viewlist_widths";
		#endregion

		#region Private Fields
		/// <summary>
		/// The store being shown. Only Initialize(id, thumbprints) sets it; view, delete, import,
		/// accept, reject, the private-key check in UpdateItem and every reload read it.
		/// </summary>
		private CertificateStoreIdentifier m_storeId;
		/// <summary>
		/// Collection given to Initialize(certificates), kept as it was passed.
		/// </summary>
		private CertificateIdentifierCollection m_certificates;
		/// <summary>
		/// Thumbprint list from the last store initialization, reused when a failed delete reloads
		/// the same selection.
		/// </summary>
		private IList<string> m_thumbprints;
		/// <summary>
		/// Every row loaded by the last Initialize, shown or hidden; SetFilter works from this list
		/// so filtered-out rows can be added back without reading the store again.
		/// </summary>
		private List<ListViewItem> m_items;
		/// <summary>
		/// Sorter shared by column clicks and by the sort icon set after each reload.
		/// </summary>
		private ListViewItemComparer m_listViewItemSorter;
		private CertificateStore m_trustedSecondaryCertificateStore;
		#endregion

		#region Public Events
		/// <summary>
		/// Accepted, GlobalAccepted and Rejected are raised by the matching menu items with null
		/// EventArgs, and carry no certificate; handlers read the selection, for example through
		/// SelectedCertificate.
		/// </summary>
		public event EventHandler Accepted;
		public event EventHandler GlobalAccepted;
		public event EventHandler Rejected;
		/// <summary>
		/// Raised after delete, import, accept or reject has changed the store and the list has
		/// been reloaded.
		/// </summary>
		public event EventHandler UpdatedCertificateStatus;
		/// <summary>
		/// Raised when Delete is pressed in the list; the control does not delete anything itself
		/// on that key.
		/// </summary>
		public event EventHandler Deleted;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes the contrll.
		/// </summary>
		public CertificateListCtrl() {
			// Must run first, because it creates the menu items whose texts are set next.
			InitializeComponent();

			// Texts go through _, whose translation source depends on the calling thread.
			ImportMI.Text = _("Import...");
			ViewMI.Text = _("View...");
			DeleteMI.Text = _("Delete");
			RejectMI.Text = _("Reject");
			AcceptMI.Text = _("Accept");
			GlobalAcceptMI.Text = _("Global Accept");

			// Eight columns, in the order UpdateItem fills SubItems 0 to 7; the sorter's
			// ColumnModes below follow the same order.
			SetColumns(new object[][] {
				new object[] { _("Name"),          HorizontalAlignment.Left, null },
				new object[] { _("Thumbprint"),    HorizontalAlignment.Left, null },
				new object[] { _("Type"),          HorizontalAlignment.Left, null },
				new object[] { _("Private Key"),   HorizontalAlignment.Left, null },
				new object[] { _("Domains"),       HorizontalAlignment.Left, null },
				new object[] { _("Uri "),          HorizontalAlignment.Left, null },
				new object[] { _("Valid Until"),   HorizontalAlignment.Left, null },
				new object[] { _("Issuer Name"),   HorizontalAlignment.Left, null },
			});

			ItemsLV.ColumnClick += new ColumnClickEventHandler(ItemsLV_ColumnClick);

			this.m_listViewItemSorter = new ListViewItemComparer();
			// One mode per column: only column 6, Valid Until, uses DateTime mode; the other seven
			// compare as strings.
			this.m_listViewItemSorter.ColumnModes = new[] { ListViewItemComparer.ComparerMode.String, ListViewItemComparer.ComparerMode.String, ListViewItemComparer.ComparerMode.String, ListViewItemComparer.ComparerMode.String,
															ListViewItemComparer.ComparerMode.String, ListViewItemComparer.ComparerMode.String, ListViewItemComparer.ComparerMode.DateTime, ListViewItemComparer.ComparerMode.String};
			this.ItemsLV.ListViewItemSorter = this.m_listViewItemSorter;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Gets or sets the certificate validator for the application.
		/// </summary>
		public CertificateValidator CertificateValidator { get; set; }

		/// <summary>
		/// Gets or sets the server certificate used by the application.
		/// </summary>
		public X509Certificate2 ApplicationCertificate { get; set; }

		/// <summary>
		/// Gets or sets the configuration used to validate the certificate.
		/// </summary>
		public ApplicationConfiguration ApplicationConfiguration { get; set; }

		/// <summary>
		/// Gets or sets the certificate type.
		/// </summary>
		public SecurityStoreType SecurityStoreType { get; set; }

		/// <summary>
		/// The number of selected items.
		/// </summary>
		public int SelectedCount { get { return ItemsLV.SelectedItems.Count; } }

		/// <summary>
		/// The currently selected certificate.
		/// </summary>
		public X509Certificate2 SelectedCertificate { get { return SelectedTag as X509Certificate2; } }

		/// <summary>
		/// Reflects the snapshot of loaded rows, not the filtered view, so a filter that hides
		/// every row still reports a non-empty store; true before any load.
		/// </summary>
		public bool IsEmptyStore {
			get {
				if (m_items == null || m_items.Count == 0) return true;
				return false;
			}
		}

		/// <summary>
		/// Optional; import consults it to warn about the same certificate in other stores. When it
		/// is null, import asks nothing and passes no other store ids.
		/// </summary>
		public ExistsCertificateInAnotherStoreCallback ExistsCertificateInAnotherStore { get; set; }

		/// <summary>
		/// Sets the trusted secondary certificate store.
		/// </summary>
		/// <param name="trustedSecondaryCertificateStore">Trusted secondary certificate store.</param>
		public void SetTrustedSecondaryCertificateStore(CertificateStore trustedSecondaryCertificateStore) {
			// Stores the value only; nothing else in this control reads it.
			m_trustedSecondaryCertificateStore = trustedSecondaryCertificateStore;
		}

		/// <summary>
		/// Displays the selected certificate.
		/// </summary>
		public void ViewCertificate() {
			// Public wrappers pass a null sender and null args; the handlers do not read either.
			ViewMI_Click(null, null);
		}

		/// <summary>
		/// Deletes the selected certificate.
		/// </summary>
		public void DeleteCertificate() {
			// Still asks the user for confirmation, exactly as the menu item does.
			this.DeleteMI_Click(null, null);
		}

		/// <summary>
		/// Imports the seelcted certificate. 
		/// </summary>
		public void ImportCertificate() {
			ImportMI_Click(null, null);
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		internal void Clear() {
			// Only the visible rows are removed; m_items keeps its rows, so a later SetFilter can
			// bring them back.
			ItemsLV.Items.Clear();

			Instructions = String.Empty;
			AdjustColumns();
		}

		/// <summary>
		/// Displays only certificates that contain the filter text.
		/// </summary>
		/// <param name="filter">The filter.</param>
		internal void SetFilter(CertificateListFilter filter) {
			// Without a loaded snapshot there is nothing to filter, and the view is left
			// unchanged.
			if (m_items == null || m_items.Count == 0) {
				return;
			}

			// Rows shown in List mode are dropped and the view is switched back to Details, so the
			// loop below rebuilds the visible rows from m_items alone.
			if (ItemsLV.View == View.List) {
				ItemsLV.Items.Clear();
				ItemsLV.View = System.Windows.Forms.View.Details;
				Instructions = "";
			}

			// Each snapshot row is compared with the filter: a shown row that no longer matches is
			// removed, and a hidden row that now matches is added back to the list view.
			for (int ii = 0; ii < m_items.Count; ii++) {
				ListViewItem item = m_items[ii];

				X509Certificate2 certificate = item.Tag as X509Certificate2;

				// Rows whose Tag is not a certificate are neither removed nor added.
				if (certificate != null) {
					// remove item from view.
					if (item.ListView != null) {
						if (!filter.Match(certificate)) {
							item.Remove();
						}
					}

					// add item to view.
					else if (filter.Match(certificate)) {
						ItemsLV.Items.Add(item);
					}
				}
			}

			// Instructions are set only when no row matches; otherwise they keep their previous
			// text.
			if (ItemsLV.Items.Count == 0) {
				Instructions = _("No certificates meet the current filter criteria.");
				AdjustColumns();
				return;
			}
		}

		/// <summary>
		/// Initializes the control with certificates.
		/// </summary>
		internal void Initialize(CertificateIdentifierCollection certificates) {
			// temporary is already loaded on setting our certificateValidator
			if (m_storeId.StoreType == "Temporary") {
				// The passed collection is ignored for temporary stores and the rows are read
				// again from m_storeId, which must already be set by Initialize(id, thumbprints).
				InitializeTemporary();
			}
			else {
				ItemsLV.Items.Clear();

				// Rows are added from the collection's entries; these are not X509Certificate2
				// objects, so UpdateItem hands them to the base class.
				m_certificates = certificates;

				if (m_certificates == null || m_certificates.Count == 0) {
					Instructions = _("No certificates are in the store.");
					AdjustColumns();
					return;
				}

				for (int ii = 0; ii < certificates.Count; ii++) {
					AddItem(certificates[ii]);
				}
			}
			// The snapshot is rebuilt from the rows now shown, so SetFilter starts from the full
			// loaded set.
			m_items = new List<ListViewItem>(ItemsLV.Items.Count);
			foreach (ListViewItem item in ItemsLV.Items) {
				m_items.Add(item);
			}

			AdjustColumns();
			// Runs after AdjustColumns, so stored widths, when present, replace the widths set
			// there.
			LoadColumnWidth();
		}

		/// <summary>
		/// Initializes the contol with a certificate store.
		/// </summary>
		internal void Initialize(CertificateStoreIdentifier id, IList<string> thumbprints) {
			// Rows are cleared before the id is checked, so an invalid id leaves an empty list.
			ItemsLV.Items.Clear();

			// Stored even when invalid; later actions and reloads use these values.
			m_storeId = id;
			m_thumbprints = thumbprints;

			if (m_storeId == null || String.IsNullOrEmpty(m_storeId.StoreType) || String.IsNullOrEmpty(m_storeId.StorePath)) {
				Instructions = _("No certificates are in the store.");
				AdjustColumns();
				return;
			}

			if (m_storeId.StoreType == "Temporary") {
				InitializeTemporary();
			}
			else {
				try {
					// load a thumbprint list.
					if (thumbprints != null) {
						// Preset message; it is cleared after loading if at least one row was
						// added.
						Instructions = _("None of the selected certificates can be found in the store.");

						// The store is opened once for the whole list and disposed afterwards;
						// thumbprints that are not found are skipped without notice.
						using (ICertificateStore store = m_storeId.OpenStore()) {
							foreach (string thumbprint in thumbprints) {
								X509Certificate2 certificate = store.FindByThumbprint(thumbprint);

								if (certificate != null) {
									AddItem(certificate);
								}
							}
						}
					}

					// load all certificates.
					else {
						// Preset message for an empty store, cleared later if rows were added.
						Instructions = _("No certificates are in the store.");

						IList<X509Certificate2> certificates = null;
						string errorMessage = null;
						// With no MainThread.Current nothing is loaded and the message stays; a
						// failed read is only traced, not shown to the user.
						if (MainThread.Current != null) {
							if (!MainThread.Current.GetCertificatesInStore(m_storeId.StoreType, m_storeId.StorePath, out certificates, out errorMessage)) {
								Utils.Trace(Utils.TraceMasks.Error, errorMessage);
							}
							else {
								foreach (X509Certificate2 certificate in certificates) {
									AddItem(certificate);
								}
							}
						}
					}
				}
				catch (Exception exception) {
					// Any exception from opening or reading the store stops loading, and Clear
					// removes the rows added so far.
					Instructions = _(String.Format("An error occurred opening the store: {0}", exception.Message));
					Clear();
				}
			}

			// Any loaded row replaces the preset message with an empty one.
			if (ItemsLV.Items.Count != 0) Instructions = "";

			// The snapshot holds exactly the rows loaded now, as SetFilter needs.
			m_items = new List<ListViewItem>(ItemsLV.Items.Count);
			foreach (ListViewItem item in ItemsLV.Items) {
				m_items.Add(item);
			}

			AdjustColumns();
			LoadColumnWidth();
			// Restores the sort icon from the sorter's current column and order after the rows
			// have been rebuilt.
			ItemsLV.SetSortIcon(m_listViewItemSorter.Column, m_listViewItemSorter.Order);
		}

		/// <summary>
		/// Initializes the contol with a certificate store.
		/// </summary>
		internal void InitializeTemporary() {
			// Reads the store's certificates through MainThread.Current by type and path, with no
			// thumbprint selection; the snapshot and columns are left to the calling Initialize.
			ItemsLV.Items.Clear();

			IList<X509Certificate2> certificates = null;
			string errorMessage = null;
			if (MainThread.Current != null) {
				if (!MainThread.Current.GetCertificatesInStore(m_storeId.StoreType, m_storeId.StorePath, out certificates, out errorMessage)) {
					Utils.Trace(Utils.TraceMasks.Error, errorMessage);
				}
				else {
					foreach (X509Certificate2 certificate in certificates) {
						AddItem(certificate);
					}
				}
			}

			// The message is set only when the list is empty; a non-empty list keeps whatever
			// Instructions held before.
			if (ItemsLV.Items.Count == 0) Instructions = _("No certificates are in the temporary.");
		}

		/// <summary>
		/// Loads the column widths
		/// </summary>
		public void LoadColumnWidth() {
			// Returns without any change unless the list view has exactly nine columns.
			if(ItemsLV.Columns.Count != 9) {
				return;
			}
			var widths = RegistryAccesser.LoadWidths(widthsRegistryName);
			// Stored widths are applied only when their count equals the column count; a null or
			// mismatched list leaves the widths as they are.
			if(widths != null && widths.Count == ItemsLV.Columns.Count) {
				for(int i = 0; i < widths.Count; i++) {
					ItemsLV.Columns[i].Width = widths[i];
				}
			}
			return;
		}

		/// <summary>
		/// Saves the column widths
		/// </summary>
		public void SaveColumnWidth() {
			// Called off the UI thread, it queues itself on the control's thread with BeginInvoke
			// and returns before the widths are saved.
			if(InvokeRequired) {
				this.BeginInvoke(new Action(SaveColumnWidth));
				return;
			}
			if(ItemsLV.Columns.Count != 9) {
				return;
			}
			// Any failure while saving is swallowed, so the previously stored widths remain.
			try {
				List<int> widths = new List<int>();
				for(int i = 0; i < ItemsLV.Columns.Count; i++) {
					widths.Add(ItemsLV.Columns[i].Width);
				}
				RegistryAccesser.SaveWidths(widthsRegistryName, widths);
			}
			catch { ; }
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Handles a mouse double click.
		/// </summary>
		protected override void PickItems() {
			// A double click views the selected certificate after the base handling.
			base.PickItems();

			ViewMI_Click(this, null);
		}

		/// <summary>
		/// Called when an item needs to be updated.
		/// </summary>
		protected override void UpdateItem(ListViewItem listItem, object item) {
			// get the certificate.
			X509Certificate2 certificate = item as X509Certificate2;

			// Items that are not certificates, such as collection entries, are filled by the base
			// class.
			if (certificate == null) {
				base.UpdateItem(listItem, item);
				return;
			}

			// All eight cells are blanked first, so the empty-text fallbacks below see only values
			// set for this certificate.
			listItem.SubItems[0].Text = null;
			listItem.SubItems[1].Text = null;
			listItem.SubItems[2].Text = null;
			listItem.SubItems[3].Text = null;
			listItem.SubItems[4].Text = null;
			listItem.SubItems[5].Text = null;
			listItem.SubItems[6].Text = null;
			listItem.SubItems[7].Text = null;

			if (certificate != null) {
				// The name is the last CN= field of the subject; for example, a subject with
				// CN=Server and O=Org gives "Server". Without any CN field, the full subject is
				// shown.
				List<string> fields = Utils.ParseDistinguishedName(certificate.Subject);

				for (int ii = 0; ii < fields.Count; ii++) {
					if (fields[ii].StartsWith("CN=")) {
						listItem.SubItems[0].Text = fields[ii].Substring(3);
					}
				}

				if (String.IsNullOrEmpty(listItem.SubItems[0].Text)) {
					listItem.SubItems[0].Text = String.Format("{0}", certificate.Subject);
				}

				listItem.SubItems[1].Text = String.Format("{0}", certificate.Thumbprint);

				// The type comes from the first BasicConstraints extension: the CA flag gives
				// "CA", otherwise "End-Entity". A certificate without that extension shows
				// "Any(End-Entity)".
				for (var enumerator = certificate.Extensions.GetEnumerator(); enumerator.MoveNext(); ) {
					var basicConstraints = enumerator.Current as X509BasicConstraintsExtension;

					if (basicConstraints != null) {
						if (basicConstraints.CertificateAuthority) {
							listItem.SubItems[2].Text = _("CA");
						}
						else {
							listItem.SubItems[2].Text = _("End-Entity");
						}

						break;
					}
				}

				if (String.IsNullOrEmpty(listItem.SubItems[2].Text)) {
					listItem.SubItems[2].Text = _("Any(End-Entity)");
				}

				// "Yes" means the loaded certificate object itself carries a private key.
				if (certificate.HasPrivateKey) {
					listItem.SubItems[3].Text = "Yes";
				}
				else {
					listItem.SubItems[3].Text = "No";

					// For a non-temporary store, a private key file found for the thumbprint gives
					// "Yes (No Access)". A store error puts its message into the cell. The store
					// is opened for each such row and closed in finally.
					if (m_storeId != null && m_storeId.StoreType != "Temporary") {
						ICertificateStore store = m_storeId.OpenStore();
						try {
							if (store.GetPrivateKeyFilePath(certificate.Thumbprint) != null) {
								listItem.SubItems[3].Text = _("Yes (No Access)");
							}
						}
						catch (Exception exception) {
							listItem.SubItems[3].Text = exception.Message;
						}
						finally {
							store.Close();
						}
					}
				}

				// Domains are joined with ';': for example, host1 and host2 give "host1;host2",
				// and no domains give an empty cell.
				IList<string> domains = Utils.GetDomainsFromCertficate(certificate);
				StringBuilder buffer = new StringBuilder();
				for (int jj = 0; jj < domains.Count; jj++) {
					if (buffer.Length > 0) {
						buffer.Append(";");
					}

					buffer.Append(domains[jj]);
				}

				listItem.SubItems[4].Text = buffer.ToString();
				listItem.SubItems[5].Text = Utils.GetApplicationUriFromCertficate(certificate);
				// Expiry is written as yyyy-MM-dd, for example 2030-01-31, the cell the sorter
				// compares in DateTime mode.
				listItem.SubItems[6].Text = String.Format("{0:yyyy-MM-dd}", certificate.NotAfter);

				fields = null;
				// The issuer column uses the same rule as the name: the last CN= field, or else
				// the full issuer string.
				fields = Utils.ParseDistinguishedName(certificate.Issuer);

				for (int ii = 0; ii < fields.Count; ii++) {
					if (fields[ii].StartsWith("CN=")) {
						listItem.SubItems[7].Text = fields[ii].Substring(3);
					}
				}

				if (String.IsNullOrEmpty(listItem.SubItems[7].Text)) {
					listItem.SubItems[7].Text = String.Format("{0}", certificate.Issuer);
				}
			}

			listItem.ImageKey = "Certificate";
			// The Tag holds the item itself; filtering, the menus, viewing and the store actions
			// read the certificate back from it.
			listItem.Tag = item;
		}

		/// <summary>
		/// Enables the certificates associated with the selected items or the current item.
		/// </summary>
		protected override void EnableMenuItems(ListViewItem clickedItem) {
			base.EnableMenuItems(clickedItem);

			// Only rows whose Tag is a certificate count; other selected rows are ignored.
			List<X509Certificate2> certificates = new List<X509Certificate2>();

			foreach (ListViewItem item in ItemsLV.SelectedItems) {
				if (item != null) {
					X509Certificate2 certificate = item.Tag as X509Certificate2;

					if (certificate != null) certificates.Add(certificate);
				}
			}

			EnableMenuItems(certificates);
		}

		/// <summary>
		/// Enables the menu items associated with the selected certificates.
		/// </summary>
		private void EnableMenuItems(IList<X509Certificate2> certificates) {
			// With at least one certificate selected, View, Delete and Import are enabled and the
			// accept and reject items depend on the store type. Issuer stores allow Reject;
			// primary peer stores allow Reject and Global Accept; secondary peer stores allow
			// Reject; the rejected store allows Accept and Global Accept; temporary allows all
			// three but not Import. Other types turn off Accept and Reject and leave Global Accept
			// as it was.
			if (certificates != null && certificates.Count > 0) {
				bool enabled = true;

				DeleteMI.Enabled = enabled;
				ViewMI.Enabled = enabled;
				ImportMI.Enabled = true;

				switch (SecurityStoreType) {
					case SecurityStoreType.TrustedIssuerCertificates: {
							RejectMI.Enabled = enabled;
							AcceptMI.Enabled = GlobalAcceptMI.Enabled = false;
							break;
						}

					case SecurityStoreType.TrustedPeerPrimaryCertificates: {
							RejectMI.Enabled = GlobalAcceptMI.Enabled = enabled;
							AcceptMI.Enabled = false;
							break;
						}

					case SecurityStoreType.TrustedPeerSecondaryCertificates: {
							RejectMI.Enabled = enabled;
							AcceptMI.Enabled = GlobalAcceptMI.Enabled = false;
							break;
						}

					case SecurityStoreType.RejectedCertificateStore: {
							RejectMI.Enabled = false;
							AcceptMI.Enabled = GlobalAcceptMI.Enabled = enabled;
							break;
						}

					case SecurityStoreType.Temporary: {
							RejectMI.Enabled = enabled;
							AcceptMI.Enabled = GlobalAcceptMI.Enabled = enabled;
							ImportMI.Enabled = false;
							break;
						}

					default: {
							AcceptMI.Enabled = false;
							RejectMI.Enabled = false;
							break;
						}
				}
			}
			else {
				// With no certificate selected only Import stays enabled, and even that is turned
				// off for the temporary store.
				ViewMI.Enabled = false;
				DeleteMI.Enabled = false;
				RejectMI.Enabled = false;
				AcceptMI.Enabled = false;
				GlobalAcceptMI.Enabled = false;
				ImportMI.Enabled = true;
				if(SecurityStoreType == SecurityStoreType.Temporary) {
					ImportMI.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Displays a dialog with the selected certificate.
		/// </summary>
		private void ViewMI_Click(object sender, EventArgs e) {
			try {
				// Only the certificate in SelectedTag is shown; with no certificate there, nothing
				// happens.
				X509Certificate2 certificate = SelectedTag as X509Certificate2;

				if (certificate != null) {
					CertificateIdentifier id = new CertificateIdentifier();
					id.Certificate = certificate;

					// Store type and path are copied into the identifier given to the dialog,
					// which opens read-only here.
					if (m_storeId != null) {
						id.StoreType = m_storeId.StoreType;
						id.StorePath = m_storeId.StorePath;
					}

					ViewCertificateDlg dlg = new ViewCertificateDlg();
					dlg.ShowDialog(id, false);
				}
			}
			catch (Exception exception) {
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Deletes the selected certificates.
		/// </summary>
		private void DeleteMI_Click(object sender, EventArgs e) {
			try {
				if (ItemsLV.SelectedItems.Count < 1) {
					return;
				}

				// One confirmation covers all selected certificates; the overload below may still
				// ask again for each certificate that has a private key.
				if (MessageBox.Show(_("Are you sure you want to delete the certificates from the store?"), _("Delete Certificate"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) {
					return;
				}

				DeleteMI_Click();
			}
			catch (Exception exception) {
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// After a failure, the list is reloaded with the same thumbprint list so it
				// matches the store again.
				Initialize(m_storeId, m_thumbprints);
			}
		}
		
		/// <summary>
		/// Deletes the selected certificates.
		/// </summary>
		private void DeleteMI_Click() {
			List<X509Certificate2> certificates = new List<X509Certificate2>();
			List<CertificateCommand> commands = new List<CertificateCommand>();

			for (int ii = 0; ii < ItemsLV.SelectedItems.Count; ii++) {
				X509Certificate2 certificate = ItemsLV.SelectedItems[ii].Tag as X509Certificate2;

				if (certificate == null) {
					continue;
				}

				// confirm with user before deleting a private key.
				if (certificate != null && m_storeId.StoreType != "Temporary") {
					// For each selected certificate in a non-temporary store, the store is opened
					// to find its stored copy. If that copy has a private key, a second
					// confirmation is shown, and answering No skips only that certificate.
					using (ICertificateStore store = m_storeId.OpenStore()) {
						X509Certificate2 storedCertificate = store.FindByThumbprint(certificate.Thumbprint);

						if (m_storeId.StoreType != "Temporary" && storedCertificate.HasPrivateKey) {
							StringBuilder text = new StringBuilder();

							text.Append(_("Certificate '"));
							text.Append(storedCertificate.Subject);
							text.Append("'");
							text.Append(_("Deleting it may cause applications to stop working."));
							text.Append("\r\n");
							text.Append("\r\n");
							text.Append(_("Are you sure you want to continue?."));

							if (new YesNoDlg().ShowDialog(text.ToString(), "Delete Private Key", true) == DialogResult.No) {
								continue;
							}
						}
					}
				}

				certificates.Add(certificate);
			}

			// All kept certificates are deleted in one call through MainThread.Current. A failure
			// is only traced, and the list is reloaded either way, this time with no thumbprint
			// list, so the whole store is shown.
			string errorMessage = null;

			if (MainThread.Current == null) {
				errorMessage = _("MainThread.Current is null.");
				Utils.Trace(Utils.TraceMasks.Error, errorMessage);
			}
			else if (!MainThread.Current.DeleteCertificatesFromStore(
				new CertificateStoreId(m_storeId.StoreType, m_storeId.StorePath),
				certificates,
				out errorMessage)) {
				Utils.Trace(Utils.TraceMasks.Error, errorMessage);
			}

			// reload store.
			Initialize(m_storeId, null);

			// send event.
			OnUpdatedCertificateStatus();

			// disable menu items.
			EnableMenuItems(null);
		}

		/// <summary>
		/// Moves the selected certificates to the target certificate store.
		/// </summary>
		/// <param name="targetStoreId">The Target certificate store.</param>
		public void Accept(CertificateStoreIdentifier targetStoreId) {
			// Moves the selected certificates from the shown store to the target store without
			// asking for confirmation. A move failure is only traced; the source store is reloaded
			// afterwards.
			try {
				if (ItemsLV.SelectedItems.Count < 1) {
					return;
				}

				List<X509Certificate2> certificates = new List<X509Certificate2>();
				List<CertificateCommand> commands = new List<CertificateCommand>();

				var um = new UserIdentityManager();

				foreach (var selectedItem in ItemsLV.SelectedItems) {
					X509Certificate2 certificate = ((ListViewItem)selectedItem).Tag as X509Certificate2;

					if (certificate == null) {
						continue;
					}
					certificates.Add(certificate);
				}

				string errorMessage = null;
				if (MainThread.Current == null) {
					errorMessage = _("MainThread.Current is null.");
					Utils.Trace(Utils.TraceMasks.Error, errorMessage);
				}
				else if (!MainThread.Current.MoveCertificates(
					new CertificateStoreId(m_storeId.StoreType, m_storeId.StorePath),
					new CertificateStoreId(targetStoreId.StoreType, targetStoreId.StorePath),
					certificates, null, out errorMessage)) {
					Utils.Trace(Utils.TraceMasks.Error, errorMessage);
				}

				// reload store.
				Initialize(m_storeId, null);

				// send event.
				OnUpdatedCertificateStatus();
			}
			catch (Exception exception) {
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Moves the selected certificates to the target certificate store.
		/// </summary>
		/// <param name="targetStoreId">The Target certificate store.</param>
		public void Reject(CertificateStoreIdentifier targetStoreId) {
			// Same move as Accept, but only after the user confirms; declining leaves both stores
			// unchanged.
			try {
				if (ItemsLV.SelectedItems.Count < 1) {
					return;
				}
				if (MessageBox.Show(_("Are you sure you want to reject the certificates from the store?"), 
					_("Reject Certificate"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) {
					return;
				}

				List<X509Certificate2> certificates = new List<X509Certificate2>();

				foreach (object selectedItem in ItemsLV.SelectedItems) {
					X509Certificate2 certificate = ((ListViewItem)selectedItem).Tag as X509Certificate2;

					if (certificate == null) {
						continue;
					}

					certificates.Add(certificate);
				}

				string errorMessage = null;
				if (MainThread.Current == null) {
					errorMessage = _("MainThread.Current is null.");
					Utils.Trace(Utils.TraceMasks.Error, errorMessage);
				}
				else if (!MainThread.Current.MoveCertificates(
					new CertificateStoreId(m_storeId.StoreType, m_storeId.StorePath),
					new CertificateStoreId(targetStoreId.StoreType, targetStoreId.StorePath),
					certificates, null, out errorMessage)) {
					Utils.Trace(Utils.TraceMasks.Error, errorMessage);
				}

				// reload store.
				Initialize(m_storeId, null);

				// send event.
				OnUpdatedCertificateStatus();
			}
			catch (Exception exception) {
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Imports the selected certificate.
		/// </summary>
		private void ImportMI_Click(object sender, EventArgs e) {
			try {
				string title = _("Import Certificate");
				// The dialog opens in the store's path and accepts one DER, PFX or other file.
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.CheckFileExists = true;
				dialog.CheckPathExists = true;
				dialog.DefaultExt = ".der";
				dialog.Filter = "DER Files (*.der)|*.der|PKCS #12 Files (*.pfx)|*.pfx|All Files (*.*)|*.*";
				dialog.Multiselect = false;
				dialog.ValidateNames = true;
				dialog.Title = title;
				dialog.FileName = null;
				dialog.InitialDirectory = m_storeId.StorePath;
				dialog.RestoreDirectory = true;

				if (dialog.ShowDialog() != DialogResult.OK) {
					return;
				}

				FileInfo file = new FileInfo(dialog.FileName);

				if (!file.Exists) {
					return;
				}

				// Loaded without a password and with exportable key storage; a password-protected
				// PFX fails here, and the catch shows the error.
				X509Certificate2 certificate = new X509Certificate2(file.FullName, (string)null, X509KeyStorageFlags.Exportable);
				List<CertificateCommand> commands = new List<CertificateCommand>();

				string errorMessage = null;
				IList<CertificateStoreId> otherStoreIds = null;
				if(certificate != null) {
					IList<string> storeNames;
					if(ExistsCertificateInAnotherStore != null) {
						// When the callback finds the certificate elsewhere, the store names are
						// listed one per line with a leading tab. For example, Trusted and
						// Rejected give "\tTrusted\n\tRejected". The import goes ahead only after
						// the user answers Yes.
						if(ExistsCertificateInAnotherStore(m_storeId.StoreType, m_storeId.StorePath, certificate, out storeNames, out otherStoreIds)) {
							errorMessage = null;
							foreach(string storeName in storeNames) {
								if(!string.IsNullOrEmpty(errorMessage)) {
									errorMessage += "\n";
								}
								errorMessage += "\t" + storeName;
							}
							if(MessageBox.Show(string.Format(_("Exists on other certificate store.\nAre you sure you want to import the certificate to the store?\n\nStore Names:\n{0}"), errorMessage), title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) {
								return;
							}
						}
					}

					errorMessage = null;
					List<X509Certificate2> certificates = new List<X509Certificate2>();
					certificates.Add(certificate);

					// The import is a move with no source store into the shown store, passing the
					// other store ids from the callback, or null when it is not set.
					if(MainThread.Current == null) {
						errorMessage = _("MainThread.Current is null.");
						Utils.Trace(Utils.TraceMasks.Error, errorMessage);
					}
					else if(!MainThread.Current.MoveCertificates(
						null,
						new CertificateStoreId(m_storeId.StoreType, m_storeId.StorePath),
						certificates, otherStoreIds, out errorMessage)) {
						Utils.Trace(Utils.TraceMasks.Error, errorMessage);
					}
					
					// reload store.
					Initialize(m_storeId, null);

					// send event.
					OnUpdatedCertificateStatus();
				}
			}
			catch (Exception exception) {
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Accepts the selected certificate.
		/// </summary>
		private void AcceptMI_Click(object sender, EventArgs e) {
			// Raised with null EventArgs; handlers must read the selected certificate from the
			// control.
			if (Accepted != null) {
				Accepted(this, null);
			}
		}

		/// <summary>
		/// Globally accepts the selected certificate.
		/// </summary>
		private void GlobalAcceptMI_Click(object sender, EventArgs e) {
			if (GlobalAccepted != null) {
				GlobalAccepted(this, null);
			}
		}

		/// <summary>
		/// Rejects the selected certificate.
		/// </summary>
		private void RejectMI_Click(object sender, EventArgs e) {
			if (Rejected != null) {
				Rejected(this, null);
			}
		}

		/// <summary>
		/// Raises the update certificate event.
		/// </summary>
		private void OnUpdatedCertificateStatus() {
			// Raised with new EventArgs, unlike the menu events, which pass null.
			if (UpdatedCertificateStatus != null) {
				// send the event.
				UpdatedCertificateStatus(this, new EventArgs());
			}
		}

		private void ItemsLV_ColumnClick(object sender, ColumnClickEventArgs e) {
			try {
				// Only the first click sets descending order. Later clicks change the column,
				// while the order stays as the sorter holds it.
				if (m_listViewItemSorter.Order == SortOrder.None) {
					m_listViewItemSorter.Order = SortOrder.Descending;
				}

				m_listViewItemSorter.Column = e.Column;
				ItemsLV.Sort();
				ItemsLV.SetSortIcon(e.Column, m_listViewItemSorter.Order);
			}
			catch {
			}
		}

		private void ItemsLV_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Delete && Deleted != null) {
				Deleted(sender, new EventArgs());
			}
		}

		/// <summary>
		/// Tranlate the string according to a certain language
		/// </summary>
		/// <param name="original">the original string</param>
		/// <returns>return translated string</returns>
		public string _(string original) {
			// On the thread whose id equals Valrotia.PluginClass.m_MainThreadId,
			// MainThread.Current translates. On other threads, m_logTraceThread translates when it
			// exists; otherwise the text is returned unchanged.
			if(System.Threading.Thread.CurrentThread.ManagedThreadId == Valrotia.PluginClass.m_MainThreadId) {
				return MainThread.Current._(original);
			}
			else {
				if (MainThread.Current != null && MainThread.Current.m_logTraceThread != null) {
					return MainThread.Current.m_logTraceThread._(original);
				}
				else {
					return original;
				}
			}
		}
		#endregion
	}
}
