using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.IO;
using System.Text;
using CsvHelper;
using CsvHelper.Configuration;
using Valrotia.NancyApi.Model;

namespace RemoteConfig
{
	/// <summary>
	/// Reads the rows of an item file for the item importer (ItemImporter), each row its fields as
	/// text.
	/// </summary>
	public static class ItemCsvReader
	{
		public static ObservableCollection<ObservableCollection<string>> LoadCsvStream(Stream input, ImportSpecification importSpec)
		{
			var rows = new ObservableCollection<ObservableCollection<string>>();
			// Every line is read as a record because ParseLines handles the header. Fields are
			// trimmed, blank lines are skipped, and bad data is ignored rather than thrown.
			var configuration = new CsvHelper.Configuration.Configuration(System.Globalization.CultureInfo.InvariantCulture)
			{
				CultureInfo = System.Globalization.CultureInfo.InvariantCulture,
				Delimiter = importSpec.Separator,
				Encoding = Encoding.UTF8,
				DetectColumnCountChanges = false,
				HasHeaderRecord = false,
				IgnoreBlankLines = true,
				IgnoreQuotes = false,
				LineBreakInQuotedFieldIsBadData = true,
				TrimOptions = TrimOptions.Trim,
				BadDataFound = context =>
				{
				},
			};
			using (var reader = new StreamReader(input, Encoding.UTF8, true))
			using (var csv = new CsvReader(reader, configuration))
			{
				foreach (dynamic rec in csv.GetRecords<dynamic>())
				{
					var row = new ObservableCollection<string>();
					// Each record is an ExpandoObject enumerated in the order its fields were
					// added; values become strings and null stays null.
					foreach (KeyValuePair<string, Object> prop in rec as ExpandoObject)
					{
						row.Add(prop.Value?.ToString());
					}
					rows.Add(row);
				}
			}
			return rows;
		}
	}
}
