/*
 * Edits one Modbus slave connection: it checks the connection settings before accepting, and
 * manages the connection's list of point and range mappings. Mappings can be added, edited or
 * removed from the list selection, or imported from CSV. SetDataContext supplies the app config,
 * the feature config and the client spec. The feature config's SelectedPoint follows the list
 * selection, and the layout binds to the client spec. Closing the window clears all three. A point
 * edit works on a temporary copy, which is written back only when the point dialog returns true. A
 * CSV import collects every removal and addition first and applies them in bulk.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using Microsoft.Win32;
using CsvHelper;
using CsvHelper.Configuration;
using log4net.Core;

namespace RemoteConfig.Modbus
{
	/// <summary>
	/// Interaction logic for ModbusSlaveDialog.xaml
	/// </summary>
	public partial class ModbusSlaveDialog : PersistentWindow
	{
		private UiConfig AppConfig;
		private UiModbusConfig FeatureConfig;
		private ModbusClientSpec ClientSpec;
		/// <summary>
		/// Lower bounds used by ValidateSettings. They also appear in its error text, so changing a
		/// value here updates the message too.
		/// </summary>
		private int MinimumRetryMs = 100;
		private int MinimumResponseTimeout = 10;
		private int MinimumPollMs = 1;

		public override string TranslationDomain { get { return "modbus"; } }

		string errorMessage;
		public string ErrorMessage
		{
			get { return errorMessage; }
			set
			{
				// The ordinal equality check skips the change notification when the same text is
				// set again, for example the empty string after each successful validation.
				if (String.Equals(errorMessage, value, StringComparison.Ordinal)) return;
				errorMessage = value;
				OnPropertyChanged("ErrorMessage");
			}
		}

		public ModbusSlaveDialog()
		{
			InitializeComponent();

			// When the window closes, the references to the configs and the bound client spec are
			// dropped.
			Closed += ModbusSlaveDialog_Closed;
			SetWindowConfiguration("ModbusConfigDialogPosition");
		}

		void ModbusSlaveDialog_Closed(object sender, EventArgs e)
		{
			// After this call FeatureConfig is null. This is why LVPoints_SelectionChanged checks
			// for null.
			SetDataContext(null, null, null);
		}

		public void SetDataContext(UiConfig appConfig, UiModbusConfig featureConfig, ModbusClientSpec objectConfig)
		{
			DataContext = AppConfig = appConfig;
			FeatureConfig = featureConfig;
			ClientSpec = objectConfig;
			LayoutRoot.DataContext = objectConfig;
		}

		#region Point Management

		/// <summary>
		/// Checks run in a fixed order, and only the first failure is reported. The blank checks
		/// come before the colon check, so Contains never runs on a null DataDomain. An example:
		/// with Port 0 and ConnectionRetryMs 50, only the port message is shown. ErrorMessage is
		/// cleared only when every check passes.
		/// </summary>
		bool ValidateSettings()
		{
			var pass = false;

			if (String.IsNullOrEmpty(ClientSpec.Host)) ErrorMessage = "Host name cannot be blank";
			else if (String.IsNullOrEmpty(ClientSpec.DataDomain)) ErrorMessage = "Data domain name cannot be blank";
			else if (String.IsNullOrEmpty(ClientSpec.Name)) ErrorMessage = "Connection name cannot be blank";
			else if (ClientSpec.DataDomain.Contains(':')) ErrorMessage = "Data domain name cannot contain a colon character";
			else if (ClientSpec.UnitNumber < 0 || ClientSpec.UnitNumber > 255) ErrorMessage = "Slave ID must be in the range of 0 - 255";
			else if (ClientSpec.Port < 1 || ClientSpec.Port > 65535) ErrorMessage = "Port number must be in the range 1 - 65535";
			else if (ClientSpec.ConnectionRetryMs < MinimumRetryMs) ErrorMessage = String.Format("Retry delay must be {0} ms or more", MinimumRetryMs);
			else if (ClientSpec.ResponseTimeoutMs < MinimumResponseTimeout) ErrorMessage = String.Format("Response timeout must be {0} ms or more", MinimumResponseTimeout);
			else if (ClientSpec.PollingRateMs < MinimumPollMs) ErrorMessage = String.Format("Polling rate must be {0} ms or more", MinimumPollMs);
			else if (ClientSpec.MaxMessageLength < 24 || ClientSpec.MaxMessageLength > 260) ErrorMessage = "Maximum message length must be in the range 24 - 260 bytes";
			else
			{
				ErrorMessage = String.Empty;
				pass = true;
			}

			return pass;
		}

		void BOk_Click(object sender, RoutedEventArgs e)
		{
			// The dialog stays open while validation fails, so the user can see ErrorMessage and
			// correct the field.
			if (ValidateSettings())
				DialogResult = true;
		}

		void BCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		/// <summary>
		/// When point is null, the defaults below are used as they stand. Otherwise the point's
		/// values overwrite them. The child dialog edits this copy, so a cancel leaves the original
		/// untouched. On OK, a new entry is appended to ClientSpec.Points. For an existing point,
		/// the edited values are copied back into the same object, so list references to it stay
		/// valid.
		/// </summary>
		void DoPointEdit(ModbusPointOrRangeMap point, bool isNew, bool isRange)
		{
			// Create a temporary new config entry, and copy it to the
			// selected point
			var entry = new ModbusPointOrRangeMapEx()
			{
				Type = String.Empty,
				DataTypeId = String.Empty,
				PointName = String.Empty,
				DataType = new ModbusDataTypeEx(),
				Count = 1,
				Deadband = (double?)0.0,
				ArrayLength = 0,
				NameOffset = 0,
				BitStart = -1,
				BitEnd = -1,
				AllowWrite = true,
				Address = 0,
				Block = String.Empty,
				IsRange = isRange,
				Transform = new ModbusTransform()
				{
					PointType = ModbusPointType.Float,
					Mode = ModbusTransformMode.Direct,
					Add = (double?)0.0,
					Multiply = (double?)1.0,
					ModbusMin = (double?)0.0,
					ModbusMax = (double?)1.0,
					PointMin = (double?)0.0,
					PointMax = (double?)1.0,
					ClampMin = false,
					ClampMax = false,
					ConvertType = false
				}
			};

			if (point != null) entry.CopyFrom(point);

			// The copy is linked to this connection before the point dialog binds to it.
			entry.SetClient(ClientSpec);

			// Pop up the editing dialog
			var dlg = new ModbusPointDialog();
			dlg.SetDataContext(AppConfig, FeatureConfig, ClientSpec, entry);

			if (dlg.ShowDialog() == true)
			{
				if (isNew)
				{
					var config = ClientSpec;
					config.Points.Add(entry);
				}
				else
				{
					point.CopyFrom(entry);
				}
			}
		}

		/// <summary>
		/// Builds a suggested new mapping from the selected one: same settings, next address. With
		/// no selection it returns null, and DoPointEdit then starts from its defaults. When the
		/// kind switches, the range fields are reset. A point turned into a range gets Count 1, and
		/// a range turned into a point gets Count 0.
		/// </summary>
		ModbusPointOrRangeMapEx GetNextPoint(ModbusPointOrRangeMap orig, bool isRange)
		{
			ModbusPointOrRangeMapEx next = null;

			if (orig != null)
			{
				var conv = orig as ModbusPointOrRangeMapEx;
				next = new ModbusPointOrRangeMapEx();
				next.CopyFrom(conv);
				next.Address = next.GetNextAddress();

				if (isRange != (bool)orig.IsRange)
				{
					next.ArrayLength = 0;
					next.NameOffset = 0;
					next.IsRange = isRange;
					if (isRange) next.Count = 1;
					else next.Count = 0;
				}
			}

			return next;
		}

		void BAddPoint_Click(object sender, RoutedEventArgs e)
		{
			var next = GetNextPoint(FeatureConfig.SelectedPoint, false);

			DoPointEdit(next, true, false);
		}

		void BAddRange_Click(object sender, RoutedEventArgs e)
		{
			var next = GetNextPoint(FeatureConfig.SelectedPoint, true);

			DoPointEdit(next, true, true);
		}

		void BEdit_Click(object sender, RoutedEventArgs e)
		{
			// The current IsRange of the selection decides whether the editor opens in range mode.
			if (FeatureConfig.SelectedPoint != null) DoPointEdit(FeatureConfig.SelectedPoint, false, (bool)FeatureConfig.SelectedPoint.IsRange);
		}

		void BRemove_Click(object sender, RoutedEventArgs e)
		{
			if (FeatureConfig.SelectedPoint == null) return;

			// The old index is taken before removal so the selection can move to a nearby row
			// afterwards.
			var index = LVPoints.SelectedIndex;

			// The selected items are copied into a list first, because removing from Points
			// changes LVPoints.SelectedItems while it is being enumerated.
			var list = new List<ModbusPointOrRangeMap>(LVPoints.SelectedItems.Cast<ModbusPointOrRangeMap>());

			foreach (var point in list)
				ClientSpec.Points.Remove(point);

			FeatureConfig.SelectedPoint = null;
			// An example: with five rows and the last one (index 4) removed, four rows remain, and
			// Min(4, 3) selects the new last row. If the list is now empty, index becomes -1 and
			// nothing is selected.
			index = Math.Min(index, LVPoints.Items.Count - 1);
			if (index >= 0) LVPoints.SelectedIndex = index;
		}

		void LVPoints_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only the first newly added item becomes SelectedPoint. When every item is
			// deselected, AddedItems is empty and SelectedPoint becomes null.
			if (FeatureConfig != null) FeatureConfig.SelectedPoint = (e.AddedItems.Count > 0 ? e.AddedItems[0] : null) as ModbusPointOrRangeMap;
		}

		void LVPoints_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (FeatureConfig.SelectedPoint != null)
				DoPointEdit(FeatureConfig.SelectedPoint, false, (bool)FeatureConfig.SelectedPoint.IsRange);
		}

		private ModbusTransformMode GetTransformMode(string transformtype)
		{
			ModbusTransformMode mode;

			// The parse ignores case, and any unrecognised text falls back to Direct.
			// Enum.TryParse also accepts numeric strings.
			if (!Enum.TryParse<ModbusTransformMode>(transformtype, true, out mode))
				mode = ModbusTransformMode.Direct;

			return mode;
		}

		private ModbusIoBlockType GetBlockType(string block)
		{
			ModbusIoBlockType bt;

			// Same rule as GetTransformMode: the parse ignores case, and unknown block names
			// become MB_AI.
			if (!Enum.TryParse<ModbusIoBlockType>(block, true, out bt))
				bt = ModbusIoBlockType.MB_AI;

			return bt;
		}

		void BImport_Click(object sender, RoutedEventArgs e)
		{
			var importer = new ItemImporter();
			var cols = new ObservableCollection<ImportColumnConfig>();
			int col = 0;

			// Column numbers are given in list order, from 0 to 21. LoadCsvFile finds each column
			// by this exact name, and that includes the trailing space in "Add ". The two lists
			// must be kept in step.
			cols.Add(new ImportColumnConfig() { ColumnName = "PointOrRange", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "PointName", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "Block", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "Address", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "Type", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "OneBasedAddress", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "OneBasedBitAddress", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "AllowWrite", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "Deadband", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "TransformType", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "Multiply", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "Add ", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "ModbusMin", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "ModbusMax", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "PointMin", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "PointMax", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "ClampMin", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "ClampMax", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "Convert", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "ConvertedType", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "RangeCount", ColumnNumber = col++ });
			cols.Add(new ImportColumnConfig() { ColumnName = "RangeOffset", ColumnNumber = col++ });

			var importSpec = new ImportSpecification()
			{
				HaveHeader = true,
				PointSplitChar = ".",
				HavePointSplitChar = true,
				Separator = ",",
				Columns = cols,
				ReplaceType = ImportReplaceType.ReplaceSame,
				Name = "Modbus"
			};

			importer.DataContext = importSpec;

			if (importer.ShowDialog() == true)
			{
				try
				{
					// Errors from opening or reading the file are only logged. The user sees no
					// message.
					LoadCsvFile(importSpec.Filename, importSpec);
				}
				catch (Exception ex)
				{
					UiConfig.Current.Log.Error(String.Format("Import of {0} failed: {1}", importSpec.Filename, ex.Message));
				}
			}
		}

		int GetColumnIndex(ImportSpecification importSpec, string name)
		{
			// The name match ignores case, and the first match wins. A missing column gives -1,
			// and LoadCsvFile then reads no records.
			var col = importSpec.Columns.FirstOrDefault(x => x.ColumnName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
			if (col != null) return (int)col.ColumnNumber;
			return -1;
		}

		string UniqueId(string itemId, string pointName)
		{
			// The key is the name and the address joined by "::". For example, "Flow" and "40001"
			// give "Flow::40001".
			return itemId + "::" + pointName;
		}

		bool ToBool(string s)
		{
			// Only the first character is checked. "1", "true", "Yes" and "T" count as true. "0",
			// "no", empty text and null count as false.
			return !String.IsNullOrEmpty(s) && (s[0] == '1' || s[0] == 't' || s[0] == 'T' || s[0] == 'y' || s[0] == 'Y');
		}

		double ToDouble(string s)
		{
			var dbl = 0.0;
			// Text that does not parse gives 0. The invariant culture decides the decimal
			// separator.
			Double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dbl);
			return dbl;
		}

		int ToInt(string s)
		{
			var i = 0;
			// This parse uses the current culture with the default integer style. Blank or
			// non-numeric text gives 0.
			Int32.TryParse(s, out i);
			return i;
		}

		private void LoadCsvFile(string filename, ImportSpecification importSpec)
		{
			var config = new CsvHelper.Configuration.Configuration(CultureInfo.InvariantCulture)
			{
				CultureInfo = CultureInfo.InvariantCulture,
				HasHeaderRecord = (bool)importSpec.HaveHeader,
				Delimiter = importSpec.Separator,
				IgnoreBlankLines = true,
				IgnoreQuotes = false,
				LineBreakInQuotedFieldIsBadData = true,
				TrimOptions = TrimOptions.Trim,
				Encoding = Encoding.UTF8,
				DetectColumnCountChanges = false,
				BadDataFound = c => { }
			};

			// Points is swapped for a ranged collection that holds the same items. The bulk
			// RemoveRange and AddRange at the end cast to this type.
			if (ClientSpec.Points is RangedObservableCollection<ModbusPointOrRangeMap> == false)
				ClientSpec.Points = new RangedObservableCollection<ModbusPointOrRangeMap>(ClientSpec.Points);

			// Convert our column names to numbers
			var pointOrRangeColumn = GetColumnIndex(importSpec, "PointOrRange");
			var pointNameColumn = GetColumnIndex(importSpec, "PointName");
			var blockColumn = GetColumnIndex(importSpec, "Block");
			var addressColumn = GetColumnIndex(importSpec, "Address");
			var typeColumn = GetColumnIndex(importSpec, "Type");
			var oneBasedAddressColumn = GetColumnIndex(importSpec, "OneBasedAddress");
			var oneBasedBitColumn = GetColumnIndex(importSpec, "OneBasedBitAddress");
			var allowWriteColumn = GetColumnIndex(importSpec, "AllowWrite");
			var deadBandColumn = GetColumnIndex(importSpec, "Deadband");
			var transformTypeColumn = GetColumnIndex(importSpec, "TransformType");
			var multiplyColumn = GetColumnIndex(importSpec, "Multiply");
			var addColumn = GetColumnIndex(importSpec, "Add ");
			var modbusMinColumn = GetColumnIndex(importSpec, "ModbusMin");
			var modbusMaxColumn = GetColumnIndex(importSpec, "ModbusMax");
			var pointMinColumn = GetColumnIndex(importSpec, "PointMin");
			var pointMaxColumn = GetColumnIndex(importSpec, "PointMax");
			var clampMinColumn = GetColumnIndex(importSpec, "ClampMin");
			var clampMaxColumn = GetColumnIndex(importSpec, "ClampMax");
			var convertTypeColumn = GetColumnIndex(importSpec, "Convert");
			var convertedTypeColumn = GetColumnIndex(importSpec, "ConvertedType");
			var rangeCountColumn = GetColumnIndex(importSpec, "RangeCount");
			var rangeOffsetColumn = GetColumnIndex(importSpec, "RangeOffset");

			var errors = 0;
			var retained = 0;
			var added = 0;
			var removed = 0;

			var rootCategory = ClientSpec.Points;

			// Every one of the 22 columns must resolve. If any is missing, the file is never
			// opened, and the log still reports four zero counts.
			if (pointNameColumn != -1 &&
				pointOrRangeColumn != -1 &&
				blockColumn != -1 &&
				addressColumn != -1 &&
				typeColumn != -1 &&
				oneBasedAddressColumn != -1 &&
				oneBasedBitColumn != -1 &&
				allowWriteColumn != -1 &&
				deadBandColumn != -1 &&
				transformTypeColumn != -1 &&
				multiplyColumn != -1 &&
				addColumn != -1 &&
				modbusMinColumn != -1 &&
				modbusMaxColumn != -1 &&
				pointMinColumn != -1 &&
				pointMaxColumn != -1 &&
				clampMinColumn != -1 &&
				clampMaxColumn != -1 &&
				convertTypeColumn != -1 &&
				convertedTypeColumn != -1 &&
				rangeCountColumn != -1 &&
				rangeOffsetColumn != -1)
			{
				// Fields are read by position (ColumnNumber), not by the header names in the file.
				// The header row is only consumed and skipped.
				using (TextReader fileReader = new StreamReader(filename, Encoding.UTF8, true))
				{
					using (var csv = new CsvReader(fileReader, config))
					{
						var uniques = new Dictionary<string, ModbusPointOrRangeMap>();
						var toRemove = new List<ModbusPointOrRangeMap>();
						var toAdd = new List<ModbusPointOrRangeMap>();

						if ((bool)importSpec.HaveHeader)
						{
							csv.Read();
							csv.ReadHeader();
						}

						// If we are to replace all existing points, mark them as such now
						if (importSpec.ReplaceType == ImportReplaceType.ReplaceAll)
						{
							// ReplaceAll queues every existing point for removal and leaves the
							// lookup table empty, so every valid row is added. The removals are
							// applied with the others once the whole file is read.
							toRemove.AddRange(ClientSpec.Points);
						}
						else
						{
							// Create a dictionary of existing points for quicker access (overrides don't create duplicates)
							foreach (ModbusPointOrRangeMapEx point in ClientSpec.Points)
								if (!uniques.ContainsKey(UniqueId(point.PointName, point.AddressString)))
									uniques.Add(UniqueId(point.PointName, point.AddressString), point);
						}

						// Read records
						while (csv.Read())
						{
							// All fields are read before the blank check. Boolean, double and
							// integer fields that are empty or unparseable become false or 0.
							var pointOrRange = csv.GetField<string>(pointOrRangeColumn);
							var pointName = csv.GetField<string>(pointNameColumn);
							var block = csv.GetField<string>(blockColumn);
							var address = csv.GetField<string>(addressColumn);
							var type = csv.GetField<string>(typeColumn);
							var oneBasedAddress = ToBool(csv.GetField<string>(oneBasedAddressColumn));
							var oneBasedBitAddress = ToBool(csv.GetField<string>(oneBasedBitColumn));
							var allowWrite = ToBool(csv.GetField<string>(allowWriteColumn));
							var deadband = ToDouble(csv.GetField<string>(deadBandColumn));
							var transformType = csv.GetField<string>(transformTypeColumn);
							var multiply = ToDouble(csv.GetField<string>(multiplyColumn));
							var add = ToDouble(csv.GetField<string>(addColumn));
							var modbusMin = ToDouble(csv.GetField<string>(modbusMinColumn));
							var modbusMax = ToDouble(csv.GetField<string>(modbusMaxColumn));
							var pointMin = ToDouble(csv.GetField<string>(pointMinColumn));
							var pointMax = ToDouble(csv.GetField<string>(pointMaxColumn));
							var clampMin = ToBool(csv.GetField<string>(clampMinColumn));
							var clampMax = ToBool(csv.GetField<string>(clampMaxColumn));
							var convertType = ToBool(csv.GetField<string>(convertTypeColumn));
							var convertedType = csv.GetField<string>(convertedTypeColumn);
							var rangeCount = ToInt(csv.GetField<string>(rangeCountColumn));
							var rangeOffset = ToInt(csv.GetField<string>(rangeOffsetColumn));

							// Ignore blank lines
							if (!String.IsNullOrEmpty(pointOrRange) &&
								!String.IsNullOrEmpty(pointName) &&
								!String.IsNullOrEmpty(address) &&
								!String.IsNullOrEmpty(block) &&
								!String.IsNullOrEmpty(type))
							{
								// A failure in a row is counted and logged, and then the next row
								// is read, so one bad row does not stop the import.
								try
								{
									var uniqueId = UniqueId(pointName, address);

									string error;

									var regType = GetBlockType(block);

									ModbusPointOrRangeMap curr = uniques.ContainsKey(uniqueId) ? uniques[uniqueId] : null;

									var dt = ModbusPointOrRangeMapEx.CreateDataType(regType, type, out error);
									// An unknown block and type combination throws here and is
									// counted as a failed row.
									if (dt == null) throw new Exception(error);

									// The point type is "i2" unless Convert is true and
									// ConvertedType is given. error holds the result of the last
									// lookup that ran.
									var pt = ModbusPointOrRangeMapEx.GetPointType("i2", out error);
									if (convertType && !String.IsNullOrWhiteSpace(convertedType))
										pt = ModbusPointOrRangeMapEx.GetPointType(convertedType, out error);
									if (!String.IsNullOrEmpty(error)) throw new Exception(error);

									var modeType = GetTransformMode(transformType);
									var transform = new ModbusTransform(pt, modeType, multiply, add, modbusMin, modbusMax, pointMin, pointMax, clampMin, clampMax, convertType);

									// Any value in PointOrRange other than "range" (in any case)
									// makes a single point.
									var isRange = pointOrRange.Equals("range", StringComparison.InvariantCultureIgnoreCase);

									var newItem = new ModbusPointOrRangeMapEx()
									{
										PointName = pointName,
										Transform = transform,
										Type = type,
										AllowWrite = allowWrite,
										Deadband = deadband,
										NameOffset = rangeOffset,
										Count = rangeCount,
										IsRange = isRange,
										DataType = dt,
										Block = regType.ToString(),
										DataTypeId = ""
									};


									newItem.SetClient(ClientSpec);
									newItem.AddressString = address;

									// Handle replace types
									if (curr != null)
									{
										// ReplaceNone keeps the existing point and drops the row,
										// counting it as retained. ReplaceSame queues the existing
										// point for removal and drops its key, so the new item can
										// take over the key below.
										if (importSpec.ReplaceType == ImportReplaceType.ReplaceNone)
										{
											retained++;
											newItem = null;
										}
										else if (importSpec.ReplaceType == ImportReplaceType.ReplaceSame)
										{
											toRemove.Add(curr);
											uniques.Remove(uniqueId);
										}
									}

									if (newItem != null)
									{
										toAdd.Add(newItem);
										// Registering the new item lets later rows in the same
										// file with the same name and address find it as curr.
										if (uniques.ContainsKey(uniqueId) == false)
											uniques.Add(uniqueId, newItem);
									}
								}
								catch (Exception ex)
								{
									errors++;
									UiConfig.Current.Log.Error(String.Format("Import line failed: {0}: {1}", pointName, ex.Message));
								}

							}

						}

						// Removals and additions are applied in bulk only after the whole file is
						// read. If a read error escapes the loop, the list stays as it was.
						removed += toRemove.Count;
						added += toAdd.Count;

						(ClientSpec.Points as RangedObservableCollection<ModbusPointOrRangeMap>).RemoveRange(toRemove);
						(ClientSpec.Points as RangedObservableCollection<ModbusPointOrRangeMap>).AddRange(toAdd);
					}
				}
			}

			// This summary is logged even when nothing was read. removed and added count what was
			// queued, not what the collection actually changed.
			UiConfig.Current.Log.Info(String.Format("Import completed: {0} removed, {1} added, {2} retained, {3} failed", removed, added, retained, errors));
		}

		#endregion
	}
}
