/*
 * Runs an external command line as a child process without a window and collects what it writes to
 * standard output and standard error into one caller-supplied StringBuilder. RunCommand splits the
 * command into program and arguments, appends a fixed directory to the child's PATH, starts the
 * process and optionally feeds it standard input. It then keeps one pending 1024-character read on
 * each output stream and appends whichever finishes first, until the process exits. After exit it
 * drains both streams and reports success only for exit code 0.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;

namespace DataHubPlugin
{
    public class CommandLineProcess
    {
        /// <summary>
        /// An empty command string makes the first-character check throw; a null workingDir or
        /// outputBuffer is not handled here.
        /// </summary>
        public bool RunCommand(string command, string workingDir, System.Text.StringBuilder outputBuffer, string standardInput)
        {
            bool success = false;
            int exitCode;

            ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo();
            string[] cmdParts;
            // Unquoted commands split at the first space only, so "git status -s" gives FileName
            // "git" and Arguments "status -s".
            if (command[0] == '"')
            {
                cmdParts = command.Split(new char[] { '"' }, 2, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                cmdParts = command.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            }
            processInfo.FileName = cmdParts[0];
            processInfo.Arguments = cmdParts.Length > 1 ? cmdParts[1] : string.Empty;

            processInfo.CreateNoWindow = true;
            processInfo.RedirectStandardError = true;
            processInfo.RedirectStandardOutput = true;
            processInfo.RedirectStandardInput = true;
            processInfo.ErrorDialog = false;
            processInfo.UseShellExecute = false;
            processInfo.WorkingDirectory = workingDir;

            // Only the child's copy of the environment changes; the caller's PATH stays as it was.
            AppendEnv(processInfo.EnvironmentVariables, "PATH", "c:\\bin", ";");

            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo = processInfo;

            proc.Start();

            // Input is written and the stream closed only when there is text to send; otherwise
            // standard input stays open.
            if (!string.IsNullOrEmpty(standardInput))
            {
                proc.StandardInput.Write(standardInput);
                proc.StandardInput.Close();
            }

            char[] bufferStdout = new char[1024];
            char[] bufferStderr = new char[1024];
            Task<int> stdoutRead = null;
            Task<int> stderrRead = null;

            // A slot that is null has no read in flight, so each pass restarts only the stream
            // whose previous block was consumed.
            do
            {
                if (stdoutRead == null)
                {
                    stdoutRead = proc.StandardOutput.ReadBlockAsync(bufferStdout, 0, bufferStdout.Length);
                }
                if (stderrRead == null)
                {
                    stderrRead = proc.StandardError.ReadBlockAsync(bufferStderr, 0, bufferStderr.Length);
                }

                // Wait for next available buffer content and append to 
                // buffer when it becomes available.

                int result = Task.WaitAny(new Task[] { stdoutRead, stderrRead });
                // WaitAny returns the index into the array, so 0 means the stdout read finished
                // and 1 the stderr read; blocks land in the buffer in completion order,
                // interleaving the two streams.
                if (result == 0)
                {
                    stdoutRead = AppendBlock(bufferStdout, stdoutRead, outputBuffer);
                }
                else
                {
                    stderrRead = AppendBlock(bufferStderr, stderrRead, outputBuffer);
                }

            } while (!proc.HasExited);

            // The read still pending when the loop ended is awaited and appended before ReadToEnd
            // collects anything left behind it.
            if (stdoutRead != null)
            {
                stdoutRead.Wait();
                AppendBlock(bufferStdout, stdoutRead, outputBuffer);
                stdoutRead.Dispose();
            }
            outputBuffer.Append(proc.StandardOutput.ReadToEnd());

            if (stderrRead != null)
            {
                stderrRead.Wait();
                AppendBlock(bufferStderr, stderrRead, outputBuffer);
                stderrRead.Dispose();
            }
            outputBuffer.Append(proc.StandardError.ReadToEnd());

            proc.WaitForExit(); // Make sure we got proc.ExitCode correctly
            exitCode = proc.ExitCode;

            if (exitCode == 0) success = true;

            proc.Dispose();
            return success;
        }

        private void AddEnv(System.Collections.Specialized.StringDictionary envars, string name, string value)
        {
            if (envars.ContainsKey(name))
            {
                envars[name] = value;
            }
            else
            {
                envars.Add(name, value);
            }
        }

        private void AppendEnv(System.Collections.Specialized.StringDictionary envars, string name, string value, string separator)
        {
            // With PATH "A" the result is "A;c:\bin"; with no PATH entry it is just "c:\bin".
            string temp = envars.ContainsKey(name) 
                ? envars[name] + separator  // Get the current value with a trailing separator added
                : string.Empty;             // No current value

            temp += value; // Append the new value
            AddEnv(envars, name, temp); // Update the hash
        }

        /// <summary>
        /// task.Result blocks until the read completes; only the first length characters are
        /// appended, since the rest of the array holds older data. Returning null lets the caller
        /// clear its slot in one assignment.
        /// </summary>
        private Task<int> AppendBlock(char[] block, Task<int> task, System.Text.StringBuilder outputBuffer)
        {
            int length = task.Result;
            outputBuffer.Append(new string(block), 0, length);
            return null;
        }
    }
}
