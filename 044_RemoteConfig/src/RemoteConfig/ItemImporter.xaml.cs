/*
 * Dialog that maps the columns of a CSV file onto the property names of an ImportSpecification.
 * Assigning that specification as DataContext starts everything: the names become combo choices,
 * and the file's first two lines are parsed with a copy of its parsing settings. The parse fills
 * Headers and builds ColumnMap, one entry per file column with its header and a sample value.
 * Picking a name in a row clears it from every other row, then writes column numbers and headers
 * back into the specification's Columns; OK does the same write before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Model;
using System.IO;
using CsvHelper;
using System.Dynamic;
using System.Collections.ObjectModel;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using System.ComponentModel;
using ITypeConverter = CsvHelper.TypeConversion.ITypeConverter;
using System.Windows.Controls.Primitives;

namespace RemoteConfig
{
	/// <summary>
	/// Interaction logic for ItemImporter.xaml
	/// </summary>
	public partial class ItemImporter : PersistentWindow, INotifyPropertyChanged
	{
		/// <summary>
		/// Choices for each row's combo; the empty first entry stands for "not assigned".
		/// </summary>
		private ObservableCollection<string> _PropertyNames;
		public ObservableCollection<string> PropertyNames
		{
			get
			{
				return _PropertyNames;
			}
			set
			{
				if (Object.Equals(_PropertyNames, value))
				{
					return;
				}
				_PropertyNames = value;
				this.OnPropertyChanged("PropertyNames");
			}
		}

		/// <summary>
		/// One entry per file column, with its position in this list equal to the file column
		/// index.
		/// </summary>
		private ObservableCollection<ImportColumnConfig> _ColumnMap;
		public ObservableCollection<ImportColumnConfig> ColumnMap
		{
			get
			{
				return _ColumnMap;
			}
			set
			{
				if (Object.Equals(_ColumnMap, value))
				{
					return;
				}
				_ColumnMap = value;
				this.OnPropertyChanged("ColumnMap");
			}
		}

		private ObservableCollection<string> _Headers;

		public ObservableCollection<string> Headers
		{
			get
			{
				return _Headers;
			}
			set
			{
				if (Object.Equals(_Headers, value))
				{
					return;
				}
				_Headers = value;
				this.OnPropertyChanged("Headers");
			}
		}


		private ObservableCollection<ObservableCollection<string>> _Rows;

		public ObservableCollection<ObservableCollection<string>> Rows
		{
			get
			{
				return _Rows;
			}
			set
			{
				if (Object.Equals(_Rows, value))
				{
					return;
				}
				_Rows = value;
				this.OnPropertyChanged("Rows");
			}
		}

		/// <summary>
		/// Specification received as DataContext; its Columns receive the chosen column numbers and
		/// headers.
		/// </summary>
		private ImportSpecification Config;

		public ItemImporter()
		{
			this.InitializeComponent();

			this.PropertyNames = new ObservableCollection<string>();
			this.ColumnMap = new ObservableCollection<ImportColumnConfig>();
			this.Headers = new ObservableCollection<string>();

			this.DataContextChanged += this.ItemImporter_DataContextChanged;

			SetWindowConfiguration("ItemImporterDialogPosition");
		}

		/// <summary>
		/// Expects the DataContext to be an ImportSpecification, since Config is used without a
		/// further check.
		/// </summary>
		private void ItemImporter_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
		{
			var config = this.DataContext as ImportSpecification;
			Config = config;

			this.PropertyNames = new ObservableCollection<string>(from x in this.Config.Columns select x.ColumnName);
			this.PropertyNames.Insert(0, "");

			// Loads the preview for the file already named in the specification, if there is one.
			OnFileChanged(Config.Filename);
		}

		/// <summary>
		/// Reads at most two lines, a header plus one data row when HaveHeader is set. Returns null
		/// if the file is missing or cannot be read, and shows the error instead of throwing it.
		/// </summary>
		private string[] LoadTwoLines(string filename)
		{
			string[] twoLines = null;
			try
			{
				if (System.IO.File.Exists(filename))
				{
					twoLines = System.IO.File.ReadLines(filename, Encoding.UTF8).Take(2).ToArray();
				}

			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message, "Error accessing file", MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
			return twoLines;
		}


		/// <summary>
		/// Copies only the parsing settings and leaves Columns null, so the preview parse is
		/// separate from the configured column list.
		/// </summary>
		private ImportSpecification CreateImportSpecification()
		{
			return new ImportSpecification()
			{
				HaveHeader = this.Config.HaveHeader,
				PointSplitChar = this.Config.PointSplitChar,
				HavePointSplitChar = this.Config.HavePointSplitChar,
				Separator = this.Config.Separator,
				Columns = null,
				ReplaceType = this.Config.ReplaceType,
				Name = "Pre-Parse"
			};
		}

		/// <summary>
		/// Parsing also refreshes Headers, so the header text used below comes from this same
		/// parse. Existing ColumnMap entries are reused so a user's assignments survive. New
		/// entries take the name at the same index in Config.Columns, or "" past its end. For
		/// example, with 3 file columns and 2 configured columns, the third entry starts
		/// unassigned. If HaveHeader is set and the file has only a header line, no rows remain and
		/// nothing is updated.
		/// </summary>
		private void OnLinesChanged()
		{
			var rows = this.ParseLines(this.LoadTwoLines(Config.Filename), this.CreateImportSpecification());
			if (rows.Count > 0)
			{
				for (int i = 0; i < rows[0].Count; i++)
				{
					ImportColumnConfig item;
					if (i < ColumnMap.Count)
					{
						item = this.ColumnMap[i];
					}
					else
					{
						item = new ImportColumnConfig()
						{
							ColumnName = this.Config.Columns.Count > i ? this.Config.Columns[i].ColumnName : "",
							ColumnNumber = i
						};
						this.ColumnMap.Add(item);
					}

					item.FileColumnHeader = i < this.Headers.Count ? this.Headers[i] : "--";
					item.Example = i < rows[0].Count ? rows[0][i] : "--";
				}
			}
		}

		/// <summary>
		/// ColumnMap is cleared only when the file gives at least one row, so a missing or empty
		/// file keeps the previous mapping.
		/// </summary>
		private void OnFileChanged(string filename)
		{
			if (!string.IsNullOrEmpty(filename))
			{
				if (this.ParseLines(this.LoadTwoLines(filename), this.CreateImportSpecification()).Count > 0)
				{
					ColumnMap.Clear();
					this.OnLinesChanged();
				}
			}
		}
		
		/// <summary>
		/// Joins the lines with "\n" into a UTF-8 stream for the CSV reader. With a header, the
		/// first row becomes Headers and is removed. For "a,b" then "1,2", Headers is [a,b] and
		/// rows is [[1,2]]. Without a header, names Column0, Column1 and so on are generated from
		/// the first row's width.
		/// </summary>
		private ObservableCollection<ObservableCollection<string>> ParseLines(string[] lines, ImportSpecification importSpec)
		{
			var rows = new ObservableCollection<ObservableCollection<string>>();
			if (lines != null && lines.Length > 0)
			{
				var stream = new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", lines)));
				rows = this.LoadCsvStream(stream, importSpec);
				if (rows.Count == 0)
				{
					return rows;
				}
				if (Config.HaveHeader == true)
				{
					this.Headers = rows[0];
					rows.RemoveAt(0);
				}
				else
				{
					this.Headers.Clear();
					for (int i = 0; i < rows[0].Count; i++)
					{
						this.Headers.Add(string.Format("Column{0}", i));
					}
				}
			}
			return rows;
		}

		private ObservableCollection<ObservableCollection<string>> LoadCsvStream(Stream input, ImportSpecification importSpec)
		{
			return ItemCsvReader.LoadCsvStream(input, importSpec);
		}
		
		private void BSelectFile_Click(Object sender, RoutedEventArgs e)
		{
			// An empty result means the prompt was cancelled, and the current file and mapping
			// stay as they are.
			var fileName = Utilities.PromptForFileOrFolder(this, "Open CSV File", null, "CSV", ".csv", multiSelect: false, fileMustExist: true);
			if (!string.IsNullOrEmpty(fileName))
			{
				this.Config.Filename = fileName;
				this.OnFileChanged(fileName);
			}
			// Brings the dialog forward again after the file prompt.
			this.Activate();

		}


		private void BOk_Click(Object sender, RoutedEventArgs e)
		{
			this.CopyColumnAssignments();
			this.DialogResult = true;
		}

		private void BCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void BHeader_Checked(object sender, RoutedEventArgs e)
		{
			// Rebuilds headers and examples for the new header setting while keeping the current
			// assignments.
			this.OnLinesChanged();
		}

		/// <summary>
		/// Keeps each property name on at most one column by clearing it from every row except the
		/// one just changed.
		/// </summary>
		private void UnsetColumnName(string name, ImportColumnConfig except)
		{
			foreach (var i in this.ColumnMap)
			{
				if (ReferenceEquals(i, except))
				{
					continue;
				}
				if (i.ColumnName == name)
				{
					i.ColumnName = string.Empty;
				}
			}

		}

		/// <summary>
		/// For each configured column, takes the first row whose name matches ignoring case.
		/// ColumnNumber becomes that row's index, which is also the file column index; it is -1
		/// when no row carries the name.
		/// </summary>
		private void CopyColumnAssignments()
		{
			var i = 0;
			foreach (var targetCol in this.Config.Columns)
			{
				var foundCol = this.ColumnMap.FirstOrDefault(x => x.ColumnName.Equals( targetCol.ColumnName, StringComparison.InvariantCultureIgnoreCase));
				if (foundCol != null)
				{
					targetCol.ColumnNumber = this.ColumnMap.IndexOf(foundCol);
					targetCol.FileColumnHeader = foundCol.FileColumnHeader;
				}
				else
				{
					targetCol.ColumnNumber = -1;
				}
				i++;
			}
		}

		/// <summary>
		/// Set while the handler runs, so SelectionChanged events raised by its own updates are
		/// ignored.
		/// </summary>
		private bool isSelectionChanging = false;
	
		private void CBProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!isSelectionChanging)
			{
				try
				{
					isSelectionChanging = true;
					var item = (sender as ComboBox).DataContext as ImportColumnConfig;
					// The newly picked property name, which then is taken away from every other
					// row.
					var newValue = e.AddedItems[0].ToString();
					UnsetColumnName(newValue, item);				
					CopyColumnAssignments();
				}
				finally
				{
					isSelectionChanging = false;
				}
				
			}
		}
	}

}
