/*
 * Scans a directory tree for XML page files and prints one c:PageConfig line per file to standard
 * output. Main lists the files with GetFilesRecursive and reads each one. If a file starts with
 * the bytes "zip", the rest is base64 text that Unzip expands; otherwise the start of the file is
 * read as UTF-8 text. Five regexes pull attribute values out of that text into PageInfo objects.
 * After all files are read, each PageInfo is written out with ampersands escaped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;

namespace WVPageInfo {

    class PageInfo {
        public string Folder;
        public string FileName;
        public string Extension;
        public string PageName;
        public string Owner;
        public string Description;
        public string LastEditedBy;
        public string LastEditedDateTime;
        public PageInfo(string filename) { }
        /// <summary>
        /// Backslashes in the folder become '/', and the extension is split off the file name. For
        /// example, "Main.xml" gives Extension ".xml" and FileName "Main".
        /// </summary>
        public PageInfo(string folder, string filename, string pagename, string owner, string desc, string lasteditor, string lastedittime) {
            Folder = folder.Replace('\\','/');
            PageName = pagename;
            Owner = owner;
            Description = desc;
            LastEditedBy = lasteditor;
            LastEditedDateTime = lastedittime;
            Extension = Path.GetExtension(filename);
            FileName = Path.GetFileNameWithoutExtension(filename);
        }
    }
    class WVPageInfo
    {
        const string PK_HEADER = "PK";
        const string ZIP_HEADER = "zip";
        const string ZIP_PASSWORD = "<zip-password>"; // the designer's (001's ZipHelper)
        /// <summary>
        /// Caps how much of each file is decoded: 4096 base64 characters, or 4096 bytes of plain
        /// text.
        /// </summary>
        const int MAX_CHARS = 4096;
        static string baseDir = null;
        #region Utility Functions
        static string XmlEncode(string input)
        {
            return Regex.Replace(input, "&", "&amp;");
        }
        public static string RegexValue(Regex pattern, string target, int maxlen)
        {
            string retval = string.Empty;
            // the match returned will contain at most two elements, [0] will be the entire match and [1] will be the contents of group[1]
            Match m = pattern.Match(target, 0, maxlen);
            // Returns the first capture of group 1 when the pattern matches within the first
            // maxlen characters. Returns an empty string when nothing matches.
            if (m.Groups[0].Success && m.Groups.Count > 1)
                retval = m.Groups[1].Captures[0].Value;
            return retval;
        }


/// <summary>
/// Fetches all of the XML files from a directory and all subdirectories
/// </summary>
/// <param name="root">The starting directory</param>
/// <returns>List of XML filenames from the directory and all subdirectories</returns>
public static List<string> GetFilesRecursive(string root) {
    List<string> result = new List<string>();
 
    // Add all XML files in this directory and its subdirectories to the result List
    if (Directory.Exists(root))
    {
        // The list is empty when root does not exist.
        foreach (string f in Directory.GetFiles(root, "*.xml", SearchOption.AllDirectories) )
        {
            // Keeps only names that really end in ".xml", ignoring case.
            if (f.EndsWith(".xml",StringComparison.InvariantCultureIgnoreCase))
                result.Add(f);
        }
    }

    // Return the list
    return result;
}

        #endregion
        #region Main Method

        static void Main(string[] args)
        {
            // UTF-8 output keeps non-ASCII attribute values intact on the console.
            Console.OutputEncoding = Encoding.UTF8;
            if (args.Length < 1)
            {
                Console.WriteLine("Page information requires a base directory argument");
                return;
            }

            baseDir = args[0];

            var allPageFiles = GetFilesRecursive(baseDir);
            // <c:PageConfig Folder="" FileName="Main" PageName="" Owner="" Description="" LastEditedBy="" LastEditedDateTime="" />
            Regex pgName_toXml = new Regex("PageName=\"([^\"]*)\"");
            Regex owner_toXml = new Regex("Owner=\"([^\"]*)\"");
            Regex desc_toXml = new Regex("Description=\"([^\"]*)\"");
            Regex lastedtr_toXml = new Regex("LastEditedBy=\"([^\"]*)\"");
            Regex lastedt_toXml = new Regex("LastEditedDateTime=\"([^\"]*)\"");

            List<PageInfo> pages = new List<PageInfo>();
            foreach (var file in allPageFiles)
            {
                // Strips the base directory and any leading separator. For example, with base
                // "C:\site", the file "C:\site\pages\Main.xml" becomes "pages\Main.xml".
                string relPath = file.Substring(baseDir.Length).TrimStart('\\', '/');

                byte[] buffer = File.ReadAllBytes(file);
                // At least four bytes are needed, so the three header bytes can be indexed safely.
                if (buffer.Length> ZIP_HEADER.Length)
                {
                    try
                    {
                        string source;

                        if (buffer[0] == ZIP_HEADER[0] && buffer[1] == ZIP_HEADER[1] && buffer[2]==ZIP_HEADER[2])
                        {
                            // Spaces are turned back into '+' before decoding. Only the first 4096
                            // characters are decoded; 4096 is a multiple of 4, so a prefix of
                            // valid base64 still decodes cleanly. A shorter payload whose length
                            // is not a multiple of 4 throws and is skipped by the catch.
                            char[] chars = Encoding.UTF8.GetChars(buffer, ZIP_HEADER.Length, buffer.Length - ZIP_HEADER.Length);
                            for (int i = 0, l= Math.Min(MAX_CHARS,chars.Length); i<l; i++)
                                if (chars[i] == ' ') chars[i] = '+';

                            source = Unzip(Convert.FromBase64CharArray(chars, 0, Math.Min(MAX_CHARS,chars.Length)), MAX_CHARS);
                        }
                        else
                        {
                            // A multi-byte character cut off at byte 4096 decodes as a replacement
                            // character.
                            source = Encoding.UTF8.GetString(buffer, 0, Math.Min(MAX_CHARS, buffer.Length));
                        }

                        // A missing attribute yields an empty string rather than an error.
                        string name = RegexValue(pgName_toXml, source , source.Length);
                        string owner = RegexValue(owner_toXml, source, source.Length);
                        string desc = RegexValue(desc_toXml, source, source.Length);
                        string lasted = RegexValue(lastedtr_toXml, source, source.Length);
                        string lastedt = RegexValue(lastedt_toXml, source, source.Length);

                        // Any exception while reading or decoding is swallowed, so that file gets
                        // no output line.
                        PageInfo info = new PageInfo(Path.GetDirectoryName(relPath), Path.GetFileName(relPath), name, owner, desc, lasted, lastedt);
                        pages.Add(info);
                    }
                    catch { }
                }
            }

            foreach (var page in pages)
            {
                // FileName has already lost its extension, so this strips one more dot-suffix. For
                // example, "a.b.xml" is stored as "a.b" and printed as "a".
                Console.WriteLine(string.Format("\t<c:PageConfig Folder=\"{0}\" FileName=\"{1}\" PageName=\"{2}\" Owner=\"{3}\" Description=\"{4}\" LastEditedBy=\"{5}\" LastEditedDateTime=\"{6}\"/>",
                XmlEncode(page.Folder), XmlEncode(Path.GetFileNameWithoutExtension(page.FileName)), XmlEncode(page.PageName), XmlEncode(page.Owner), XmlEncode(page.Description), XmlEncode(page.LastEditedBy), XmlEncode(page.LastEditedDateTime)));
            }
        }


#endregion
#region Zip

        /// <summary>
        /// Expands the first entry of a zip archive held in memory and returns its text as UTF-8.
        /// Decompression stops once at least maxlen bytes have been produced.
        /// </summary>
        private static string Unzip(byte[] zipped, int maxlen)
        {
            MemoryStream zipStream = new MemoryStream(zipped);
            MemoryStream mOut = new MemoryStream();

            // Create a ZipInputStream as our Stream that we pipe to
            ZipInputStream inputStream = new ZipInputStream(zipStream);

            // Positions the stream on the first entry; Read then returns that entry's data.
            inputStream.GetNextEntry();

            byte[] b = new byte[1024];     // a byte buffer
            inputStream.Password = ZIP_PASSWORD;
            int size;

            // Loop the unzip process until either the size read == 0 or we have enough
            // data in the mOut buffer.
            do
            {
                // The length is checked only after each 1024-byte write, so the result can exceed
                // maxlen by up to 1023 bytes.
                size = inputStream.Read(b, 0, b.Length);
                mOut.Write(b, 0, size);

            } while (size > 0 && mOut.Length < maxlen);

            // Get the expanded data into a byte array
            byte[] buffer = mOut.GetBuffer();

            // Convert it to a String
            string modelData = Encoding.UTF8.GetString(buffer, 0, (int)mOut.Length);

            // close both streams
            zipStream.Close();
            // GetBuffer can be longer than the data written, which is why the decode above uses
            // mOut.Length.
            mOut.Close();
            inputStream.Close();

            // return the string we've expanded
            return modelData;
        }

        #endregion
    }
}
