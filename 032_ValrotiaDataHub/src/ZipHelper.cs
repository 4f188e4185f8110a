using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace Valrotia.DataHub
{
	public class ZipHelper
	{
		const string PK_HEADER = "PK";
		const string ZIP_HEADER = "zip";
		const string ZIP_PASSWORD = "<zip-password>";

		/// <summary>
		/// Scans the specified text and returns true if it starts with the ZIP string.
		/// </summary>
		public static bool IsZipped(string text)
		{
			// Only a lowercase "zip" prefix counts; null or empty text is never zipped.
			return (!String.IsNullOrEmpty(text) && (text.StartsWith(ZIP_HEADER)));
		}

		/// <summary> 
		/// Decompresses a base-64 encoded & compressed string using SharpZipLib. 
		/// </summary> 
		/// <param name="text">The base-64 input string</param> 
		/// <returns>The decompressed string value</returns> 
		public static string Unzip(string text)
		{
			if (String.IsNullOrEmpty(text))
				return text;

			// If the text is still marked as "zip", remove this header.
			if (text.StartsWith(ZIP_HEADER))
				text = text.Substring(ZIP_HEADER.Length);

			// Spaces are turned back into '+', e.g. where a '+' in the base-64 text became a space
			// in transit.
			text = text.Replace(@" ", @"+");

			MemoryStream inStream = new MemoryStream(Convert.FromBase64String(text));
			ZipInputStream unzip = new ZipInputStream(inStream);
			MemoryStream outStream = new MemoryStream();
			// Only the first entry in the archive is read; the password is set after the entry is
			// opened.
			unzip.GetNextEntry();

			byte[] data = new byte[1024];
			unzip.Password = ZIP_PASSWORD;
			int bytesRead;

			do
			{
				bytesRead = unzip.Read(data, 0, data.Length);
				outStream.Write(data, 0, bytesRead);
			} while (bytesRead > 0);

			// GetBuffer may be longer than the data, so decoding is limited to the stream's
			// Length.
			byte[] outBytes = outStream.GetBuffer();
			string outString = Encoding.UTF8.GetString(outBytes, 0, (int)outStream.Length);

			// Close off the streams begore exit.
			inStream.Close();
			outStream.Close();
			unzip.Close();

			return outString;
		}
	}
}
