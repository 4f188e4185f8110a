/*
 * Shows the bridging configuration and lets the user edit bridges in a dialog or bulk-load them
 * from a CSV file. RefreshConfiguration awaits the base load and then recounts enabled bridges
 * into UiFeatureConfig.ActiveBridgeCount, which the editor button also refreshes once its dialog
 * closes. The import button fills an ImportSpecification with seventeen named columns and shows
 * the importer; if it is accepted, LoadCsvFile turns rows into Bridge objects keyed by source and
 * destination and merges them into Config.Bridges according to the replace mode. Any exception
 * puts the previous bridge list back.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using CsvHelper;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;

namespace RemoteConfig.Bridging
{
    public partial class BridgingConfigControl : ConfigControlBase<BridgingApiWrapper, BridgingConfiguration, UiBridgingConfig>
    {
        public override string FeatureName
        {
            get
            {
                return "Bridging";
            }
        }

        public override string TranslationDomain
        {
            get
            {
                return "datahubgui";
            }
        }

        /// <summary>
        /// Reads and writes straight through UiFeatureConfig.Config, so both must be set before
        /// this is used; any replacement becomes the configuration's own list.
        /// </summary>
        private ObservableCollection<Bridge> Bridges
        {
            get
            {
                return UiFeatureConfig.Config.Bridges;
            }
            set
            {
                // Object.Equals on collections without an override compares references, so
                // notification fires only when a different collection object is assigned.
                if (Object.Equals (Bridges, value))
					return;

				UiFeatureConfig.Config.Bridges  = value;
                OnPropertyChanged("Bridges");
            }
        }

        public BridgingConfigControl()
        {
            InitializeComponent();
            // After construction the control holds its own UiBridgingConfig, so ActiveBridgeCount
            // and CurrentBridge can be bound from the start.
            UiFeatureConfig = new UiBridgingConfig();
        }

        public override async System.Threading.Tasks.Task<bool> RefreshConfiguration()
        {
            bool _result = await base.RefreshConfiguration();
            // The count is recomputed only when the base refresh succeeds; a failed refresh leaves
            // the previous count showing.
            if (_result)
            {
                UpdateActiveBridgeCount();
            }

            return _result;
        }

        /// <summary>
        /// Updates the active bridge count.
        /// </summary>
        private void UpdateActiveBridgeCount()
        {
            // IsEnabled is nullable and read through Value; three bridges with true, false, true
            // give a count of 2.
            UiFeatureConfig.ActiveBridgeCount = UiFeatureConfig.Config.Bridges.Count(x=>x.IsEnabled.Value);
        }

		/// <summary>
		/// Handles the Click event of the BConfigureBridges control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void BConfigureBridges_Click(object sender, RoutedEventArgs e)
        {
            BridgeEditor _dialog = new BridgeEditor();

            // Clears CurrentBridge so the editor opens with no bridge selected.
            UiFeatureConfig.Reset();
            _dialog.SetDataContext (UiConfig, UiFeatureConfig);
            _dialog.ShowDialog();
            // ShowDialog blocks until the editor closes, so the count taken here reflects every
            // edit made in the dialog.
            UpdateActiveBridgeCount();

            // Break the data context of the dialog
            _dialog.SetDataContext (null, null);
        }

        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            // Rebinds the layout to whatever UiFeatureConfig holds once the base reset has run.
            LayoutRoot.DataContext = UiFeatureConfig;
        }

        /// <summary>
        /// Import bridges from a CSV file
        /// </summary>
        private void BImportBridges_Click(object sender, RoutedEventArgs e)
		{
			ItemImporter					importer	= new ItemImporter();
			ObservableCollection<ImportColumnConfig>	columns		= new ObservableCollection<ImportColumnConfig>();
			// Incremented after each use, so the seventeen columns get default numbers 0 to 16 in
			// the order added: Disabled is 0, Source 1, and ClampMax 16.
			int								columnIndex	= 0;

			// Build list of columns
			columns.Add (new ImportColumnConfig { ColumnName = "Disabled", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "Source", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "Destination", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "Forward", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "ForceConsistency", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "Inverse", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "DirectCopy", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "LinearTransform", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "Multiply", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "Add", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "LinearRangeMap", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "SrcMin", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "SrcMax", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "DstMin", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "DstMax", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "ClampMin", ColumnNumber = columnIndex++ });
			columns.Add (new ImportColumnConfig { ColumnName = "ClampMax", ColumnNumber = columnIndex++ });

            // Create an import specification
			ImportSpecification	_importSpec	= new ImportSpecification();

            // The defaults expect a header row, comma separators and a dot as the point separator,
            // and replace existing bridges with matching pairs; the importer is bound to this
            // object, so its choices, including Filename, come back in _importSpec.
            _importSpec.HaveHeader = true;
            _importSpec.PointSplitChar = ".";
            _importSpec.HavePointSplitChar = true;
            _importSpec.Separator = ",";
            _importSpec.Columns = columns;
            _importSpec.ReplaceType = ImportReplaceType.ReplaceExisting;
            _importSpec.Name = this.FeatureName;
			importer.DataContext = _importSpec;

            var _outcome = importer.ShowDialog();
			// ShowDialog returns a nullable bool; only an explicit true goes on, while false or
			// null abandons the import.
			if (_outcome == true)
			{
				// Copies the current bridges into a separate list, because LoadCsvFile changes the
				// collection in place and may swap it for a RangedObservableCollection.
				List<Bridge>	_savedBridges	= Bridges.ToList();
				try
				{
                    LoadCsvFile (_importSpec.Filename, _importSpec);
                }
				catch (Exception _ex)
				{
					// Any failure while reading the file is logged and the bridges are restored
					// to what they held before the import.
					Bridges = new ObservableCollection<Bridge> (_savedBridges);
					this.UiConfig.Log.Error (String.Format ("Error loading CSV file: {0}: {1}", _importSpec.Filename, _ex.Message));
				}
			}
        }

        /// <summary>
        /// Get the column index.
        /// </summary>
        /// <returns>The column index.</returns>
        /// <param name="importSpec">Import specification.</param>
        /// <param name="name">Name.</param>
        private int GetColumnIndex (ImportSpecification importSpec, string name)
        {
			// Names match without regard to case, and the first match wins; a name absent from the
			// specification gives -1.
			ImportColumnConfig	_column	= importSpec.Columns.FirstOrDefault(x=>(x.ColumnName.Equals(name, StringComparison.InvariantCultureIgnoreCase)));
            if (_column != null)
            {
                return _column.ColumnNumber.Value;
            }

            return -1;
        }

        /// <summary>
        /// Uniques identifier.
        /// </summary>
        /// <returns>The identifier.</returns>
        /// <param name="itemId">Item identifier.</param>
        /// <param name="pointName">Point name.</param>
        private string UniqueId (string itemId, string pointName)
        {
            // Keys bridges by their pair, so Source "A" with Destination "B" gives "A::B".
            return itemId + "::" + pointName;
        }

        /// <summary>
        /// Toes the bool.
        /// </summary>
        /// <returns><c>true</c>, if bool was toed, <c>false</c> otherwise.</returns>
        /// <param name="s">S.</param>
        private bool ToBool (string s)
        {
            if (String.IsNullOrEmpty(s))
                return false;

            // Only the first character counts: "1", "true", "Yes" and "t" give true, while "0",
            // "no" and "False" give false; a value such as "10" also gives true.
            return (s[0] == '1') || (s[0] == 't') || (s[0] == 'T') || (s[0] == 'y') || (s[0] == 'Y');
        }

        /// <summary>
        /// Toes the double.
        /// </summary>
        /// <returns>The double.</returns>
        /// <param name="s">S.</param>
        private double ToDouble (string s)
        {
            // AllowThousands with the invariant culture reads "1,234.5" as 1234.5.
            double	_result	= 0;

            // Text that does not parse gives 0 instead of throwing, so a bad number imports as
            // zero. Parsing uses the invariant culture.
            Double.TryParse (s, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out _result);
            return _result;
        }

		/// <summary>
		/// Loads the CSV file.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="importSpec">Import spec.</param>
		private void LoadCsvFile (string filename, ImportSpecification importSpec)
        {
			// Fields are trimmed, blank lines are skipped, and the header setting and delimiter
			// come from the specification; the empty BadDataFound handler lets reading carry on
			// past badly quoted fields instead of stopping.
			var	_csvConfig = new	CsvHelper.Configuration.Configuration (System.Globalization.CultureInfo.InvariantCulture)
			{
				CultureInfo = System.Globalization.CultureInfo.InvariantCulture,
				Delimiter = importSpec.Separator,
				Encoding = Encoding.UTF8,
				DetectColumnCountChanges = false,
				HasHeaderRecord = importSpec.HaveHeader.Value,
				IgnoreBlankLines = true,
				IgnoreQuotes = false,
				LineBreakInQuotedFieldIsBadData = true,
                TrimOptions = CsvHelper.Configuration.TrimOptions.Trim,
				BadDataFound = context =>
				{
					// Do nothing, but prevents data stream error
				},
			};

            // RemoveRange and AddRange below cast Bridges to RangedObservableCollection, so any
            // other list is first copied into one through the notifying setter.
            if ((Bridges is RangedObservableCollection<Bridge>) == false)
            {
                Bridges = new RangedObservableCollection<Bridge>(Bridges);
            }
    
			// Each column is located by name; if any of the seventeen is missing, the check below
			// skips the whole file and only the summary line, with all counts at zero, is logged.
			int	_iColDisabled			= GetColumnIndex (importSpec, "Disabled");
			int	_iColSource				= GetColumnIndex (importSpec, "Source");
			int	_iColDestination		= GetColumnIndex (importSpec, "Destination");
			int	_iColForward			= GetColumnIndex (importSpec, "Forward");
			int	_iColForceConsistency	= GetColumnIndex (importSpec, "ForceConsistency");
			int	_iColInverse			= GetColumnIndex (importSpec, "Inverse");
			int	_iColDirectCopy			= GetColumnIndex (importSpec, "DirectCopy");
			int	_iColLinearTransform	= GetColumnIndex (importSpec, "LinearTransform");
			int	_iColMultiply			= GetColumnIndex (importSpec, "Multiply");
			int	_iColAdd				= GetColumnIndex (importSpec, "Add");
        	int	_iColLinearRangeMap		= GetColumnIndex (importSpec, "LinearRangeMap");
			int	_iColSrcMin				= GetColumnIndex (importSpec, "SrcMin");
			int	_iColSrcMax				= GetColumnIndex (importSpec, "SrcMax");
			int	_iColDstMin				= GetColumnIndex (importSpec, "DstMin");
			int	_iColDstMax				= GetColumnIndex (importSpec, "DstMax");
			int	_iColClampMin			= GetColumnIndex (importSpec, "ClampMin");
			int	_iColClampMax			= GetColumnIndex (importSpec, "ClampMax");
            // These counters feed only the summary log at the end.
            int	_iRecordsRetained		= 0;
            int _iRecordsAdded = 0;
            int _iRecordsRemoved = 0;
            int _iRecordsFailed = 0;
            
            if ((_iColDisabled != -1) &&
                (_iColSource != -1) && (_iColDestination != -1) && (_iColForward != -1) && (_iColForceConsistency != -1) && (_iColInverse != -1) && (_iColDirectCopy != -1) && (_iColLinearTransform != -1) && (_iColMultiply != -1) && (_iColAdd != -1) && (_iColLinearRangeMap != -1) && (_iColSrcMin != -1) && (_iColSrcMax != -1) && (_iColDstMin != -1) && (_iColDstMax != -1) && (_iColClampMin != -1) && (_iColClampMax != -1))
			{
				// The reader is created with byte-order-mark detection on, so a marked file in
				// another Unicode encoding overrides UTF-8.
				using (TextReader _file = new StreamReader (filename, Encoding.UTF8, true))
				using (var _data = new CsvReader (_file, _csvConfig))
				{
                    Dictionary<string, Bridge>	_currentItems	= new Dictionary<string, Bridge>();
                    List<Bridge> _itemsToRemove = new List<Bridge>();
                    List<Bridge> _itemsToAdd = new List<Bridge>();

                    if (importSpec.HaveHeader == true)
					{
						// The first row is taken as the header, but fields are read later by
						// column number, so the header's wording does not affect the mapping.
						_data.Read();
						_data.ReadHeader();
					}

                    // Under ReplaceAll every existing bridge goes before the lookup is built, so
                    // the lookup starts empty and every valid row is added.
                    if (importSpec.ReplaceType == ImportReplaceType.ReplaceAll)
                    {
                        // Remove all existing items
                        _iRecordsRemoved += Bridges.Count;
                        (Bridges as RangedObservableCollection<Bridge>).RemoveRange (Bridges.ToList());
                    }

                    // Create a list of the current items for easy searching
                    foreach (var _item in Bridges)
                    {
                        // Dictionary.Add throws when two existing bridges share a pair; the
                        // exception reaches BImportBridges_Click, which restores the saved list.
                        _currentItems.Add (UniqueId (_item.Source, _item.Destination), _item);
                    }

					// A row with an empty source or destination is skipped without affecting any
					// counter.
					while (_data.Read())
					{
						bool	_bDisabled			= ToBool (_data.GetField<string>(_iColDisabled));
						string	_sSource			= _data.GetField<string>(_iColSource);
						string	_sDestination		= _data.GetField<string>(_iColDestination);
						bool	_bFroward			= ToBool (_data.GetField<string>(_iColForward));
						bool	_bForceConsistency	= ToBool (_data.GetField<string>(_iColForceConsistency));
						bool	_bInverse			= ToBool (_data.GetField<string>(_iColInverse));
						bool	_bDirectCopy		= ToBool (_data.GetField<string>(_iColDirectCopy));
						bool	_bLinearTransform	= ToBool (_data.GetField<string>(_iColLinearTransform));
						double	_fMultiply			= ToDouble (_data.GetField<string>(_iColMultiply));
						double	_fAdd				= ToDouble (_data.GetField<string>(_iColAdd));
						bool	_bLinearRangeMap	= ToBool (_data.GetField<string>(_iColLinearRangeMap));
						double	_fSrcMin			= ToDouble (_data.GetField<string>(_iColSrcMin));
						double	_fSrcMax			= ToDouble (_data.GetField<string>(_iColSrcMax));
						double	_fDstMin			= ToDouble (_data.GetField<string>(_iColDstMin));
						double	_fDstMax			= ToDouble (_data.GetField<string>(_iColDstMax));
						bool	_bClampMin			= ToBool (_data.GetField<string>(_iColClampMin));
						bool	_bClampMax			= ToBool (_data.GetField<string>(_iColClampMax));

						// Validate and populate
						if ((String.IsNullOrEmpty (_sSource) == false) && (String.IsNullOrEmpty (_sDestination) == false))
						{
	                        string	_uniqueId			= UniqueId (_sSource, _sDestination);
	                        Bridge	_currentItem		= _currentItems.ContainsKey(_uniqueId) ? _currentItems[_uniqueId] : null;

							// Each option sets its own bit; for example, Forward and ClampMax
							// alone give 1 | 32 = 33, and Disabled adds 4096 to that.
							int		_flags = 0
								| (_bDisabled ? 4096 : 0)
								| (_bFroward ? 1 : 0)
								| (_bForceConsistency ? 4 : 0)
								| (_bInverse ? 2 : 0)
								| (_bDirectCopy ? 256 : 0)
								| (_bLinearTransform ? 512 : 0)
								| (_bLinearRangeMap ? 1024 : 0)
								| (_bClampMin ? 16 : 0)
								| (_bClampMax ? 32 : 0);

	                        // The enabled argument is passed as the inverse of the Disabled
	                        // column.
	                        Bridge _rec = new Bridge(
				                _sSource,
				                _sDestination,
	                            _flags,
				                _bDirectCopy,
				                _bLinearTransform,
				                _bLinearRangeMap,
				                _bFroward,
				                _bInverse,
				                _bForceConsistency,
				                _bClampMin,
				                _bClampMax,
				                !_bDisabled,
				                _fMultiply,
				                _fAdd,
				                _fSrcMin,
				                _fSrcMax,
				                _fDstMin,
				                _fDstMax,
				                null
							);

							// Got a valid record so keep it
							if (_currentItem != null)
							{
								// CheckExisting keeps the bridge already present for this pair,
								// drops the row and counts it as retained; the first row for a
								// pair therefore also wins over later rows in the same file.
								if (importSpec.ReplaceType == ImportReplaceType.CheckExisting)
								{
	                                // Reject
									++_iRecordsRetained;
	                                _rec = null;
								}
	                            else
	                            if (importSpec.ReplaceType == ImportReplaceType.ReplaceExisting)
								{
	                                // The old bridge is queued for removal and its key is freed;
	                                // an earlier row from the file with the same pair is dropped
	                                // so this row replaces it.
	                                if (_itemsToAdd.Remove(_currentItem) == false)
	                                    _itemsToRemove.Add(_currentItem);
	                                // Example: an existing A::B followed by file rows x then y for
	                                // A::B; x queues the existing bridge for removal and claims
	                                // the key, then y removes x from the additions, so only y is
	                                // added.
	                                _currentItems.Remove(_uniqueId);
	                            }
							}

							// Make changes
							if (_rec != null)
							{
								// Add the bridge
	                            _itemsToAdd.Add (_rec);
	                            // The first row for a pair claims the key, so later rows with that
	                            // pair are added again under ReplaceAll.
	                            if (_currentItems.ContainsKey(_uniqueId) == false)
	                            {
	                                // The key now points at the new row, so a later row with the
	                                // same pair finds it as the current item.
	                                _currentItems.Add(_uniqueId, _rec);
	                            }
	                        }
						}
                    }

				    // Process all additions on the list at the same time for efficiency
                    _iRecordsRemoved += _itemsToRemove.Count;
                    // Added and removed counts are the final list sizes, with removals applied
                    // before additions, plus the bridges dropped earlier by ReplaceAll.
                    _iRecordsAdded += _itemsToAdd.Count;
					(Bridges as RangedObservableCollection<Bridge>).RemoveRange (_itemsToRemove);
					(Bridges as RangedObservableCollection<Bridge>).AddRange (_itemsToAdd);
				}
            }

            // Logged through the shared UiConfig.Current, including when missing columns caused
            // the file to be skipped.
            RemoteConfig.UiConfig.Current.Log.Info (String.Format ("Import completed: {0} removed, {1} added, {2} retained, {3} failed", _iRecordsRemoved, _iRecordsAdded, _iRecordsRetained, _iRecordsFailed));
        }
	}
}
