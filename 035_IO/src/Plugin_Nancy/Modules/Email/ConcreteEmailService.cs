/*
 * Email settings live in two files in the config directory. Plugin_Email.cfg holds the server,
 * credentials and SSL options; email.cfg holds the list of email actions. GetConfiguration lays
 * the first file over builder defaults and obtains the actions through readActionSet, which has a
 * Gamma script turn email.cfg into XML and rebuilds EmailAction objects from it. SetConfiguration
 * writes the settings text first, then the action text made by BuildEmailConfig. It sends a reload
 * to the Email plugin only after both writes succeed. The four SSL options share one integer,
 * ssl_flags, using masks 1 always, 2 never, 4 auto and 8 accept-invalid in both directions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Valrotia;
using Nancy;
using NodaTime;

using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;

namespace Plugin_Nancy.Modules.Email
{
    /// <summary>
    /// Email actions service
    /// </summary>
    public class ConcreteEmailService : EmailService
    {
        /// <summary>
        /// Plugin_Email.cfg: server, port, sender, credentials and ssl_flags.
        /// </summary>
        private readonly string ConfigFileName;
        private readonly string ConfigDir;
        /// <summary>
        /// email.cfg: the action set, read through XML and written as Lisp-style text.
        /// </summary>
        private readonly string EmailConfigFileName;
        /// <summary>
        /// Name handed to SendReloadCommand after a successful SetConfiguration.
        /// </summary>
        private readonly string PluginClassName = "Email";

        public ConcreteEmailService()
        {
            // Reads NancyThread.Current's plugin instance, so construction needs that thread
            // context to be set.
            this.ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            this.ConfigFileName = Path.Combine(this.ConfigDir, "Plugin_Email.cfg");
            this.EmailConfigFileName = Path.Combine(this.ConfigDir, "email.cfg");
        }
        /// <summary>
        /// Get Email Configuration
        /// </summary>
        /// @param nancy context
        /// <returns></returns>
        public EmailConfiguration GetConfiguration(NancyContext context)
        {
            // Read Action Configuration
            EmailActionSet emailActions = this.readActionSet(this.EmailConfigFileName);

            // Set Defaults
            var config = EmailConfiguration.Builder()
                .IsEnabled(true)
                .Port(25)
                .SslAuto(true)
                .Password("")
                .Sender("")
                .Server("")
                .SslAcceptInvalid(false)
                .SslAlways(false)
                .SslNever(false)
                .UserName("")
                .EmailActions(emailActions)
                .Build();

            // Read Settings from Config File
            if (File.Exists(this.ConfigFileName))
            {
                // When the settings file exists, every field below is replaced by the file's
                // value, so the builder defaults apply only when the file is absent.
                LispConfigLoader loader = new LispConfigLoader(this.ConfigFileName);
                config.IsEnabled = loader.ReadBool("enable_email");
                config.Port = loader.ReadInt("port");
                config.Server = loader.ReadString("server");
                config.Sender = loader.ReadString("sender");
                config.UserName = loader.ReadString("username");
                config.Password = loader.ReadString("password");
                // Each SSL option is read with the same mask SetConfiguration uses to pack it. A
                // file written with SslAuto and SslAcceptInvalid set stores 4|8 = 12, and reading
                // checks masks 8 and 4 for those two options.
                config.SslAcceptInvalid = loader.ReadFlag("ssl_flags", 8);
                config.SslAlways = loader.ReadFlag("ssl_flags", 1);
                config.SslAuto = loader.ReadFlag("ssl_flags", 4);
                config.SslNever = loader.ReadFlag("ssl_flags", 2);
            }

            return config;
        }
        
        private EmailActionSet readActionSet(string filename)
        {
            // The file name is escaped as a Lisp string literal so it can be embedded in the
            // script text below.
            var LispName = Valrotia.LispString.EscapedString(filename);
            
            // The script converts the ODBC-style config file to an XML string, which is parsed
            // here instead of the Lisp text.
            string xml = NancyThread.Current.GammaEval(
                "{ require(\"OdbcToXml\"); OdbcConfigToXmlString(" + LispName + "); }");

            List<EmailAction> emailActions = new List<EmailAction>();

            // A null or empty result gives an empty action list rather than an error.
            if (!String.IsNullOrEmpty(xml))
            {
                // Read the XML
                XmlLoader loader = XmlLoader.FromXml(xml);

                // Fill email actions to service
                foreach (var actionX in loader.GetChildren(null, "EmailAction"))
                {
                    // Each child block is optional; a missing block leaves its part of the action
                    // null, and BuildEmailConfig omits that block when the action is saved
                    // back.
                    var specX = loader.GetChild(actionX, "EmailSpec");
                    var condX = loader.GetChild(actionX, "Condition");
                    var trigX = loader.GetChild(actionX, "EventTrigger");

                    // Parse condition
                    Condition condition = null;
                    if (condX != null)
                    {
                        // The clause list is created before filling so clauses can be appended
                        // below; FillFromXml then sets the condition's own fields from condX.
                        condition = Condition.Builder()
                            .ConditionClauses(new List<ConditionClause>())
                            .Build();
                        loader.FillFromXml(condition, condX);
                        // Get clauses
                        foreach (var clauseX in loader.GetChildren(condX, "ConditionClause"))
                        {
                            var clause = ConditionClause.Builder().Build();
                            loader.FillFromXml(clause, clauseX);
                            condition.ConditionClauses.Add(clause);
                        }
                    }
                    // Parse email spec
                    EmailSpec spec = null;
                    if (specX != null)
                    {
                        spec = EmailSpec.Builder().Build();
                        loader.FillFromXml(spec, specX);
                    }
                    // Parse event trigger
                    EventTrigger trigger = null;
                    if (trigX != null)
                    {
                        trigger = EventTrigger.Builder().Build();
                        loader.FillFromXml(trigger, trigX);
                    }

                    // Child objects, possibly null, are attached first; FillFromXml then sets the
                    // action's own fields, such as enabled, from actionX.
                    var action = EmailAction.Builder()
                                     .EmailSpec(spec)
                                     .Condition(condition)
                                     .EventTrigger(trigger)
                                     .Build();
                    loader.FillFromXml(action, actionX);
                    emailActions.Add(action);

                }
            }
            // Always returns a set, empty when the XML was empty or held no EmailAction elements.
            return EmailActionSet.Builder()
                .EmailActions(emailActions)
                .Build();

        }
        /// <summary>
        /// Set Email Configuration
        /// </summary>
        /// @param nancy context
        /// @param body EmailConfiguration
        /// <returns></returns>
        public ApiResponse SetConfiguration(NancyContext context, EmailConfiguration body)
        {
            var bld = new ConfigBuilder();

            // Set the global email configuration
            int ssl_flag = 0;
            // Null booleans count as false. SslAuto and SslAcceptInvalid set and the others unset
            // give 0x4 | 0x8 = 12.
            ssl_flag |= (body.SslAcceptInvalid == true) ? 0x8 : 0;
            ssl_flag |= (body.SslAlways == true) ? 0x1 : 0;
            ssl_flag |= (body.SslAuto == true) ? 0x4 : 0;
            ssl_flag |= (body.SslNever == true) ? 0x2 : 0;

            // "enable" is always written as true; the user's on/off choice goes into enable_email.
            bld
            .Append("enable", true, false)
            .Append("enable_email", body.IsEnabled, false)
            .Append("port", body.Port, false)
            .Append("server", body.Server, false)
            .Append("sender", body.Sender, false)
            .Append("username", body.UserName, false)
            .Append("password", body.Password, false)
            .Append("ssl_flags", ssl_flag, false);

            // The whole settings text is built before any file is touched.
            var cfgTxt = bld.ToString();

            // A failed file write is logged and rethrown, so no reload is sent and the call does
            // not report success.
            try
            {
                // Write the global email settings to the plugin configuration file
                ConcreteHelper.WriteConfigFile(this.ConfigFileName, cfgTxt);
            }
            catch (Exception ex)
            {
                ConcreteHelper.Log(
                LogFacility.DATAHUB | LogFacility.CONFIG,
                LogLevel.ERR,
                "Could not write email configuration: {0}",
                ex.Message);
                throw;
            }

            // Write actions to ODBC file
            try
            {
                // A missing EmailSpec, Condition or EventTrigger is left out of the written
                // text for that action.
                var xmlbld = this.BuildEmailConfig(body);
                // Utilize UTF8 encoding...but without the Byte-Order Mark (BOM), so that the LispEvaluator is not confused
                var encoding = new System.Text.UTF8Encoding(false);
                // WriteAllText replaces the whole action file with the newly built text.
                File.WriteAllText(this.EmailConfigFileName, xmlbld.ToString(), encoding);
            }
            catch (Exception ex)
            {
                ConcreteHelper.Log(
                    LogFacility.DATAHUB | LogFacility.CONFIG,
                    LogLevel.ERR,
                    "Could not write email configuration: {0}",
                    ex.Message);
                // The settings file has already been rewritten by this point, so a failure here
                // leaves new server settings beside the previous action file and skips the reload.
                throw;
            }

            // Tell Email Plugin to reload the email configuration
            ConcreteHelper.SendReloadCommand(this.PluginClassName);

            return ApiResponse.Builder().Code(ErrorCode.None).Build();
        }

        /// <summary>
        /// Builds text shaped as {LOGActionSet (actions . [ {EmailAction ...} ... ])}, with one
        /// EmailAction block per action. Each block holds an enabled line followed by optional
        /// emailspec, condexp and trigger parts.
        /// </summary>
        private ConfigBuilder BuildEmailConfig(EmailConfiguration overallConfig)
        {
            ConfigBuilder bld = new ConfigBuilder();
            var emailActions = overallConfig.EmailActions.EmailActions;

            // Bind to ActionMap
            bld.Append("{LOGActionSet (actions . [\n");

            // Each action opens a block here that is closed at the end of the loop body, after its
            // optional parts.
            foreach (var action in emailActions)
            {
                bld.Append("{EmailAction \n");

                // Output enabled clause
                bld.Append("enabled", action.Enabled, true);

                // Generate EmailSpec block
                if (action.EmailSpec != null)
                {
                // The emailspec block nests an EmailSpec object inside a dotted pair, closed by
                // "})".
                bld.Append("(emailspec . {EmailSpec \n");
                bld.Append("attachment", action.EmailSpec.Attachment, true);
                bld.Append("recipients", action.EmailSpec.Recipients, true);
                bld.Append("srcfile", action.EmailSpec.SrcFile, true);
                bld.Append("srctext", action.EmailSpec.SrcText, true);
                bld.Append("srctype", action.EmailSpec.SrcType, false, true);
                bld.Append("subject", action.EmailSpec.Subject, true);
                bld.Append("type", action.EmailSpec.Type, false, true);
                bld.Append("})\n");
                }

                // Generate condition block
                if (action.Condition != null)
                {
                // Opens the condexp pair and its clause list. The matching ")})" below closes
                // both, so an empty clause list still writes a complete, empty frame.
                bld.Append("(condexp . {Condition (clauses \n");
                foreach (var clause in action.Condition.ConditionClauses)
                {
                    bld.Append("{ConditionClause \n");
                    bld.Append("active", clause.Active, true);
                    bld.Append("combine", clause.Combine, true);
                    bld.Append("compare", clause.Compare, true);
                    bld.Append("lhs", clause.Lhs, true);
                    bld.Append("rhs", clause.Rhs, true);
                    bld.Append("}\n");
                }

                bld.Append(")})");
                }

                if (action.EventTrigger != null)
                {
                // The trigger's type becomes the class tag right after "{", so it must be a bare
                // identifier; TriggerClassName enforces that.
                bld.Append("(trigger . {");
                bld.AppendFormat("{0} \n", TriggerClassName(action.EventTrigger.Type));
                // Only four trigger types get fields. Any other type, such as one the switch does
                // not list, writes its class tag with no fields; a TimerTrigger writes only
                // repeatrate.
                switch (action.EventTrigger.Type)
                {
                    case "ValueTrigger":

                        bld.Append("point", action.EventTrigger.Point, true);
                        bld.Append("deadband", action.EventTrigger.Deadband, true);

                        break;
                    case "TimerTrigger":

                        bld.Append("repeatrate", action.EventTrigger.Repeatrate, true);

                        break;
                    case "TimeOfDayTrigger":

                        bld.Append("years", action.EventTrigger.Years, true);
                        bld.Append("months", action.EventTrigger.Months, true);
                        bld.Append("days", action.EventTrigger.Days, true);

                        bld.Append("hours", action.EventTrigger.Hours, true);
                        bld.Append("minutes", action.EventTrigger.Minutes, true);
                        bld.Append("seconds", action.EventTrigger.Seconds, true);

                        break;
                    case "AfterTrigger":

                        bld.Append("delaysecs", action.EventTrigger.Delaysecs, true);

                        break;
                    default:

                        break;
                }

                bld.Append("})\n");
                }
                bld.Append("}\n");
            }
            // Closes the actions list and its pair, then the LOGActionSet object opened at the
            // start.
            bld.Append("])\n");
            bld.Append("}");
            return bld;
        }

        /// <summary>
        /// Returns the type unchanged when it is null or made only of letters, digits and
        /// underscores; otherwise it throws. "Value Trigger" with a space throws ArgumentException,
        /// which SetConfiguration's second catch logs and rethrows.
        /// </summary>
        private static string TriggerClassName(string type)
        {
            if (type != null && !type.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                throw new ArgumentException("Invalid event trigger type");
            }
            return type;
        }

    }

}
