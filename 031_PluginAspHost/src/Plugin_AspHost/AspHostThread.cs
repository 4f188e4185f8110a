/*
 * Runs one HTTP request on a worker thread and provides the response helpers that handler
 * subclasses build on. Run takes the AspHostRequest from the thread argument and calls PreProcess,
 * Process, PostProcess and the session statistics update in that order. It logs any exception,
 * then closes the request streams and ends the thread. Within this class the send helpers all pass
 * through Send(byte[]), which counts SentBytes so that helpers writing a status line can refuse
 * once body bytes have gone out. Pages with <% %> and <@ @> tags are rewritten either into Gamma
 * source for GammaEval or into C# source that is compiled and run inside a temporary AppDomain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MimeKit;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Valrotia;
using MimeKit.Utils;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;
using System.Net.WebSockets;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Web;
using System.Threading;
using System.Xml;
using Valrotia.DataHub.Serialization;
using System.Xml.Serialization;
using System.Windows.Forms.VisualStyles;
using Header = System.Runtime.Remoting.Messaging.Header;

namespace Plugin_AspHost
{
	// /////////////////////////////////////////////////////////////////////
	public class AspHostThread : ThreadClass
	{
    /// <summary>
    /// Assigned once in Run from the thread argument; Description, Send and DecodeMultipartBody all
    /// read it, so they only work after Run has started.
    /// </summary>
    protected AspHostRequest Request { get; private set;}
    /// <summary>
    /// Running total of bytes passed to Send(byte[]); the helpers that write a status line require
    /// it to be zero, and UpdateSessionHttpStats reports it.
    /// </summary>
    protected int SentBytes;

    public virtual string Description {
      get { 
        // With REQUEST_URI "/a" and QUERY_STRING "x=1" the result is "Handler: <full type name>,
        // URL: /a?x=1"; without QUERY_STRING no "?" is added, and without REQUEST_URI "unknown" is
        // shown.
        string uri = Request.HttpParams.ContainsKey("REQUEST_URI") ? Request.HttpParams["REQUEST_URI"] : "unknown";
        string query = Request.HttpParams.ContainsKey("QUERY_STRING") ? Request.HttpParams["QUERY_STRING"] : null;
        return "Handler: " + GetType().FullName + ", URL: " + uri + (query == null ? "" : "?" + query);        
      }
    }

    public virtual string Label { get { return ""; } }

    public virtual string TypeName { get { return GetType().FullName; } }

    public AspHostThread() : base() {
      
    }

    /// <summary>
    /// With skipStartup only the base thread Run executes, so no request handling, stream closing
    /// or self-termination happens here.
    /// </summary>
    public void Run(bool skipStartup) {
      if (!skipStartup)
        Run();
      else
        base.Run();
    }

    public override void Run() {
      base.Run();
      // The thread argument must be an AspHostRequest; any other argument leaves Request null.
      Request = Argument as AspHostRequest;

      try {
        // A throw from any step skips the later steps, including the statistics update.
        PreProcess(Request);
        Process(Request);
        PostProcess(Request);
        UpdateSessionHttpStats(Request);
      } catch (Exception ex) {
        // An IOException wrapping a SocketException means the client connection failed
        // mid-response, so it is logged only at Debug level.
        if (ex is IOException && ex.InnerException is SocketException) {
          DataHubLog(LogFacility.HTTPServer, LogLevel.Debug, string.Format("{0} handler {1} (possible timeout while debugging): {2}", GetType().Name, ex.GetType().Name, ex.Message));
        } else {
          bool verbose = true;
          StringBuilder sb = new StringBuilder();
          sb.Append(ex.Message);
          if (ex.InnerException != null) {
            sb.AppendFormat(": {0}", ex.InnerException.Message);
          }
          if (verbose) sb.AppendFormat("\n{0}", ex.StackTrace);
          // Other failures are logged as errors with the message, any inner message and the stack
          // trace.
          DataHubLog(LogFacility.HTTPServer, LogLevel.Error, string.Format("{0} handler {1}: {2}", GetType().Name, ex.GetType().Name, sb.ToString()));
        }
      }

      // Runs on both the success and the failure path, before the thread ends itself.
      Request.CloseStreams();              
			SelfTerminate();
		}

    public override void OnTerminate() {
      base.OnTerminate();
    }

    /// <summary>
    /// Complete status line, headers and blank line; it must be the first text sent, so helpers
    /// that send it belong before any body output.
    /// </summary>
    protected string HttpHead = "HTTP/1.1 200 OK\r\nContent-Type: text/html; charset=utf-8\r\nPragma: NO-CACHE\r\nCache-Control: NO-CACHE, NO-STORE\r\n\r\n";
    protected string HttpXmlHead = "HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nPragma: NO-CACHE\r\nCache-Control: NO-CACHE, NO-STORE\r\n\r\n";

    /// <summary>
    /// Matches &lt;% ... %&gt; or &lt;@ ... @&gt; lazily: inside a tag any character is allowed
    /// except the closing pair, so the first "%&gt;" (or "@&gt;") ends the match and tags cannot
    /// nest.
    /// </summary>
    private Regex ExpressionRegex = new Regex("<%(?:[^%]+|%[^>])*%>|<@(?:[^@]+|@[^>])*@>", RegexOptions.CultureInvariant);

    public void DecodeMultipartBody() {
      // The multipart body arrives base64-encoded in the "__multipart_body" query parameter; with
      // no such parameter nothing happens.
      if (Request.QueryParams.ContainsKey("__multipart_body")) {
        
        // This seems to be needed at the start of body;
        // there's an extra two bytes \r\n that have to be skipped before parsing.
        var bytes = System.Convert.FromBase64String(Request.QueryParams["__multipart_body"]);
        // Everything up to and including the first run of CR/LF bytes is dropped; for "\r\n--b..."
        // p goes from 0 to 2, but for "abc\r\n--b..." the "abc" is dropped as well.
        var p = Array.FindIndex(bytes, x => x == '\r' || x == '\n');
        if (p >= 0) {
          while (p < bytes.Length && (bytes[p] == '\r' || bytes[p] == '\n'))
            ++p;
          var newBytes = new byte[bytes.Length - p];
          Array.Copy(bytes, p, newBytes, 0, newBytes.Length);
          bytes = newBytes;
        }

        var memory = new MemoryStream(bytes); 
        MimeMessage message = MimeMessage.Load(memory);

        // Each part carrying content and a file name becomes a posted file; other text parts
        // become form variables keyed by their Content-Disposition name.
        foreach (MimePart part in message.Body as Multipart) {
          var param = part.ContentDisposition.Parameters;
          if (part.Content != null && !string.IsNullOrEmpty(part.FileName)) {
            // it's a file...
            var pipe = new MemoryStream();
            part.Content.DecodeTo(pipe);

            // A repeated file name keeps the first file, as the built-in collection's indexer does.
            if (Request.Files[part.FileName] == null)
              Request.Files.Add(part.FileName, new AspHostPostedFile(part.FileName, pipe));
          } else if (part is TextPart) {
            // variables...
            var nameParam = param.FirstOrDefault(x => x.Name.Equals("name", StringComparison.InvariantCultureIgnoreCase));
            if (nameParam != null) {
              // A field whose name matches an existing query parameter replaces its value.
              Request.QueryParams[nameParam.Value] = (part as TextPart).Text;
            }
          }
        }
      }
    }


 		// Send string data to client.
		public virtual int Send(String s) {
      // Encodes the text as UTF-8 and returns what Send(byte[]) returns, which in this class is 0.
      byte[] data = System.Text.Encoding.UTF8.GetBytes(s);
      return Send(data);
		}

		// Send byte array data to client.
		public virtual int Send(byte[] s) {
      // The count is raised only after Write returns, so a failed write does not count as sent
      // bytes.
      Request.Write(s);
      SentBytes += s.Length;
			
			return 0;
		}

    // The following are helper functions for common tasks.

    public virtual void SendError(int errno, string message) {
      // The error text becomes both the reason phrase and the body, so it must be called before
      // any other output.
      if (SentBytes != 0) 
        throw new Exception("Cannot send HTTP error: " + errno.ToString() + ": " + (message == null ? "" : message + ": ") + SentBytes.ToString() + " bytes have already been sent.");
      // SendError(404, "Not Found") sends "HTTP/1.1 404 Not Found", plain-text and no-cache
      // headers, and the body "Error: 404: Not Found".
      string head = string.Format("HTTP/1.1 {0} {1}\r\n" +
        "Content-Type: text/plain; charset=utf-8\r\n" +
        "Pragma: NO-CACHE\r\n" +
        "Cache-Control: NO-CACHE, NO-STORE\r\n" +
        "\r\n" +
        "Error: {0}: {1}", errno, message);
      Send(head);
    }

    /// <summary>
    /// The error is sent as an XML document under a 200 OK header, then logged as a warning.
    /// </summary>
    public virtual void SendRequestError(RequestError error) {
      if (SentBytes != 0) 
        throw new Exception("Cannot send HTTP request error: " + error.ErrorCode.ToString() + ": " + (error.Message == null ? "" : error.Message + ": ") + SentBytes.ToString() + " bytes have already been sent.");
      SendSerializableObject(error);
      DataHubLog(LogFacility.HTTPServer, LogLevel.Warning, error.Message);
    }

    /// <summary>
    /// Adds each caller header after the fixed status and cache headers, then the blank line ending
    /// the header block; the sent-bytes check is done in the parameterless overload.
    /// </summary>
    public virtual void SendOK(IEnumerable<Header> headers) {
      var sb = new StringBuilder();
      sb.Append("HTTP/1.1 200 OK\r\n");
      sb.Append("Pragma: NO-CACHE\r\n");
      sb.Append("Cache-Control: NO-CACHE, NO-STORE\r\n");

      foreach (var h in headers) {
        sb.AppendFormat("{0}: {1}\r\n", h.Name, h.Value);
      }

      sb.Append("\r\n");

      Send(sb.ToString());
    }

    /// <summary>
    /// Sends a 200 with only Content-Type text/html.
    /// </summary>
    public virtual void SendOK() {
      if (SentBytes != 0) 
        throw new Exception("Cannot send OK response: " + SentBytes.ToString() + " bytes have already been sent.");
      SendOK(new Header[] { new Header("Content-Type", "text/html") });
    }

    /// <summary>
    /// Sends HttpHead and a short body, for example "(success Save)" when methodName is "Save", or
    /// "(success)" when it is null or empty.
    /// </summary>
    public virtual void SendSuccess(string methodName = null) {
      Send(HttpHead);
      if (string.IsNullOrEmpty(methodName)) {
        Send("(success)"); 
      } else {
        Send(string.Format("(success {0})", methodName)); 
      }
    }

    public virtual void SendRedirect(string url, string reason, IEnumerable<Header> headers, HttpStatusCode redirectCode = HttpStatusCode.SeeOther) {
      var sb = new StringBuilder();
      // Only absolute URLs pass; a relative URL such as "/home" produces the 400 status line
      // carrying the reason instead of a redirect.
      if (Uri.IsWellFormedUriString(url, UriKind.Absolute)) {
        sb.AppendFormat("HTTP/1.1 {0} {1}\r\n", (int)redirectCode, reason);
        sb.AppendFormat("Location: {0}\r\n", url);

        foreach (var h in headers) {
          sb.AppendFormat("{0}: {1}\r\n", h.Name, h.Value);
        }

        sb.Append("\r\n");
      } else {
        // This branch writes only a status line, without the extra headers or a blank line.
        sb.AppendFormat("HTTP/1.1 400 Redirect failed - bad url ({0})\r\n", reason);
      }

      Send(sb.ToString());
    }

    public virtual void SendRedirect(string url, string reason) {
      if (SentBytes != 0) 
        throw new Exception("Cannot send Redirect response: " + SentBytes.ToString() + " bytes have already been sent.");

      SendRedirect(url, reason, new Header[] { new Header("Content-Type", "text/html") });
    }


    /// <summary>
    /// Serializes the object to XML and sends it under HttpXmlHead; it must come before any other
    /// output.
    /// </summary>
    public virtual void SendSerializableObject(object o) {
      if (SentBytes != 0) 
        throw new Exception("Cannot send serialized object: " + SentBytes.ToString() + " bytes have already been sent.");
      var settings = new XmlWriterSettings {
        ConformanceLevel = ConformanceLevel.Document,
        Indent = true,                               
        Encoding = new UTF8Encoding(false),
        OmitXmlDeclaration = false,
        CloseOutput = true
      };

      MemoryStream result = new MemoryStream();
      XmlWriter writer = XmlWriter.Create(result, settings);

      // A null object is serialized as type object, since GetType cannot be called on null.
      XmlSerializer s = new XmlSerializer(o == null ? typeof(object) : o.GetType());
      s.Serialize(writer, o);
      // The buffer is sized from the stream length, then the stream is rewound so the bytes can be
      // read back from the start.
      var shimResponseBytes = new byte[result.Length];

      result.Position = 0;
      result.Read(shimResponseBytes,0 ,shimResponseBytes.Length);

      Send(HttpXmlHead);
      // The bytes are decoded to a string and re-encoded as UTF-8 by Send(string).
      Send(System.Text.Encoding.UTF8.GetString(shimResponseBytes));
    }

    /// <summary>
    /// Comments, processing instructions and whitespace are skipped while reading.
    /// </summary>
    public virtual T DeserializeObject<T>(string serializedObject) {
      var settings = new XmlReaderSettings {
        IgnoreComments = true,
        IgnoreProcessingInstructions = true,
        IgnoreWhitespace = true
      };

      var reader = XmlReader.Create(new StringReader(serializedObject), settings);
      var s = new XmlSerializer(typeof(T));

      var o = s.Deserialize(reader);
      // A null result also fails this check, so null input reaches the ArgumentException with the
      // "object is null" message.
      if (o is T)
        return (T)o;
      throw new ArgumentException(o == null ? "Deserialization error: object is null." : string.Format("Deserialization error: object of type '{0}' received; type '{1}' expected.", o.GetType().Name, typeof(T).Name), "object");
    }

    /// <summary>
    /// Writes buffered content out to the client.
    /// </summary>
    public virtual void Flush() {

    }

    /// <summary>
    /// The builder starts at the body's length, the size of the template itself.
    /// </summary>
    public string GammaProcess(AspHostRequest request, string body) {
      var output = new StringBuilder(body.Length);
      return GammaProcess(request, body, output);
    }


    public string GammaProcess(AspHostRequest request, string body, StringBuilder output) {
      // Walks the matches in order, with p marking the end of template text already emitted.
      var rx = ExpressionRegex.Matches(body);
      int p = 0;
      
      string s;
     
      foreach (Match m in rx) {
        // A tag is "as is" when it starts with "<%=" or "<@"; its code is wrapped in writec so its
        // value is written to the page, while plain <% %> code is inserted unchanged.
        var asIs = m.Value[2] == '=' || m.Value[1] == '@';
        var startOffset = m.Value[2] == '=' ? 3 : 2;

        // Literal text before the tag is escaped and emitted as its own writec call.
        if (m.Index > p) {
          s = body.Substring(p, m.Index - p);
          output.AppendFormat("writec(_fptr, {0});\n", LispString.EscapedString(s, true));
          p = m.Index;
        }

        // For "<%= x %>" (length 8) startOffset is 3 and the substring is 8 - 5 = 3 characters, "
        // x "; for "<@ y @>" it is 2 and 7 - 4 = 3 characters, " y ".
        var gammaCode = m.Value.Substring(startOffset, m.Value.Length - (startOffset + 2));

        if (asIs) {
          output.AppendFormat("writec(_fptr, {0});\n", gammaCode);
        } else {
          output.Append(gammaCode);
        }

        // p now points just past the tag, because p was first moved to m.Index.
        p += m.Value.Length;
      }

      // Template text after the last tag is written the same way; an empty template produces no
      // output.
      if (p < body.Length) {
        s = body.Substring(p, body.Length - p);
        output.AppendFormat("writec(_fptr, {0});", LispString.EscapedString(s, true));
      }

      return output.ToString();
    }


    private void PutGammaIntro(AspHostRequest request, StringBuilder output) {
      // The generated block writes all page output into the string file _fptr, and the try guards
      // the whole page.
      output.Append("{\n");
      output.Append("local _fptr = open_string(\"\");\n");
      output.Append("try {\n");

      // Each HTTP parameter becomes a local variable named by its escaped key and holding its
      // escaped value.
      foreach (var p in request.HttpParams.Keys) {
        output.Append(string.Format("local {0} = {1};\n", LispString.EscapedSymbol(p), LispString.EscapedString(request.HttpParams[p], true)));
      }

      // True until the first pair is written, so a separator goes only between pairs: two
      // parameters give two pairs joined by one ", ".
      var comma = true;

      output.Append("local _vars = [");
      foreach (var p in request.QueryParams.Keys) {
        if (!comma)
          output.Append(", ");
        output.AppendFormat("[{0}, {1}]", LispString.EscapedString(p, true), LispString.EscapedString(request.QueryParams[p], true));
        comma = false;
      }

      output.Append("];\n");

      // The template code goes inside __func, which PutGammaOutro closes and calls.
      output.Append("local __func = function() {\n");
    }

    private void PutGammaOutro(AspHostRequest request, StringBuilder output) {
      // End the code block (started in PutGammaIntro)
      output.Append("};\n");

      // Then call the code block we created:
      output.Append("__func();\n");

      // Close the code block and the try..catch exception block...
      output.Append("} catch {\n");
      // The handler only prints the error, so _result still holds whatever the page wrote before
      // the failure.
      output.Append("princ(\"Web request: \", _last_error_, \"\\n\");\n");
      output.Append("}\n");
      // write out the result of the using try..catch and the code block, from the write buffer...
      output.Append("local _result = buffer_to_string(string_file_buffer(_fptr));");

      // close the write buffer...
      output.Append("close(_fptr);\n");

      // and, return the HTML we've processed from our output code and ASP tag processing:
      output.Append("_result;");

      // output the closing brace for the calling unit.
      output.Append("}");
    }

    /// <summary>
    /// Times 100000 passes of each of three escaping calls over the HTTP parameter names plus one
    /// extra sample string.
    /// </summary>
    private void TimingTest(AspHostRequest request) {
      var iterations = 100000;
      var t0 = DateTime.UtcNow;
      var a = new List<string>(request.HttpParams.Keys);
      a.Add("this\nis\ta\rtest\x0cof specials with-some$chars,in;them. Look! けんじ\u3000わす\u3000ひる。test");

      for (int i = 0; i < iterations; i++) {
        foreach (var k in a) {
          LispString.EscapedSymbol(k);
        }
      }

      var t1 = DateTime.UtcNow;

      for (int i = 0; i < iterations; i++) {
        foreach (var k in a) {
          LispString.EscapedString(k, false);
        }
      }

      var t2 = DateTime.UtcNow;

      for (int i = 0; i < iterations; i++) {
        foreach (var k in a) {
          LispString.EscapedString(k, false, false);
        }
      }

      var t3 = DateTime.UtcNow;

      var lispTime = t1 - t0;
      var lispStringTime = t2 - t1;
      var lispStringNoOLTime = t3 - t2;
    }

    /// <summary>
    /// Processes the ASP script to produce HTML page from the dynamic components.
    /// </summary>
    /// <returns>The result of evaluating the generated Lisp source code.</returns>
    /// <param name="request">Request.</param>
    /// <param name="body">Body.</param>
    protected string GammaAspProcess(AspHostRequest request, string body) {
      // The intro, the translated template and the outro must go into the same builder in this
      // order, because the intro opens braces and a try that the outro closes.
      var output = new StringBuilder();
      PutGammaIntro(request, output);
      GammaProcess(request, body, output);
      PutGammaOutro(request, output);
      var gammaOutput = output.ToString();

      // The page text comes back as the value of the final _result expression.
      var s = GammaEval(gammaOutput, GammaVerbosity.Verbose);// eval the source code directly

      return s;
    }

    /// <summary>
    /// Same translation as GammaProcess, but literal text and "as is" tags become _output.Append
    /// calls and plain &lt;% %&gt; code is inserted as C# statements.
    /// </summary>
    public string CSharpProcess(AspHostRequest request, string body, StringBuilder output) {
      var rx = ExpressionRegex.Matches(body);
      int p = 0;
      
      string s;

      foreach (Match m in rx) {
        var asIs = m.Value[2] == '=' || m.Value[1] == '@';
        var startOffset = m.Value[2] == '=' ? 3 : 2;

        if (m.Index > p) {
          s = body.Substring(p, m.Index - p);
          output.AppendFormat("_output.Append({0});\n", LispString.EscapedString(s, true));
          p = m.Index;
        }

        var cSharpCode = m.Value.Substring(startOffset, m.Value.Length - (startOffset + 2));

        if (asIs) {
          output.AppendFormat("_output.Append({0});\n", cSharpCode);
        } else {
          // Inserted code must be complete C# statements, since it lands inside the generated
          // constructor's try block.
          output.Append(cSharpCode);
        }

        p += m.Value.Length;
      }

      if (p < body.Length) {
        s = body.Substring(p, body.Length - p);
        output.AppendFormat("_output.Append({0});", LispString.EscapedString(s, true));
      }

      return output.ToString();
    }


    /// <summary>
    /// Builds a class deriving from AspHostThread whose constructor runs the page, with each HTTP
    /// parameter available as a private string field.
    /// </summary>
    private void PutCSharpIntro(AspHostRequest request, StringBuilder output, string nameSpace, string className) {
      output.Append("using System;\n");
      output.Append("using System.Collections.Generic;\n");
      output.Append("using System.Text;\n");
      output.Append("using Plugin_AspHost;\n");
      output.AppendFormat("namespace {0}\n", nameSpace);
      output.Append("{\n");
      output.AppendFormat("    public class {0} : AspHostThread\n", className);
      output.Append("    {\n");

      foreach (var p in request.HttpParams.Keys) {
        // Characters outside letters, digits and underscore become "_", and a leading digit or an
        // empty name gets a "_" prefix: "X-Session-ID" gives "X_Session_ID" and "2x" gives "_2x";
        // keys that map to the same name produce duplicate fields and a compile error.
        var fieldName = Regex.Replace(p, "[^A-Za-z0-9_]", "_");
        if (fieldName.Length == 0 || char.IsDigit(fieldName[0]))
          fieldName = "_" + fieldName;
        output.Append(string.Format("private String {0} = {1};\n", fieldName, LispString.EscapedString(request.HttpParams[p], true)));
      }

      output.Append("        public String _Result { get; set; }");
      output.AppendFormat("        public {0} ()", className);
      output.Append("        {\n");
      output.Append("            StringBuilder _output = new StringBuilder();\n");

      // The try opened here encloses all template code and is closed by PutCSharpOutro.
      output.Append("            try {\n");
    }

    private void PutCSharpOutro(AspHostRequest request, StringBuilder output, string className) {
      // Exceptions thrown by page code are appended to the page text (message, then any inner
      // message) instead of escaping the constructor.
      output.Append("            } catch (Exception _ex_) {");
      output.Append("                _output.Append(_ex_.Message);");
      output.Append("                if (_ex_.InnerException != null) _output.Append(_ex_.InnerException.Message);");
      output.Append("            }\n"); // catch

      // The property is set after the catch, so it holds the output even when the page threw.
      output.Append("            _Result = _output.ToString();\n");
      // output the closing brace for the calling unit.
      output.Append("        }\n"); // constructor
      
      output.Append("    }\n"); // class
      output.Append("}\n"); // namespace
    }

    /// <summary>
    /// Compiles the source in memory, referencing the two plugin assemblies from the application's
    /// startup folder so the generated class can derive from AspHostThread.
    /// </summary>
    private static System.Reflection.Assembly BuildAssembly(string code) {
      var provider = new Microsoft.CSharp.CSharpCodeProvider();

      var appDir = System.Windows.Forms.Application.StartupPath;

      var param = new System.CodeDom.Compiler.CompilerParameters();
      param.GenerateExecutable = false;
      param.GenerateInMemory = true;
      param.ReferencedAssemblies.Add(appDir + "\\DataHubPlugin.dll");
      param.ReferencedAssemblies.Add(appDir + "\\Plugin_AspHost.dll");

      var result = provider.CompileAssemblyFromSource(param, new string[] { code });

      // On any compile error, all errors are joined as "Line line,column : text" lines into the
      // thrown exception's message.
      if (result.Errors.HasErrors) {
        var b = new StringBuilder("Compiler Errors :\r\n");
        foreach (System.CodeDom.Compiler.CompilerError error in result.Errors) {
          b.AppendFormat("Line {0},{1}\t: {2}\n",
        error.Line, error.Column, error.ErrorText);
        }
        throw new Exception(b.ToString());
      }

      return result.CompiledAssembly;
    }

    /// <summary>
    /// Runs as the initializer of the temporary domain: it compiles the code in that domain,
    /// creates the first type found, whose constructor runs the page, and reads its _Result by
    /// reflection.
    /// </summary>
    private static void sandboxedExecute(string[] args) {
      try {

        var assembly = BuildAssembly(args[0]);
        var types = assembly.GetTypes();
        // The generated source declares a single class, so the first type is that class.
        var instance = assembly.CreateInstance(types[0].FullName);
        var resultString = (string)(instance.GetType().GetProperty("_Result").GetValue(instance, null));

        // The result is handed back through domain data, as the page text or as the error message
        // when compiling or running failed.
        AppDomain.CurrentDomain.SetData("ResultString", resultString);
      } catch (Exception ex) {
        var resultString = ex.Message;
        if (ex.InnerException != null) {
          resultString = resultString + ": " + ex.InnerException.Message;
        }
        AppDomain.CurrentDomain.SetData("ResultString", resultString);
      }
    }

    private string CSharpEval(string code, string nameSpace, string className) {
      // The initializer runs while CreateDomain executes, so the data slot is already filled when
      // GetData is called.
      AppDomainInitializer evaluator = new AppDomainInitializer(sandboxedExecute);
      AppDomain domain = null;

      try {
        domain = AppDomain.CreateDomain("temp", null, null, null, false, evaluator, new string[] { code });
        var o = domain.GetData("ResultString");
        return (string)o;
      } catch (Exception ex) {
        var resultString = ex.Message;
        if(ex.InnerException != null) {
          resultString = resultString + "\n" + ex.InnerException.Message;
        }
        return resultString;
      } finally {
        if(domain != null) {
          // Unloading the domain on every path also releases the compiled assembly, so each page
          // gets a fresh domain.
          AppDomain.Unload(domain);         
        }
      }
    }

    /// <summary>
    /// Processes the ASP script request
    /// </summary>
    /// <returns>The result of evaluating the generated C# source code.</returns>
    /// <param name="request">Request.</param>
    /// <param name="body">Body.</param>
    protected string CSharpAspProcess(AspHostRequest request, string body) {
      // Fixed names are used for every page; each compile happens in its own domain, which is
      // unloaded afterwards.
      var nameSpace = "ASP_Test";
      var className = "ASP_Test_Class";

      var output = new StringBuilder();
      PutCSharpIntro(request, output, nameSpace, className);
      CSharpProcess(request, body, output);
      PutCSharpOutro(request, output, className);
      var csOutput = output.ToString();


      return CSharpEval(csOutput, nameSpace, className);// eval the source code directly
      
    }

    /// <summary>
    /// Publishes the handler's description, type name and a "Processing" status before Process
    /// runs.
    /// </summary>
    protected virtual void PreProcess(AspHostRequest request) {
      SetDescription(Description);
      SetTypeName(TypeName);
      SetStatus("Processing");
    }

    protected virtual void PostProcess(AspHostRequest request) {

    }



    /// <summary>
    /// Default handler: sends a diagnostic page with the URL configuration and HTML-encoded query
    /// and HTTP parameters, then streams a countdown.
    /// </summary>
    protected virtual void Process(AspHostRequest request) {
      var buffer = new StringBuilder(1024);

      // some HTML 'constants'
      var headFormat = "<head><title>{0}</title>" +
                       "</head>" +
                       "<html><body>\n";
      var topFormat =  "Welcome to the {0} web server.<br>";

      var endFormat = "</body></html>";

      buffer.Append(HttpHead);
      buffer.AppendFormat(headFormat, "DataHub");
      buffer.AppendFormat(topFormat, "DataHub");

      if (request.UrlConfig == null) {
        buffer.Append("<p>No URL configuration was found</p>");
      } else {
        buffer.Append("<table>\n");
        buffer.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>\n", "File Name", request.UrlConfig.Filename);
        buffer.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>\n", "Configured class name", request.UrlConfig.Classname);
        buffer.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>\n", "Actual class name", request.UrlConfig.SelectedClassname);
        buffer.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>\n", "Url", request.UrlConfig.Url);
        buffer.Append("</table>\n");
      }
      buffer.Append("<br><table >");
      foreach(var p in Request.QueryParams.Keys) {
        buffer.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>\n", WebUtility.HtmlEncode(p), WebUtility.HtmlEncode(Request.QueryParams[p]));
      }
      buffer.Append("</table>\n");

      buffer.Append("<table >");
      foreach(var p in Request.HttpParams.Keys) {
        buffer.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>\n", WebUtility.HtmlEncode(p), WebUtility.HtmlEncode(Request.HttpParams[p]));
      }
      buffer.Append("</table>\n");


      buffer.Append("<div id=\"counter\"></div>\n");
      buffer.Append("<script>function setCounter(n) { document.getElementById('counter').innerHTML = n; }</script>\n");
      Send(buffer.ToString());

      // Sends one script per second from 10 down to 1, calling Flush after each so that subclasses
      // which buffer output can push it; the response therefore takes about ten seconds.
      for (var i = 10; i > 0; i--) {
        Send(string.Format("<script>setCounter({0});</script>\n", i));
        Flush();

        Thread.Sleep(1000);
      }

      Send(endFormat);
    }

    private void UpdateSessionHttpStats(AspHostRequest request) {
      // Statistics are reported only for requests carrying an X-Session-ID parameter.
      if (request.HttpParams.ContainsKey("X-Session-ID")) {
        var httpManager = "StatsManager";
        var statMethod = "Statistics";
        var updateMethod = "UpdateSessionHttpStats";
        var sessionID = request.HttpParams["X-Session-ID"];
          
        var count = "0";
        var average = "0";
        var bytes = SentBytes.ToString();

        // Passes the session ID, zero for count and average, and the total bytes sent to the
        // statistics plugin's update method.
        CallPluginThread(httpManager, statMethod, updateMethod, new string[] { sessionID, count, average, bytes });
      }
    }
	}
}
