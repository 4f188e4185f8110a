/*
 * Exposes the TCP tunnel plugin's settings and live status through the REST service interface.
 * GetConfiguration starts from built-in defaults and, when Plugin_TCP.cfg exists, replaces them
 * with values read by LispConfigLoader, unpacking each master entry's flag word into separate
 * booleans. SetConfiguration does the inverse: it packs those booleans into stale and connection
 * flag words, writes Lisp-style config text to a temporary file and sends a TunnelReconfigure
 * command naming it. GetStatusInformation sends two DataHub commands and parses their Lisp
 * replies. The constructor reads paths through NancyThread.Current, so instances have to be
 * created where that is set.
 */
using Valrotia;
using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Plugin_Nancy.Modules.Tunnel
{
  public class ConcreteTunnelService : TunnelService
  {
    private readonly string ConfigFileName;
    private readonly string ConfigDir;
    private readonly string InstallDir;
    private readonly Timer DisconnectTimer;

    public ConcreteTunnelService()
    {
      // Paths are captured once at construction from the current thread's plugin instance.
      ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
      ConfigFileName = Path.Combine(ConfigDir, "Plugin_TCP.cfg");
      InstallDir = NancyThread.Current.PluginClassInstance.m_InstallDir;
    }


    public TcpConfiguration GetConfiguration(Nancy.NancyContext context)
    {
      // Defaults apply only when no config file exists; the empty master list is mutable because
      // entries read from the file are appended later.
      var config = TcpConfiguration.Builder()
          .AutoStart(true)
          .Enabled(true)
          .EnablePlain(true)
          .EnableSlave(true)
          .EnableSsl(true)
          .IsSendBoolean(true)
          .IsSendFloat(true)
          .IsSendInteger(true)
          .IsSendString(true)
          .IsSendSuperseded(true)
          .PlainPort(4502)
          .SslCertificate(Path.Combine(InstallDir, "Plugin\\TCP\\datahub.pem"))
          .SslPort(4503)
          .StaleFlags(0)
          .MasterConnections(new System.Collections.Generic.List<TcpMaster>())
          .Build();

      // Read config from file
      if (File.Exists(ConfigFileName))
      {
        var cfg = new LispConfigLoader(ConfigFileName);
        // stale_flags is read once, stored raw and split into the five IsSend booleans, so a file
        // value of SEND_STALE_BOOLEAN|SEND_STALE_FLOAT makes those two true and the other three
        // false.
        var staleFlags = (TcpStaleFlags)cfg.ReadInt("stale_flags");
        // Main
        config = TcpConfiguration.Builder()
            .AutoStart(cfg.ReadBool("autostart"))
            .Enabled(cfg.ReadBool("enable"))
            .EnablePlain(cfg.ReadBool("enable_plain"))
            .EnableSlave(cfg.ReadBool("enable_slave"))
            .EnableSsl(cfg.ReadBool("enable_ssl"))
            .IsSendBoolean(staleFlags.HasFlag(TcpStaleFlags.SEND_STALE_BOOLEAN))
            .IsSendFloat(staleFlags.HasFlag(TcpStaleFlags.SEND_STALE_FLOAT))
            .IsSendInteger(staleFlags.HasFlag(TcpStaleFlags.SEND_STALE_INTEGER))
            .IsSendString(staleFlags.HasFlag(TcpStaleFlags.SEND_STALE_STRING))
            .IsSendSuperseded(staleFlags.HasFlag(TcpStaleFlags.SEND_STALE))
            .PlainPort(cfg.ReadInt("plain_port"))
            .SslCertificate(cfg.ReadString("ssl_certificate"))
            .SslPort(cfg.ReadInt("ssl_port"))
            .StaleFlags((int)staleFlags)
            .MasterConnections(new System.Collections.Generic.List<TcpMaster>())
            .Build();

        // Indices follow the field order SetConfiguration writes: 1 to 8 are hosts, ports, domains
        // and credentials, 9 is the flag word, 10 to 12 are timing, 13 to 16 are proxy fields and
        // 17 is the label.
        foreach (var x in cfg.GetAllProperties("master"))
        {
          var len = x.Length;
          // pubtype and auth isolate the masked direction and authority fields, so the booleans
          // below compare a whole field rather than test one bit.
          var flags = ConcreteHelper.ToInt(x[9]);
          var pubtype = flags & (int)TcpConnectionFlags.MASK_PUBTYPE;
          var auth = flags & (int)TcpConnectionFlags.MASK_AUTHORITY;
          // Authority is multi-valued: a masked value of 0, IS_AUTHORITATIVE or
          // IS_NON_AUTHORITATIVE makes exactly one of the three booleans true, and any other value
          // leaves all three false. Direction works the same way. Entries with fewer than 18
          // elements still load, with missing proxy fields set to empty or 0 and a missing label
          // to empty.
          var master = TcpMaster.Builder()
              .PrimaryHost(x[1])
              .PrimaryPort(ConcreteHelper.ToInt(x[2]))
              .SecondaryHost(x[3])
              .SecondaryPort(ConcreteHelper.ToInt(x[4]))
              .LocalDomain(x[5])
              .RemoteDomain(x[6])
              .Username(x[7])
              .Password(x[8])
              .Flags(flags)

              // Enabled
              .Enabled((flags & (int)TcpConnectionFlags.DISABLED) == 0)

              // Authority
              .IsAuthoritative(auth == ((int)TcpConnectionFlags.IS_AUTHORITATIVE))
              .IsNonAuthoritative(auth == ((int)TcpConnectionFlags.IS_NON_AUTHORITATIVE))
              .IsNeutralAuthority(auth == 0)

              // Data Type
              .IsBinary((flags & (int)TcpConnectionFlags.BINARY_ENCODING) != 0)
              .IsEmbedded((flags & (int)TcpConnectionFlags.EMBEDDED_ENCODING) != 0)
              .IsOverrideTime((flags & (int)TcpConnectionFlags.OVERRIDE_TIMESTAMP) != 0)

              // Direction
              .IsReadOnly(pubtype == ((int)TcpConnectionFlags.IS_READ_ONLY))
              .IsWriteOnly(pubtype == ((int)TcpConnectionFlags.IS_WRITE_ONLY))
              .IsReadWrite(pubtype == ((int)TcpConnectionFlags.IS_READ_WRITE))

              // SSL
              .IsSsl((flags & (int)TcpConnectionFlags.USE_SSL) != 0)

              // Sync
              .IsSyncReceive((flags & (int)TcpConnectionFlags.SYNC_RECEIVES) != 0)
              .IsSyncSend((flags & (int)TcpConnectionFlags.SYNC_SENDS) != 0)
              .IsSyncTime((flags & (int)TcpConnectionFlags.SYNC_TIME) != 0)

              // WebSocket
              .IsWebSocket((flags & (int)TcpConnectionFlags.USE_WEB_SOCKET) != 0)

              // Validate
              .IsValidateSsl((flags & (int)TcpConnectionFlags.VALIDATE_SSL) != 0)
              .IsValidateHost((flags & (int)TcpConnectionFlags.VALIDATE_HOST) != 0)

              // Proxy
              .IsProxy((flags & (int)TcpConnectionFlags.PROXY) != 0)
              .IsHttpConnect((flags & (int)TcpConnectionFlags.PROXY_HTTP) != 0)

              // Timing
              .Timeout(ConcreteHelper.ToInt(x[10]))
              .Heartbeat(ConcreteHelper.ToInt(x[11]))
              .RetryDelay(ConcreteHelper.ToInt(x[12]))

              // Proxy
              .ProxyHost(len > 13 ? x[13] : "")
              .ProxyPort(len > 14 ? ConcreteHelper.ToInt(x[14]) : 0)
              .ProxyUsername(len > 15 ? x[15] : "")
              .ProxyPassword(len > 16 ? x[16] : "")

              // Label
              .Label(len > 17 ? x[17] : "")

              .Build();

          // Masters are added to the list of the rebuilt configuration, keeping the order of the
          // file.
          config.MasterConnections.Add(master);
        }
      }

      return config;
    }

    /// <summary>
    /// A null value counts as false, so the result is the flag's integer only for an explicit true.
    /// </summary>
    private int boolInt(bool? value, TcpConnectionFlags flag)
    {
      return (value.HasValue && value.Value) ? (int)flag : 0;
    }

    public ApiResponse SetConfiguration(Nancy.NancyContext context, TcpConfiguration config)
    {
      // The new settings go to this temporary file in the config directory and reach the tunnel
      // through TunnelReconfigure; Plugin_TCP.cfg itself is not written here.
      string tfile0 = Path.Combine(ConfigDir, "__temp_Tunnel");
      var builder = new ConfigBuilder();
      int staleFlags = 0;
      // Comparing with == true treats null as false, so an omitted IsSend field just leaves its
      // bit clear.
      staleFlags |= config.IsSendBoolean == true ? (int)TcpStaleFlags.SEND_STALE_BOOLEAN : 0;
      staleFlags |= config.IsSendFloat == true ? (int)TcpStaleFlags.SEND_STALE_FLOAT : 0;
      staleFlags |= config.IsSendInteger == true ? (int)TcpStaleFlags.SEND_STALE_INTEGER : 0;
      staleFlags |= config.IsSendString == true ? (int)TcpStaleFlags.SEND_STALE_STRING : 0;
      staleFlags |= config.IsSendSuperseded == true ? (int)TcpStaleFlags.SEND_STALE : 0;

      builder.Append("enable", config.Enabled)
             .Append("autostart", config.AutoStart)
             .Append("enable_plain", config.EnablePlain)
             .Append("enable_slave", config.EnableSlave)
             .Append("stale_flags", staleFlags)
             .Append("enable_ssl", config.EnableSsl)
             .Append("plain_port", config.PlainPort)
             .Append("ssl_port", config.SslPort)
             .Append("ssl_certificate", config.SslCertificate);

      // Unlike the stale flags, these use .Value, so a null boolean on any master throws
      // InvalidOperationException before the file is written.
      foreach (TcpMaster x in config.MasterConnections)
      {
        TcpConnectionFlags flags = TcpConnectionFlags.NONE;

        // Enabled is stored inverted: an enabled master sets no bit, a disabled one sets DISABLED.
        flags |= x.Enabled.Value ? 0 : TcpConnectionFlags.DISABLED;

        // Neutral authority has no bit of its own; leaving both authority booleans false gives a
        // field of 0, which GetConfiguration reads back as neutral.
        flags |= x.IsAuthoritative.Value ? TcpConnectionFlags.IS_AUTHORITATIVE : 0;
        flags |= x.IsNonAuthoritative.Value ? TcpConnectionFlags.IS_NON_AUTHORITATIVE : 0;

        flags |= x.IsBinary.Value ? TcpConnectionFlags.BINARY_ENCODING : 0;

        flags |= x.IsEmbedded.Value ? TcpConnectionFlags.EMBEDDED_ENCODING : 0;
        flags |= x.IsOverrideTime.Value ? TcpConnectionFlags.OVERRIDE_TIMESTAMP : 0;

        flags |= x.IsReadOnly.Value ? TcpConnectionFlags.IS_READ_ONLY : 0;
        flags |= x.IsWriteOnly.Value ? TcpConnectionFlags.IS_WRITE_ONLY : 0;
        flags |= x.IsReadWrite.Value ? TcpConnectionFlags.IS_READ_WRITE : 0;

        flags |= x.IsSsl.Value ? TcpConnectionFlags.USE_SSL : 0;

        flags |= x.IsSyncReceive.Value ? TcpConnectionFlags.SYNC_RECEIVES : 0;
        flags |= x.IsSyncSend.Value ? TcpConnectionFlags.SYNC_SENDS : 0;
        flags |= x.IsSyncTime.Value ? TcpConnectionFlags.SYNC_TIME : 0;

        flags |= x.IsWebSocket.Value ? TcpConnectionFlags.USE_WEB_SOCKET : 0;

        flags |= x.IsValidateSsl.Value ? TcpConnectionFlags.VALIDATE_SSL : 0;
        flags |= x.IsValidateHost.Value ? TcpConnectionFlags.VALIDATE_HOST : 0;

        flags |= x.IsProxy.Value ? TcpConnectionFlags.PROXY : 0;
        flags |= x.IsHttpConnect.Value ? TcpConnectionFlags.PROXY_HTTP : 0;

        // Each master becomes one line in the field order GetConfiguration reads. The flag word is
        // written as hex, so 26 goes out as 0x1A. ToInt gets 5000 as its second argument for
        // RetryDelay and 0 for the other numeric fields, and ProxyPort is written as an escaped
        // string.
        builder.AppendFormat("(master {0} {1} {2} {3} {4} {5} {6} {7} 0x{8:X} {9} {10} {11} {12} {13} {14} {15} {16})\n",
          LispString.EscapedString(x.PrimaryHost, true),
          ConcreteHelper.ToInt(x.PrimaryPort, 0),
          LispString.EscapedString(x.SecondaryHost, true),
          ConcreteHelper.ToInt(x.SecondaryPort, 0),
          LispString.EscapedString(x.LocalDomain, true),
          LispString.EscapedString(x.RemoteDomain, true),
          LispString.EscapedString(x.Username, true),
          LispString.EscapedString(x.Password, true),
          (int)flags,
          ConcreteHelper.ToInt(x.Timeout, 0),
          ConcreteHelper.ToInt(x.Heartbeat, 0),
          ConcreteHelper.ToInt(x.RetryDelay, 5000),
          LispString.EscapedString(x.ProxyHost, true),
          LispString.EscapedString(x.ProxyPort.ToString(), true),
          LispString.EscapedString(x.ProxyUsername, true),
          LispString.EscapedString(x.ProxyPassword, true),
          LispString.EscapedString(x.Label, true)
        );
      }

      // File.WriteAllText with Encoding.UTF8 puts a byte-order mark at the start of the file.
      System.IO.File.WriteAllText(tfile0, builder.ToString(), System.Text.Encoding.UTF8);

      // The temp file path is escaped into the command so that spaces or quotes in it survive Lisp
      // parsing.
      NancyThread.Current.DataHubCommand(string.Format("(TunnelReconfigure {0} 1)", LispString.EscapedString(tfile0, true)));

      return ApiResponse.Builder()
                        .Code(ErrorCode.None)
                        .Build();
    }

    public TcpStatusInformation GetStatusInformation(Nancy.NancyContext context)
    {
      // The reply should be a list headed by TunnelSlaveStatus, with each later element a nested
      // expression for one client.
      var slaves = ConcreteHelper.DataHubCommand("(TunnelSlaveStatus *)");

      var info = TcpStatusInformation.Builder().ClientStatusList(new System.Collections.Generic.List<ClientConnectionStatus>()).Build();
      var exprs = new LispString(slaves).GetNextExpression();
      // Any other reply, including null or empty, leaves the client list empty instead of failing.
      if (exprs != null && exprs.Length > 0 && exprs[0].Equals("TunnelSlaveStatus", StringComparison.InvariantCultureIgnoreCase))
      {
        for (var i = 1; i < exprs.Length; i++)
        {
          // Elements 1, 5, 6 and 14 are taken as name, local domain, remote domain and status, so
          // each nested expression needs at least 15 elements.
          var nexpr = new LispString(exprs[i]).GetNextExpression();
          ClientConnectionStatus cc = ClientConnectionStatus.Builder()
                                      .ConnectionName(nexpr[1])
                                      .LocalDomain(nexpr[5])
                                      .RemoteDomain(nexpr[6])
                                      .Status(nexpr[14]).Build();
          info.ClientStatusList.Add(cc);
        }
      }

      exprs = new LispString(ConcreteHelper.DataHubCommand("(TunnelConnectionCounts)")).GetNextExpression();
      // At least three elements are needed; otherwise both counts keep whatever value Build gave
      // them.
      if (exprs != null && exprs.Length > 2 && exprs[0].Equals("TunnelConnectionCounts", StringComparison.InvariantCultureIgnoreCase))
      {
        info.PlainConnectionCount = Convert.ToInt32(exprs[1]);
        info.SslConnectionCount = Convert.ToInt32(exprs[2]);
      }

      return info;
    }

  }
}
