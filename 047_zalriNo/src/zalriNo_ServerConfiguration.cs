/*
 * Keeps an XML file of application entries in step with in-memory AppNode objects, with each entry
 * identified by its pipe name. Reading goes through LoadNodeConfigFromXml, which opens the file
 * for shared reading, retrying while it is locked, and then hands the parsed document to
 * LoadNodesFromXml. That method turns each /hcapConfiguration/application element into an AppNode.
 * Writing and removal go through UpdateConfigFile, which holds the file under an exclusive lock
 * from reading through rewriting. It reloads the existing entries, skipping the one being removed,
 * merges or appends the given node in WriteAppConfig, and has CreateXmlDocumentFromNodes rewrite
 * the whole file on the same stream before closing it. The file itself is the only shared state,
 * and the exclusive lock is what keeps a concurrent writer from interleaving.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Threading;

namespace zalriNo
{
    // application node
    public class AppNode
    {
        #region PRIVATE VARIABLES

        /// <summary>
        /// Each field mirrors one element of an application entry, except _pipeName, which comes
        /// from the pipeName attribute.
        /// </summary>
        private string _pipeName;
        private string _path;
        private string _argument;
        private uint _keepAliveTimeout;
        private uint _keepAliveMethod;
        /// <summary>
        /// This defaults to true in the parameterless constructor, so an entry with no enable
        /// element loads as enabled.
        /// </summary>
        private bool _enable;
        #endregion
        #region CONSTRUCTORS
        // copy an existed rhs
        public AppNode(AppNode rhs)
        {
            // The copy gets all six field values, so later changes to either object do not affect
            // the other.
            UpdateNode(rhs);
        }
        public AppNode()
        {
            // Everything apart from Enable keeps its default: null strings and zero numbers.
            _enable = true;
        }

        #endregion

        #region PUBLIC MEMBERS
        public string PipeName
        {
            set { _pipeName = value; }
            get { return _pipeName; }
        }

        public string Path
        {
            set { _path = value; }
            get { return _path; }
        }

        public string Argument
        {
            set { _argument = value; }
            get { return _argument; }
        }

        public uint KeepAliveTimeout
        {
            set { _keepAliveTimeout = value; }
            get { return _keepAliveTimeout; }
        }

        public uint KeepAliveMethod
        {
            set { _keepAliveMethod = value; }
            get { return _keepAliveMethod; }
        }

        public bool Enable
        {
            set { _enable = value; }
            get { return _enable; }
        }

        #endregion

        #region PUBLIC METHODS

        // return true if pipe names are the same.
        public bool IsNode(AppNode rhs)
        {
            // The comparison ignores case under the current culture, so "PipeA" and "pipea" count
            // as the same node.
            string tmp = rhs._pipeName;
            return string.Equals(_pipeName, tmp, StringComparison.CurrentCultureIgnoreCase);
        }

        // update entire config node
        // call before UpdateXml
        public void UpdateNode(AppNode rhs)
        {
            // Every field is copied, including the pipe name, so an existing entry takes on the
            // spelling of the incoming name.
            _pipeName = rhs._pipeName;
            _path = rhs._path;
            _argument = rhs._argument;
            _keepAliveTimeout = rhs._keepAliveTimeout;
            _keepAliveMethod = rhs._keepAliveMethod;
            _enable = rhs._enable;
        }
        #endregion
    }

    public partial class CAppManager
    {
        #region PRIVATE METHODS

        //
        // description:
        // from the xml doc file
        // create list of App objects with its instance properties
        //
        private static void LoadNodesFromXml(XmlDocument doc,
            ref List<AppNode> appNodes, AppNode nodeConfig, bool bRemoveNode)
        {
            // The caller's list is replaced, and only application elements directly under a
            // hcapConfiguration root are read.
            appNodes = new List<AppNode>();
            // get exsited AppNode from config file
            foreach (XmlNode configXmlNode in doc.DocumentElement.SelectNodes("/hcapConfiguration/application"))
            {
                try
                {
                    // Loading stops at the first entry without a pipeName, and the error
                    // propagates to the caller.
                    if (configXmlNode.Attributes["pipeName"] == null)
                    {
                        throw new ArgumentNullException("missing pipeName attribute");
                    }

                    // In removal mode, any entry whose pipeName equals the target exactly and
                    // case-sensitively is left out of the list, so the rewrite drops it.
                    if (bRemoveNode && nodeConfig != null &&
                        (configXmlNode.Attributes["pipeName"].Value == nodeConfig.PipeName))
                    {
                        // ignore this node so that it will be removed from XML  configuration
                        continue;
                    }

                    AppNode appNode = new AppNode();

                    {
                        appNode.PipeName = configXmlNode.Attributes["pipeName"].Value;
                    }

                    // Child names are matched case-sensitively, so the element must be spelled
                    // "KeepAliveMethod" but "keepAliveTimeout". Unknown children are ignored, a
                    // missing child keeps its default, and a repeated child leaves its last value.
                    foreach (XmlNode childNode in configXmlNode.ChildNodes)
                    {
                        if (childNode.Name == "path")
                        {
                            appNode.Path = childNode.InnerText;
                        }
                        if (childNode.Name == "argument")
                        {
                            appNode.Argument = childNode.InnerText;
                        }

                        if (childNode.Name == "keepAliveTimeout")
                        {
                            // Bad text is not caught here: "abc" raises a FormatException and "-1"
                            // raises an OverflowException.
                            appNode.KeepAliveTimeout = Convert.ToUInt32(childNode.InnerText);
                        }

                        if (childNode.Name == "KeepAliveMethod")
                        {
                            appNode.KeepAliveMethod = Convert.ToUInt32(childNode.InnerText);
                        }

                        if (childNode.Name == "enable")
                        {
                            // Convert.ToBoolean accepts "true" or "false" in any case, which
                            // covers what the writer produces, but text such as "1" throws a
                            // FormatException.
                            appNode.Enable = Convert.ToBoolean(childNode.InnerText);
                        }
                    }

                    appNodes.Add(appNode);
                }
                catch (ArgumentNullException)
                {
                    throw new ArgumentNullException("Invalid pipeName attribute");
                }
            }
        }

        //
        // descriptions:
        // write AppNode objects to xml file configuration
        private static bool UpdateConfigFile(string filePath,
            AppNode nodeConfig, bool bRemoveNode)
        {

            List<AppNode> appNodes = null;
            FileStream fileStream = null;

            // make sure the xml file is valid before updating
            ValidateXmlFile(filePath);

            // open and lock the stream
            for (int retry = 0; retry < 10; retry++)
            {
                try
                {
                    // Opening is tried up to 10 times, 100 ms apart, and the IOException is
                    // rethrown on the last failure. FileShare.None keeps other readers and writers
                    // out for the whole read, merge and rewrite, and OpenOrCreate creates an empty
                    // file if the file is missing.
                    fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    break;
                }
                catch (IOException)
                {
                    Thread.Sleep(100);
                    if (retry >= 9)
                        throw;
                }
            }


            // failed to open stream for write
            if (fileStream == null)
                return false;


            appNodes = null;
            // stream maybe just create doesnt need to load
            if (fileStream.Length > 0)
            {
                XmlDocument fileDoc = new XmlDocument();
                // With no resolver, loading does not fetch external resources such as DTDs.
                fileDoc.XmlResolver = null;
                try
                {
                    fileDoc.Load(fileStream);
                    LoadNodesFromXml(fileDoc, ref appNodes, nodeConfig, bRemoveNode);
                }
                catch
                {
                    // The stream is closed before the rethrow so that a parse or pipeName error
                    // does not leave the file locked.
                    fileStream.Close();
                    throw;
                }
            }
            else // stream is empty
            {
                // An empty or newly created file starts from an empty list, so a write just adds
                // the given node.
                appNodes = new List<AppNode>();
            }

            if (appNodes == null)
            {
                throw new Exception("failed to get appNodes");
            }

            // WriteAppConfig passes the stream on to CreateXmlDocumentFromNodes, which closes it
            // and so releases the lock.
            return WriteAppConfig(ref fileStream, ref appNodes, nodeConfig, bRemoveNode);
        }


        // descriptions:
        // write xml doc
        //
        //
        private static bool WriteAppConfig(ref FileStream fileStream,
            ref List<AppNode> appNodes, AppNode nodeConfig, bool bRemoveNode)
        {
            // need to create node
            if (!bRemoveNode)
            {
                // Every entry that matches by pipe name, ignoring case, is updated. If none
                // matches, a copy is appended so the caller's object is not stored. In removal
                // mode nothing is added, because the list already lacks the removed entry.
                bool bFind = false;
                // update if nodeConfig exsited
                foreach (AppNode node in appNodes)
                {
                    if (node.IsNode(nodeConfig))
                    {
                        node.UpdateNode(nodeConfig);
                        bFind = true;
                    }
                }

                // need to create node
                if (!bFind)
                {
                    appNodes.Add(new AppNode(nodeConfig));
                }
            }


            // write new xml file from appConfigElements
            if (!CreateXmlDocumentFromNodes(appNodes, fileStream))
            {
                throw new Exception("failed to create XmlDocument from appNodes");
            }

            return true;
        }


        //
        // descriptions:
        // create new Config File based on appNodes
        //
        private static bool CreateXmlDocumentFromNodes(List<AppNode> appNodes, FileStream stream)
        {
            try
            {
                // The stream is rewound so the new document overwrites the old content from the
                // start, on the same locked stream.
                stream.Seek(0, SeekOrigin.Begin);
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = System.Text.Encoding.Unicode; 
                XmlWriter w = XmlWriter.Create(stream, settings);
                w.WriteStartDocument();
                w.WriteStartElement("hcapConfiguration");
                // This declares the xsd and xsi namespace prefixes on the root element.
                w.WriteAttributeString("xmlns", "xsd", "", "http://www.w3.org/2001/XMLSchema");
                w.WriteAttributeString("xmlns", "xsi", "", "http://www.w3.org/2001/XMLSchema-instance");

                foreach (AppNode nodeConfig in appNodes)
                {
                    w.WriteStartElement("application");
                    // The element names written here match the ones LoadNodesFromXml reads. A null
                    // Path or Argument is written as an empty element and reloads as "" rather
                    // than null.
                    w.WriteAttributeString("pipeName", nodeConfig.PipeName);
                    w.WriteElementString("path", nodeConfig.Path);
                    w.WriteElementString("argument", nodeConfig.Argument);
                    // XmlConvert writes the numbers as plain invariant digits and Enable as "true"
                    // or "false", all of which the loader parses.
                    w.WriteElementString("keepAliveTimeout", XmlConvert.ToString(nodeConfig.KeepAliveTimeout));
                    w.WriteElementString("KeepAliveMethod", XmlConvert.ToString(nodeConfig.KeepAliveMethod));
                    w.WriteElementString("enable", XmlConvert.ToString(nodeConfig.Enable));
                    w.WriteEndElement();
                }

                w.WriteEndElement();
                w.WriteEndDocument();
                // Flushing moves the writer's buffered output into the stream before the finally
                // block measures the stream's position.
                w.Flush();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Truncating at the write position removes leftover old bytes: for example, if the
                // old file was 2000 bytes and the new one is 1200, the length is cut to 1200. This
                // runs even on failure, and then the stream is closed.
                stream.SetLength(stream.Position);
                stream.Flush();
                stream.Close();
            }

            return true;
        }
        #endregion PRIVATE METHODS

        #region PUBLIC METHODS

        ///
        /// descriptions:
        /// create the AppNode from xml document and return a list of AppNode
        /// appNodes: the config file node list
        public static void LoadNodeConfigFromXml(string filePath, ref List<AppNode> appNodes)
        {
            // check file 
            if (!File.Exists(filePath))
            {
                // A missing file fails at once, without any retries.
                throw new IOException("Failed to load configuration file " + filePath);
            }

            FileStream fileStream = null;
            XmlDocument fileDoc = new XmlDocument();
            fileDoc.XmlResolver = null;
            bool bSuccess = false;


            // open and lock the stream
            for (int retry = 0; retry < 100; retry++)
            {
                // Up to 100 attempts are made, 50 ms apart (about 5 seconds), while a writer holds
                // the exclusive lock. Only an IOException is retried, so an XmlException from
                // malformed content propagates at once.
                try
                {
                    fileStream = new FileStream(filePath, FileMode.Open,
                        FileAccess.Read, FileShare.Read);
                    fileDoc.Load(fileStream);
                    bSuccess = true;
                    break;
                }
                catch (IOException)
                {
                    Thread.Sleep(50);
                }
                finally
                {
                    // The stream is closed after every attempt, whether it succeeded or failed,
                    // because the document is fully in memory once loaded.
                    if ((fileStream != null))
                    {
                        fileStream.Close();
                        fileStream = null;
                    }
                }
            }

            // This is reached only when all 100 attempts ended in an IOException. After it, the
            // entries are read with no node skipped.
            if (!bSuccess)
            {
                throw new IOException("Failed to load configuration file " + filePath);
            }

            // obtain all App Manager Config Nodes
            LoadNodesFromXml(fileDoc, ref appNodes, null, false);
            return;
        }

        //
        // descriptions:
        // writetoXml():  create or update node in config XML file
        public static bool WriteNodeConfigToXml(AppNode nodeConfig)
        {
            // A null path returns false without touching any file.
            string filePath = GetStartupConfigFilePath();
            // invalid path
            if (filePath == null)
                return false;

            // Passing false selects create-or-update rather than removal.
            return UpdateConfigFile(filePath, nodeConfig, false);
        }


        //
        // description
        // removeXml(): remove node from  XML
        public static bool RemoveNodeConfigFromXml(string pipeName)
        {
            string filePath = GetStartupConfigFilePath();
            ValidateXmlFile(filePath);

            // A null path, a missing file or a null pipeName changes nothing and still returns
            // true.
            if ((filePath != null) && File.Exists(filePath))
            {
                if (pipeName != null)
                {
                    // Removal matches on PipeName alone, so the other fields can stay at their
                    // defaults.
                    AppNode node = new AppNode();
                    node.PipeName = pipeName;
                    return UpdateConfigFile(filePath, node, true);
                }
            }

            return true;
        }


        //
        // descriptions:
        // before initializing FileStream and XmlReader,validdate that the file is still valid
        // Otherwise if the xml file is valid it'll just exit this function
        // Most common need for this functions is when the xml file 
        // has been moved into the directory and
        // needs to be reformated.
        public static void ValidateXmlFile(string filePath)
        {
            try
            {
                // A missing file becomes an IOException that the catch below absorbs, so the
                // method just returns after a pause. The file is then created by OpenOrCreate in
                // UpdateConfigFile.
                if (!File.Exists(filePath))
                {
                    throw new IOException("File doesn't exist need to create the configuration file " + filePath);
                }


                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // The file is parsed only to check that it is well-formed, and the document is
                // then discarded.
                doc.Load(filePath);
            }
            catch (IOException)
            {
                // Any IOException, including a locked file, only causes a 50 ms pause before the
                // method returns.
                Thread.Sleep(50);
            }
            catch (XmlException)
            {
                // A file that fails to parse is deleted, and the value returned by
                // GetStartupConfigFilePath is discarded. Exceptions of other types propagate.
                File.Delete(filePath);
                GetStartupConfigFilePath();
            }
        }
        #endregion PUBLIC METHODS
    }
}
