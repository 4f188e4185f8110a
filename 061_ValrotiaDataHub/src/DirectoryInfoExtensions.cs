using System;
using System.Collections.Generic;
using System.IO;

namespace Valrotia.DataHub
{
    /// <summary>
    /// Extensions for DirectoryInfo object.
    /// </summary>
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Enumerate directories without raising UnauthorizedAccessException as DirectoryInfo.GetDirectory does.
        /// </summary>
        /// <param name="directory">Starting directory.</param>
        /// <param name="searchOption">Search options - recursive or directory only.</param>
        /// <returns>Enumerated directories.</returns>
        public static DirectoryInfo[] SafeGetDirectories(this DirectoryInfo directory, string searchPattern = null, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            // Results keep discovery order: first the matching children of a directory, then the
            // matches found under each of its subdirectories in turn.
            List<DirectoryInfo> directories = new List<DirectoryInfo>();

            AddDirectories(directory, searchPattern, searchOption, ref directories);

            return directories.ToArray();
        }

        /// <summary>
        /// Add directories while ignoring errors.
        /// </summary>
        /// <param name="searchPattern">Search Pattern for directories.</param>
        /// <param name="directory">Parent directory.</param>
        /// <param name="searchOption">Whether to add all subdirectories or only the starting directory.</param>
        /// <param name="directories">Directory list.</param>
        private static void AddDirectories(DirectoryInfo directory, string searchPattern, SearchOption searchOption, ref List<DirectoryInfo> directories)
        {
            // Each level has its own try, so an error in one directory drops only that directory's
            // remaining work. Entries already added stay in the list.
            try
            {
                // A null or empty pattern lists every child. The pattern only decides what is
                // added; the recursion below walks all children, so a match nested under a
                // non-matching parent is still found.
                foreach (DirectoryInfo subDirectory in String.IsNullOrEmpty(searchPattern) ? directory.GetDirectories() : directory.GetDirectories(searchPattern))
                {
                    directories.Add(subDirectory);
                }

                if (searchOption == SearchOption.AllDirectories)
                {
                    foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                    {
                        AddDirectories(subDirectory, searchPattern, searchOption, ref directories);
                    }
                }
            }
            catch (Exception)
            {
                // Suppress security errors or whatever other exception can be raised.
            }
        }


        /// <summary>
        /// Enumerate files while suppressing the UnauthorizedAccessException that DirectoryInfo.GetFiles raises.
        /// </summary>
        /// <param name="searchOption">Search options - recursive or directory only.</param>
        /// <returns>Enumerated files.</returns>
        public static FileInfo[] SafeGetFiles(this DirectoryInfo directory, string searchPattern = null, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            List<FileInfo> files = new List<FileInfo>();
            
            AddFiles(directory, searchPattern, searchOption, ref files);

            return files.ToArray();
        }

        /// <summary>
        /// Add files while ignoring errors.
        /// </summary>
        /// <param name="searchPattern">Search pattern for files.</param>
        /// <param name="directory">Parent directory.</param>
        /// <param name="searchOption">Whether to add all subdirectories or only the starting directory.</param>
        /// <param name="files">File list.</param>
        private static void AddFiles(DirectoryInfo directory, string searchPattern, SearchOption searchOption, ref List<FileInfo> files)
        {
            // Files of this directory are gathered under their own try, so a failed file listing
            // does not stop the walk into subdirectories.
            try
            {
                if (String.IsNullOrEmpty(searchPattern))
                {
                    files.AddRange(directory.GetFiles());
                }
                else
                {
                    // The pattern is applied one directory at a time. Recursion is done by hand so
                    // that each level's errors can be suppressed separately.
                    files.AddRange(directory.GetFiles(searchPattern, SearchOption.TopDirectoryOnly));
                }
            }
            catch (Exception)
            {
                // Suppress security errors or whatever other exception can be raised.
            }

            if (searchOption == SearchOption.AllDirectories)
            {
                try
                {
                    foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                    {
                        AddFiles(subDirectory, searchPattern, searchOption, ref files);
                    }
                }
                catch (Exception)
                {
                    // Suppress security errors or whatever other exception can be raised.
                }
            }
        }

        /// <summary>
        /// Returns the start directory, or any directory below it, whose files or children cannot
        /// be listed. A directory that fails is not descended into, so its own subdirectories are
        /// never reported.
        /// </summary>
        public static DirectoryInfo[] GetInaccessibleDirectories(this DirectoryInfo directory)
        {
            List<DirectoryInfo> directories = new List<DirectoryInfo>();

            AddDirectoryIfInaccessible(directory, ref directories);

            return directories.ToArray();
        }

        private static void AddDirectoryIfInaccessible(DirectoryInfo directory, ref List<DirectoryInfo> directories)
        {
            try
            {
                // We should be OK with this step.
                directory.GetFiles();

                foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                {
                    AddDirectoryIfInaccessible(subDirectory, ref directories);
                }
            }
            catch (Exception)
            {
                // Listing this directory's files or children failed, so it is recorded once and
                // none of its descendants are checked.
                directories.Add(directory);
            }
        }
    }
}
