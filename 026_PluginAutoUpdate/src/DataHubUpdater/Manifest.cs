/*
 * Describes an update as a list of XML-serialized file entries, each with a relative name, MD5
 * checksum, length and deletion flag. Callers run CheckForChange on each entry against the install
 * directory to set NeedsUpdate. Only after that does Manifest.IsWritable have meaningful work,
 * since it tests just the entries marked for update. Entry names are confined to the base
 * directory by a full-path prefix check before any file is compared. LicenseData and UsedLicense
 * are separate XML containers for a list of license ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Xml.Serialization;

namespace DataHubUpdater
{
    /// <summary>
    /// Manifest contains the entire contents of the manifest.xml file
    /// </summary>
    [XmlRoot("ManifestEntry")]
    public class ManifestEntry
    {
        [XmlAttribute("Name")]
        public string Name;
        [XmlAttribute("Checksum")]
        public string Checksum;
        [XmlAttribute("Length")]
        public long Length;
        [XmlAttribute("IsDeletion")]
        public bool IsDeletion;

        /// <summary>
        /// Not serialized; set by CheckForChange and read by IsWritable.
        /// </summary>
        [XmlIgnore]
        public bool NeedsUpdate;

        [XmlIgnore]
        public bool UpdateSucceeded;

        /// <summary>
        /// A missing file or a length mismatch returns false without hashing; otherwise the whole
        /// file is read into memory and its MD5, base64-encoded, must equal Checksum. Errors return
        /// false with errorMessage set.
        /// </summary>
        public bool IsSameFile(string filename, out string errorMessage)
        {
            bool result = false;
            try
            {

                if (File.Exists(filename))
                {
                    var info = new FileInfo(filename);
                    if (info.Length == this.Length)
                    {
                        MD5 md5 = MD5.Create();

                        byte[] fileContents = File.ReadAllBytes(filename);
                        md5.TransformFinalBlock(fileContents, 0, fileContents.Length);
                        var hash = this.Checksum == Convert.ToBase64String(md5.Hash);
                        if (hash)
                            result = true;
                    }
                }
                errorMessage = null;

            }
            catch (Exception err)
            {
                errorMessage = "file compare: " + err.Message + (err.InnerException != null ? ": " + err.InnerException.Message : "");
            }

            return result;

        }

        public bool FileExists(string baseDir)
        {
            if (!IsInsideDirectory(baseDir))
            {
                return false;
            }
            var file = Path.Combine(baseDir, Name);
            return File.Exists(file);
        }

        private bool IsInsideDirectory(string baseDir)
        {
            // An empty baseDir means the current directory. The trailing separator stops a sibling
            // such as "C:\app2\" from passing as inside "C:\app\"; a Name like "..\x.dll" resolves
            // to "C:\x.dll" and is rejected.
            var root = Path.GetFullPath(String.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            var full = Path.GetFullPath(Path.Combine(root, Name));
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public bool CheckForChange(string baseDir, out string errorMessage)
        {
            errorMessage = null;

            if (!IsInsideDirectory(baseDir))
            {
                errorMessage = "file compare: " + Name + " is not inside " + baseDir;
                NeedsUpdate = false;
                return NeedsUpdate;
            }

            // A deletion entry needs work only while its file still exists; if the file is already
            // gone, NeedsUpdate is not assigned and keeps its current value.
            if (this.IsDeletion && FileExists(baseDir))
            {
                // ok, file wants removing.
                NeedsUpdate = true;
            }
            else if (!this.IsDeletion)
            {
                // Any IsSameFile failure, including a missing file or a read error, counts as
                // needing an update.
                NeedsUpdate = !IsSameFile(Path.Combine(baseDir, Name), out errorMessage);
            }

            return NeedsUpdate;
        }
    }

    [XmlRoot("Manifest")]
    public class Manifest
    {
        [XmlElement("ManifestEntry")]
        public List<ManifestEntry> ManifestEntries = new List<ManifestEntry>();

        [XmlIgnore]
        public bool IsChanged;

        public bool IsWritable(string basedir, out string firstFailure)
        {
            // Names are joined here by plain concatenation, so the backslash is added to keep the
            // directory and the file name from merging into one segment.
            if (!basedir.EndsWith("/") && !basedir.EndsWith("\\"))
            {
                basedir += "\\";
            }

            foreach (var mani in this.ManifestEntries)
            {
                if (mani.NeedsUpdate)
                {
                    var fname = basedir + mani.Name;
                    // Files that do not exist yet are treated as writable, since only existing
                    // files are checked.
                    if (File.Exists(fname))
                    {
                        bool hasWrite = WriteAccess(fname);
                        if (!hasWrite)
                        {
                            firstFailure = mani.Name;
                            return false;
                        }
                    }
                }
            }

            firstFailure = null;
            return true;
        }

        public void PruneEntries(Predicate<ManifestEntry> predicate)
        {
            var deletions = new List<ManifestEntry>();
            foreach (var entry in this.ManifestEntries)
            {
                if (!predicate(entry))
                {
                    deletions.Add(entry);
                }
            }
            foreach (var del in deletions)
            {
                this.ManifestEntries.Remove(del);
            }
        }

        public static bool WriteAccess(string fileName)
        {

            // You don't have write access if the file has the ReadOnly attribute. Order is important here.
            if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0)
            {
                return false;
            }

            //http://stackoverflow.com/questions/2045713/how-to-test-if-file-write-access-is-allowed-using-c-sharp

            AuthorizationRuleCollection collection = File.GetAccessControl(fileName).GetAccessRules(true, true, typeof(SecurityIdentifier));

            IdentityReferenceCollection irc = WindowsIdentity.GetCurrent().Groups;
            string uid = WindowsIdentity.GetCurrent().User.Value;

            // Always look for deny first. IF they say no, then they really mean it, so no.
            foreach (FileSystemAccessRule rule in collection)
            {
                // A rule applies when its identity is one of the current user's groups or the
                // user's own SID.
                if (irc.Contains(rule.IdentityReference) || rule.IdentityReference.Value == uid)
                {
                    // Denies are scanned in a full pass before any allow, so a deny for WriteData
                    // overrides an allow granted through another group.
                    if (rule.AccessControlType == AccessControlType.Deny
                        && (rule.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData)
                    {
                        return false;
                    }
                }
            }

            // Then look for allows...

            foreach (FileSystemAccessRule rule in collection)
            {
                if (irc.Contains(rule.IdentityReference) || rule.IdentityReference.Value == uid)
                {
                    if (rule.AccessControlType == AccessControlType.Allow
                        && (rule.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData)
                    {
                        return true;
                    }
                }
            }


            // no allow bits? No write.
            return false;
        }
    }

    [XmlRoot("LicenseData")]
    public class LicenseData
    {
        /// <summary>
        /// XmlElement on the list writes each UsedLicense directly as a Licenses element with an Id
        /// attribute, with no wrapping list element.
        /// </summary>
        [XmlElement("Licenses")]
        public List<UsedLicense> Licenses = new List<UsedLicense>();
    }

    [XmlRoot("UsedLicense")]
    public class UsedLicense
    {
        [XmlAttribute("Id")]
        public string Id;
    }
}
