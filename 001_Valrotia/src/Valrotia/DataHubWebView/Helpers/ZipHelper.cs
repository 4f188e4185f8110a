/*
 * Turns text that may arrive plain, as raw zip bytes, or as base-64 of a zip archive behind a
 * 'zip' prefix back into a string, and produces that prefixed form from a string. Both entry
 * points read the leading characters to pick an encoding type. They then route to Unzip directly,
 * or through UnzipAndUUDecode, which strips the prefix and base-64-decodes first. Zip and Unzip
 * share the ZIP_PASSWORD constant, so only archives written with that password read back, and the
 * output of Zip passed to GetStringFromEncodedString returns the original text.
 */
using System;
using System.IO;
using System.Text;

namespace Valrotia.DataHubWebView.Helpers
{
    /// <summary>
    /// Gets base-64 strings that are UU-encoded and compressed, or plain base-64 strings, or pure strings.
    /// </summary>
    public static class ZipHelper
    {
        private const string PK_HEADER = "PK"; // data is encoded, zipped, but not uu-encoded
        private const string ZIP_HEADER = "zip"; // data is encoded, zipped, and uu-encoded
        private const string ZIP_PASSWORD = "<zip-password>";

        /// <summary>
        /// Chosen from the leading bytes of the input; None means the input is treated as UTF-8
        /// text unchanged.
        /// </summary>
        public enum ZipEncodingType
        {
            None = 0,
            Zipped,
            ZippedAndBase64Encoded
        }

        /// <summary>
        /// Retrieves a string from the supplied stream, checks for zip header. This stream may or may not be zipped.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string GetStringFromEncodedStream(Stream stream)
        {
            if (stream == null)
                return null;

            // A response stream from the network (WebClient, HttpWebRequest) cannot seek; it is
            // read into memory first.
            if (!stream.CanSeek)
            {
                MemoryStream buffered = new MemoryStream();
                stream.CopyTo(buffered);
                buffered.Position = 0;
                stream = buffered;
            }

            long startPosition = stream.Position; // so we can return stream to its original position.

            // The whole stream is read from offset 0 regardless of the current position, and the
            // position is restored afterwards, so the caller's stream is left where it was.
            byte[] buffer = new byte[stream.Length];
            stream.Position = 0;
            int total = 0, read;
            // Read may return fewer bytes than requested, so the loop continues until the buffer
            // is full or the stream ends.
            while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
                total += read;

            stream.Position = startPosition; // return it back to its original position.

            switch (GetZipEncodingType(buffer))
            {
                case ZipEncodingType.None:
                    return Encoding.UTF8.GetString(buffer, 0, (int)stream.Length);

                case ZipEncodingType.Zipped:
                    return ZipHelper.Unzip(buffer);

                case ZipEncodingType.ZippedAndBase64Encoded:
                    return ZipHelper.UnzipAndUUDecode(buffer);

                default:
                    throw new Exception("Unexpected ZipEncodingType.");
            }
        }

        /// <summary>
        /// Retrieves a string from the supplied input, checks for zip header. This input may or may not be zipped.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetStringFromEncodedString(string input)
        {
            byte[] buffer;

            switch (GetZipEncodingType(input))
            {
                case ZipEncodingType.None:
                    return input;

                case ZipEncodingType.Zipped:
                    // Each char is narrowed to its low byte, which keeps ASCII base-64 text and
                    // single-byte characters intact; characters above 255 lose their high bits.
                    buffer = new byte[input.Length];
                    for (int i = 0; i < input.Length; i++)
                        buffer[i] = (byte)input[i];
                    return ZipHelper.Unzip(buffer);

                case ZipEncodingType.ZippedAndBase64Encoded:
                    buffer = new byte[input.Length];
                    for (int i = 0; i < input.Length; i++)
                        buffer[i] = (byte)input[i];
                    return ZipHelper.UnzipAndUUDecode(buffer);

                default:
                    throw new Exception("Unexpected ZipEncodingType.");
            }
        }

        public static string Zip(string data)
        {
            MemoryStream msZipStream = new MemoryStream();

            ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipOutputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(msZipStream);
            zipOutputStream.Password = ZIP_PASSWORD;
            // Setting IsStreamOwner to false keeps msZipStream open when the zip stream is closed,
            // so its bytes can still be read afterwards.
            zipOutputStream.IsStreamOwner = false;

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
            zipOutputStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("onlyentry"));
            zipOutputStream.Write(bytes, 0, bytes.Length);
            // Closing finishes the entry and the archive before the underlying buffer is read.
            zipOutputStream.Close();
            // GetBuffer can be longer than the data written, so only Length bytes are encoded.
            data = System.Convert.ToBase64String(msZipStream.GetBuffer(), 0, (int)msZipStream.Length);
            data = ZIP_HEADER + data;
            msZipStream.Close();
            return data;
        }

        /// <summary>
        /// The 'zip' prefix is tested before 'PK'. Input shorter than a prefix skips that test, so
        /// an empty buffer gives None.
        /// </summary>
        private static ZipEncodingType GetZipEncodingType(byte[] buffer)
        {
            if (buffer.Length >= ZIP_HEADER.Length)
                if (Encoding.UTF8.GetString(buffer, 0, ZIP_HEADER.Length).CompareTo(ZIP_HEADER) == 0)
                    return ZipEncodingType.ZippedAndBase64Encoded;

            if (buffer.Length >= PK_HEADER.Length)
                if (Encoding.UTF8.GetString(buffer, 0, PK_HEADER.Length).CompareTo(PK_HEADER) == 0)
                    return ZipEncodingType.Zipped;

            return ZipEncodingType.None;
        }

        private static ZipEncodingType GetZipEncodingType(string s)
        {
            if (s.Length >= ZIP_HEADER.Length)
                if (s.StartsWith(ZIP_HEADER))
                    return ZipEncodingType.ZippedAndBase64Encoded;

            if (s.Length >= PK_HEADER.Length)
                if (s.StartsWith(PK_HEADER))
                    return ZipEncodingType.Zipped;

            return ZipEncodingType.None;
        }

        private static string Unzip(byte[] zipped)
        {
            MemoryStream msInput = new MemoryStream(zipped);
            MemoryStream msOutput = new MemoryStream();

            ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(msInput);
            // Positions the stream at the first entry; only that entry is read, matching the
            // single entry Zip writes. The password is set before the first Read, and data is
            // copied in 32 KB chunks.
            zipInputStream.GetNextEntry();

            int count;
            byte[] data = new byte[32768];
            zipInputStream.Password = ZIP_PASSWORD;
            while ((count = zipInputStream.Read(data, 0, data.Length)) > 0)
                msOutput.Write(data, 0, count);

            byte[] buffer = msOutput.GetBuffer();

            string result = Encoding.UTF8.GetString(buffer, 0, (int)msOutput.Length);

            msInput.Close();
            msOutput.Close();
            zipInputStream.Close();

            return result;
        }

        private static string UnzipAndUUDecode(byte[] bytes)
        {
            string base64 = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            // Base-64 text contains no spaces, so each space is taken to be a '+' and restored
            // before decoding.
            base64 = base64.Replace(' ', '+');

            if (base64.Length < ZIP_HEADER.Length ||
                base64.StartsWith(ZIP_HEADER, StringComparison.Ordinal) == false)
            {
                // Thrown for bytes that lack the prefix; FromBase64String below throws
                // FormatException on invalid base-64.
                throw new ICSharpCode.SharpZipLib.Zip.ZipException("Data header does not match zip signature");
            }

            base64 = base64.Substring(ZIP_HEADER.Length);
            byte[] zipped = Convert.FromBase64String(base64);
            return Unzip(zipped);
        }
    }
}
