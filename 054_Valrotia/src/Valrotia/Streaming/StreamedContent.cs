/*
 * Sends the contents of a file, byte array or stream to one target in Base64 chunks of up to
 * 102400 bytes. Each chunk is a separate DataHubCommand tagged with this stream's id and a rising
 * Txid. SetContent or the stream constructor supplies the input. Transmit records the command, the
 * acknowledgement command and the escaped arguments, then sends the first chunk; each later
 * Continue sends the next one. Dispose closes the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Valrotia.Streaming
{
    public class StreamedContent : IDisposable
    {
        private Stream InputStream;
        private ThreadClass Owner;
        private DataHubClientInfo Target;
        private int ChunkSize;
        private StreamFlags Flags;
        private string Command;
        private string AckCommand;
        private int Txid;
        private string Arguments;
        private Guid StreamId;
        private bool IsComplete;

        public StreamedContent(ThreadClass owner, DataHubClientInfo target)
        {
            ChunkSize = 102400;
            Owner = owner;
            StreamId = Guid.NewGuid();
            Txid = 0;
            IsComplete = false;
            Target = target;
        }

        public StreamedContent(ThreadClass owner, DataHubClientInfo target, Stream input) : this(owner, target)
        {
            InputStream = input;
        }

        public bool SetContent(string fileName)
        {
            bool retVal = false;

            if (File.Exists(fileName))
            {
                // ReadWrite sharing lets other writers keep the file open; a missing file returns
                // false and leaves the input unchanged.
                InputStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                retVal = true;
            }

            return retVal;
        }

        public bool SetContent(byte[] bytes)
        {
            this.InputStream = new MemoryStream(bytes);
            return true;
        }

        public bool Transmit(StreamFlags flags, string command, string ackCommand, params string[] arguments)
        {
            Flags = flags;
            Command = command;
            AckCommand = ackCommand;
            // Arguments are built once here and repeated in every chunk.
            Arguments = this.BuildCommand(arguments, true);

            return this.Continue();
        }

        /// <summary>
        /// Reads at most one chunk per call (with Atomic, the whole stream). Returns true only once
        /// a read returns no bytes, so the last call sends an empty chunk. Example: 250000 bytes
        /// need four calls, sending 102400, 102400, 45200 and 0.
        /// </summary>
        public bool Continue()
        {
            // Read as much stream from the input stream that we can read in a single block
            var data = new List<string>();

            bool streamingCompleted = Flags.HasFlag(StreamFlags.Atomic);

            // Txid rises once per chunk, starting at 1.
            Txid++;

            data.Add(LispString.EscapedString(Command));
            data.Add(LispString.EscapedString(StreamId.ToString()));
            data.Add(Txid.ToString());
            data.Add(Arguments);

            int length = ChunkSize;
            if (streamingCompleted)
            {
                // Atomic sizes the buffer to the whole stream length, so a single read can take
                // all of it.
                length = (int)this.InputStream.Length;
            }

            byte[] buffer = new byte[length];
            // Read may return fewer bytes than requested; both the count and the Base64 use
            // bytesRead, so only the bytes read are sent.
            int bytesRead = InputStream.Read(buffer, 0, length);

            data.Add(bytesRead.ToString());
            data.Add(LispString.EscapedString(Convert.ToBase64String(buffer, 0, bytesRead)));
            Owner.CallPluginThreadFunction(Target, "DataHubCommand", Flags.HasFlag(StreamFlags.Force), new string[] { this.BuildCommand(data, false) });

            // Completion is signalled only by an empty read, never by a short one.
            this.IsComplete = bytesRead <= 0;

            return this.IsComplete;
        }

        /// <summary>
        /// Joins the parts with spaces inside parentheses, escaping each part first when asked.
        /// </summary>
        private string BuildCommand(IEnumerable<string> arguments, bool escapeParts)
        {
            var msg = new StringBuilder();

            msg.Append("(");

            IEnumerable<string> args;

            if (escapeParts)
            {
                args = arguments.Select(x => LispString.EscapedString(x));
            }
            else
            {
                args = arguments;
            }

            msg.Append(string.Join(" ", args));
            msg.Append(")");

            return msg.ToString();
        }

        public void Dispose()
        {
            // Dispose can be called more than once; the stream is released on the first call.
            if (this.InputStream != null)
            {
                this.InputStream.Dispose();
                this.InputStream = null;
            }
        }
    }
}
