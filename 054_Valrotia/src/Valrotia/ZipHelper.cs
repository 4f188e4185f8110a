/*
 * Packs text into a password-protected, single-entry zip archive carried as "zip" followed by
 * base64. It unpacks stream or string input according to its first characters. A "PK" prefix is
 * read as a raw zip archive, a "zip" prefix as that base64 form, and anything else as plain UTF-8
 * text.
 */
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Text;

namespace Valrotia
{
	public static class ZipHelper
	{
		#region Private Fields

		private const string PK_HEADER = "PK";
		private const string ZIP_HEADER = "zip";

		/// <summary>
		/// Used by Zip when writing and by Unzip when reading, so both sides must keep the same
		/// value.
		/// </summary>
		private const string ZIP_PASSWORD = "<ZIP_PASSWORD>";

		#endregion Private Fields

		public enum ZipEncodingType
		{
			None,
			Zipped,
			ZippedAndBase64Encoded
		}

		#region Public Methods

		/// <summary>
		/// Returns null for a null stream. The whole stream is buffered first so its prefix can be
		/// inspected, and an empty stream is classed None and returns an empty string.
		/// </summary>
		public static string GetStringFromEncodedStream(Stream stream)
		{
			if (stream == null) return null;
			MemoryStream ms = new MemoryStream();
			stream.CopyTo(ms);
			byte[] bytes = ms.ToArray();

			switch (GetZipEncodingType(bytes))
			{
				case ZipEncodingType.None:
					return Encoding.UTF8.GetString(bytes, 0, bytes.Length);

				case ZipEncodingType.Zipped:
					return Unzip(bytes);

				case ZipEncodingType.ZippedAndBase64Encoded:
					return UnzipAndUUDecode(bytes);

				default:
					throw new Exception("Unexpected ZipEncodingType.");
			}
		}

		public static string GetStringFromEncodedString(string input)
		{
			switch (GetZipEncodingType(input))
			{
				case ZipEncodingType.None:
					return input;

				case ZipEncodingType.Zipped:
					// Each char is narrowed to its low byte, so the original bytes come back only
					// when every char was below 256.
					byte[] bytes = new byte[input.Length];
					for (int i = 0; i < input.Length; i++)
					{
						bytes[i] = (byte)input[i];
					}
					return Unzip(bytes);

				case ZipEncodingType.ZippedAndBase64Encoded:
					bytes = new byte[input.Length];
					for (int i = 0; i < input.Length; i++)
					{
						bytes[i] = (byte)input[i];
					}
					return UnzipAndUUDecode(bytes);

				default:
					throw new Exception("Unexpected ZipEncodingType.");
			}
		}

		public static string Zip(string data)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			return Zip(bytes);
		}

		public static string Zip(byte[] bytes)
		{
			MemoryStream ms = new MemoryStream();
			ZipOutputStream s = new ZipOutputStream(ms);
			s.Password = ZIP_PASSWORD;
			// Keeps ms open after s.Close(), which finishes the archive, so ms can still be read
			// below.
			s.IsStreamOwner = false;
			s.PutNextEntry(new ZipEntry("onlyentry"));
			s.Write(bytes, 0, bytes.Length);
			s.Close();

			// GetBuffer returns the whole backing array, so ms.Length limits the encoding to the
			// bytes written.
			string result = Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
			result = ZIP_HEADER + result;
			ms.Close();
			return result;
		}

		#endregion Public Methods

		#region Private Methods

		private static ZipEncodingType GetZipEncodingType(byte[] buffer)
		{
			int nbytes = buffer.Length;
			// PK is tested first. Output of Zip starts with "z", fails this test and lands in the
			// "zip" case.
			if (nbytes >= ZipHelper.PK_HEADER.Length && Encoding.UTF8.GetString(buffer, 0, ZipHelper.PK_HEADER.Length).CompareTo(ZipHelper.PK_HEADER) == 0)
			{
				return ZipEncodingType.Zipped;
			}
			if (nbytes >= ZipHelper.ZIP_HEADER.Length && Encoding.UTF8.GetString(buffer, 0, ZipHelper.ZIP_HEADER.Length).CompareTo(ZipHelper.ZIP_HEADER) == 0)
			{
				return ZipEncodingType.ZippedAndBase64Encoded;
			}
			return ZipEncodingType.None;
		}

		private static ZipEncodingType GetZipEncodingType(string s)
		{
			int nbytes = s.Length;
			if (nbytes >= ZipHelper.PK_HEADER.Length && s.StartsWith(ZipHelper.PK_HEADER))
			{
				return ZipEncodingType.Zipped;
			}
			if (nbytes >= ZipHelper.ZIP_HEADER.Length && s.StartsWith(ZipHelper.ZIP_HEADER))
			{
				return ZipEncodingType.ZippedAndBase64Encoded;
			}
			return ZipEncodingType.None;
		}

		private static string Unzip(byte[] zipped)
		{
			MemoryStream source = new MemoryStream(zipped);
			MemoryStream ms = new MemoryStream();
			ZipInputStream z = new ZipInputStream(source);
			ZipEntry name = z.GetNextEntry();
			// Reads only the first entry, in 32 KB chunks, until Read returns 0.
			byte[] bytes = new byte[32768];
			z.Password = ZIP_PASSWORD;
			int size;
			do
			{
				size = z.Read(bytes, 0, bytes.Length);
				ms.Write(bytes, 0, size);
			}
			while (size > 0);
			byte[] buffer = ms.GetBuffer();
			string result = Encoding.UTF8.GetString(buffer, 0, (int)ms.Length);
			source.Close();
			ms.Close();
			z.Close();
			return result;
		}

		private static string UnzipAndUUDecode(byte[] bytes)
		{
			string data = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
			// Spaces are not base64 characters, so each one is turned back into '+' before
			// decoding.
			data = data.Replace(' ', '+');
			if (data.Length < ZIP_HEADER.Length || !data.StartsWith(ZIP_HEADER, StringComparison.Ordinal))
			{
				throw new ZipException("Data header does not match zip signature");
			}
			data = data.Substring(ZIP_HEADER.Length);
			byte[] zipped = Convert.FromBase64String(data);
			return Unzip(zipped);
		}

		#endregion Private Methods
	}
}
