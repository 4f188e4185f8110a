/*
 * Serves the ODBC logging configuration to a web client and writes changes back as configuration
 * files. GetConfiguration starts from built-in defaults and, when the plugin file exists, replaces
 * them with its settings, decoding two flag words into booleans and loading both action sets
 * through readActionSet, which converts an action file to XML in the scripting engine and rebuilds
 * the model from it. SetConfiguration runs the reverse path: BuildDatabaseConfig serialises the
 * log and query actions into their own files, the booleans are folded back into flag words, and
 * the plugin file is written before a reload command is sent. The remaining methods pass DSN,
 * table and query lookups straight to the ODBC wrappers.
 */
namespace Plugin_Nancy.Modules.Logging
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;

    using IO.Swagger.config.Models;
    using IO.Swagger.config.Modules;

    using Nancy;

    using Valrotia;

    public class ConcreteLoggingService : LoggingService
    {
        private readonly string QueryConfigFileName;
        private readonly string LogConfigFileName;
        private readonly string ConfigFileName;
        private readonly string ConfigDir;

        // The name of the logging plugin class
        private readonly string PluginClassName = "Logging";

        // Since NancyThread.Current.PluginClassInstance is server-context-specific, 
        // and the constructor of the service is called within the server context, we're OK:
        public ConcreteLoggingService()
        {
            // Captured once from the thread that constructs the service; all three file paths
            // below derive from it.
            ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;

            // odbcquery.cfg holds the query actions, odbclog.cfg the logging actions, and
            // Plugin_Logging.cfg the enable switches and the two flag expressions.
            QueryConfigFileName = Path.Combine(ConfigDir, "odbcquery.cfg");
            LogConfigFileName = Path.Combine(ConfigDir, "odbclog.cfg");
            ConfigFileName = Path.Combine(ConfigDir, "Plugin_Logging.cfg");
        }

        /// <summary>
        /// Builds the model for one action file; if the conversion yields null or empty text the
        /// result is an action set with an empty list, never null.
        /// </summary>
        private LOGActionSet readActionSet(string filename)
        {
            // The path is escaped before being spliced into the script source handed to GammaEval.
            string lispString = LispString.EscapedString(filename, true, true);
            // The script loads OdbcToXml first, then converts the file; the XML text is the
            // script's result.
            string xml = NancyThread.Current.GammaEval("{ require(\"OdbcToXml\"); OdbcConfigToXmlString(" + lispString + "); }");
            List<ODBCAction> actions = new List<ODBCAction>();

            if (!string.IsNullOrEmpty(xml))
            {
                XmlLoader xmlLoader = XmlLoader.FromXml(xml);

                IEnumerable<XElement> actionElts = xmlLoader.GetChildren(null, "ODBCAction");
                foreach (var actionElt in actionElts)
                {
                    XElement tableDefElt = xmlLoader.GetChild(actionElt, "ODBCTableDef");
                    XElement queryDefElt = xmlLoader.GetChild(actionElt, "ODBCQueryDef");
                    XElement identElt = xmlLoader.GetChild(actionElt, "ODBCIdent");
                    XElement conditionElt = xmlLoader.GetChild(actionElt, "Condition");
                    XElement eventTriggerElt = xmlLoader.GetChild(actionElt, "EventTrigger");

                    // Each sub-object stays null when its element is absent and is handed to the
                    // action builder as null.
                    ODBCTableDef odbcTableDef = null;
                    ODBCQueryDef odbcQueryDef = null;
                    Condition condition = null;
                    EventTrigger eventTrigger = null;
                    ODBCIdent odbcIdent = null;

                    if (tableDefElt != null)
                    {
                        odbcTableDef = ODBCTableDef.Builder().Build();
                        xmlLoader.FillFromXml(odbcTableDef, tableDefElt);

                        // IsInsert is not taken from the file; it is always the opposite of
                        // IsUpdate.
                        odbcTableDef.IsInsert = !odbcTableDef.IsUpdate;

                        var pointSetElt = xmlLoader.GetChild(tableDefElt, "ODBCPointSet");

                        // A point set is attached even without an ODBCPointSet element, but its
                        // ODBCPoints list is only created when that element exists.
                        var odbcPointSet = ODBCPointSet.Builder().Build();
                        if (pointSetElt != null)
                        {
                            xmlLoader.FillFromXml(odbcPointSet, pointSetElt);
                            odbcPointSet.ODBCPoints = new List<ODBCPoint>();

                            var pointElts = xmlLoader.GetChildren(pointSetElt, "ODBCPoint");
                            foreach (var pointElt in pointElts)
                            {
                                var odbcPoint = ODBCPoint.Builder().Build();
                                xmlLoader.FillFromXml(odbcPoint, pointElt);

                                odbcPointSet.ODBCPoints.Add(odbcPoint);
                            }
                        }

                        odbcTableDef.ODBCPointSet = odbcPointSet;
                    }

                    if (queryDefElt != null)
                    {
                        odbcQueryDef = ODBCQueryDef.Builder().Build();
                        xmlLoader.FillFromXml(odbcQueryDef, queryDefElt);
                    }

                    if (conditionElt != null)
                    {
                        // The clause list is created up front so clauses can be appended; a
                        // Condition with no ConditionClause children ends with an empty list.
                        condition = Condition.Builder().ConditionClauses(new List<ConditionClause>()).Build();
                        xmlLoader.FillFromXml(condition, conditionElt);

                        var clauseElts = xmlLoader.GetChildren(conditionElt, "ConditionClause");
                        foreach (var clauseElt in clauseElts)
                        {
                            var clause = ConditionClause.Builder().Build();
                            xmlLoader.FillFromXml(clause, clauseElt);

                            condition.ConditionClauses.Add(clause);
                        }
                    }

                    if (identElt != null)
                    {
                        odbcIdent = ODBCIdent.Builder().Build();
                        xmlLoader.FillFromXml(odbcIdent, identElt);
                    }
                    if (eventTriggerElt != null)
                    {
                        eventTrigger = EventTrigger.Builder().Build();
                        xmlLoader.FillFromXml(eventTrigger, eventTriggerElt);
                    }

                    var action = ODBCAction.Builder()
                                           .ODBCTableDef(odbcTableDef)
                                           .ODBCQueryDef(odbcQueryDef)
                                           .Condition(condition)
                                           .ODBCIdent(odbcIdent)
                                           .EventTrigger(eventTrigger)
                                           .Build();
                    // The action element itself is applied after the children are set, on the
                    // already built object.
                    xmlLoader.FillFromXml(action, actionElt);

                    actions.Add(action);
                }
            }

            return LOGActionSet.Builder().ODBCActions(actions).Build();
        }

        // Returns the parameters of the process logging 
        // in a LoggingConfiguration object.
        public LoggingConfiguration GetConfiguration(NancyContext context)
        {
            // Default values:
            LoggingConfiguration loggingConfig = LoggingConfiguration.Builder()
                                                                     .AllowDuplicates(false)
                                                                     .AlwaysWriteToDisk(false)
                                                                     .DelayWriteToDisk(false)
                                                                     .Enable(true)
                                                                     .EnableOdbc(true)
                                                                     .EnableQuery(true)
                                                                     .EnableStoreAndForward(true)
                                                                     .EnableText(true)
                                                                     .LogActions(LOGActionSet.Builder()
                                                                                             .ODBCActions(new List<ODBCAction>())
                                                                                             .Build())
                                                                     .NeverWriteToDisk(false)
                                                                     .QueryActions(LOGActionSet.Builder()
                                                                                               .ODBCActions(new List<ODBCAction>())
                                                                                               .Build())
                                                                     .QueryFlags(0)
                                                                     .QueryMaxTransactions(2)
                                                                     .QueryReconnectSecs(5)
                                                                     .QueryShowDiagnostics(false)
                                                                     .QueryShowStatistics(false)
                                                                     .WriteCacheFolder(Path.Combine(this.ConfigDir, "ODBCCache"))
                                                                     .WriteCacheMB(5)
                                                                     .WriteFlags((int)(OdbcFlags.SHOW_TRAY_MENU |
                                                                                 OdbcFlags.ALLOW_CACHE_RESTART |
                                                                                 OdbcFlags.NO_STORE_TO_SECONDARY |
                                                                                 OdbcFlags.STORE_AND_FORWARD))
                                                                     .WriteMaxTransactions(100)
                                                                     .WriteReconnectSecs(5)
                                                                     .WriteShowDiagnostics(false)
                                                                     .WriteShowStatistics(false)
                                                                     .Build();

            // Without the plugin file the defaults above are returned, including empty action
            // sets, and neither action file is read even if it exists.
            if (File.Exists(ConfigFileName))
            {
                LispConfigLoader configLoader = new LispConfigLoader(this.ConfigFileName);

                // Each expression is read as a token list in the layout SetConfiguration writes,
                // with the name at index 0. Example: "(query 0 5 2)" gives flags 0, a 5 second
                // reconnect and 2 transactions.
                string[] store_and_forward = configLoader.ReadExpression("store_and_forward");
                string[] query = configLoader.ReadExpression("query");

                // Each boolean below is one bit of these words and pairs with the same bit
                // SetConfiguration sets, so the values round-trip; bits with no boolean are kept
                // in the flag words here but are not written back on save.
                OdbcFlags logFlags = (OdbcFlags)configLoader.ReadInt(store_and_forward, 1);
                OdbcFlags queryFlags = (OdbcFlags)configLoader.ReadInt(query, 1);

                // The defaults above are discarded rather than merged; LogActions and QueryActions
                // are set just after.
                loggingConfig = LoggingConfiguration.Builder()
                    .Enable(configLoader.ReadBool("enable"))
                    .EnableOdbc(configLoader.ReadBool("enable_odbc"))
                    .EnableQuery(configLoader.ReadBool("enable_query"))
                    .EnableText(configLoader.ReadBool("enable_text"))
                    .WriteFlags((int)logFlags)
                    .WriteCacheFolder(configLoader.ReadString(store_and_forward, 2))
                    .WriteCacheMB(configLoader.ReadDouble(store_and_forward, 3))
                    .WriteReconnectSecs(configLoader.ReadInt(store_and_forward, 4))
                    .WriteMaxTransactions(configLoader.ReadInt(store_and_forward, 5))
                    .QueryFlags((int)queryFlags)
                    .QueryReconnectSecs(configLoader.ReadInt(query, 2))
                    .QueryMaxTransactions(configLoader.ReadInt(query, 3))
                    .QueryShowStatistics((queryFlags).HasFlag(OdbcFlags.SHOW_TRAY_MENU))
                    .QueryShowDiagnostics((queryFlags).HasFlag(OdbcFlags.ODBC_THREAD_DEBUG))
                    .AlwaysWriteToDisk(logFlags.HasFlag(OdbcFlags.STORE_ALWAYS))
                    .NeverWriteToDisk(logFlags.HasFlag(OdbcFlags.NO_STORE_TO_SECONDARY))
                    .DelayWriteToDisk(logFlags.HasFlag(OdbcFlags.NO_FLUSH_ON_WRITE))
                    .AllowDuplicates(logFlags.HasFlag(OdbcFlags.ALLOW_CACHE_RESTART))
                    .WriteShowStatistics(logFlags.HasFlag(OdbcFlags.SHOW_TRAY_MENU))
                    .WriteShowDiagnostics(logFlags.HasFlag(OdbcFlags.ODBC_THREAD_DEBUG))
                    .EnableStoreAndForward(logFlags.HasFlag(OdbcFlags.STORE_AND_FORWARD))
                    .Build();

                // Each action set comes from its own file through the script conversion in
                // readActionSet.
                loggingConfig.LogActions = readActionSet(LogConfigFileName);
                loggingConfig.QueryActions = readActionSet(QueryConfigFileName);
            }

            return loggingConfig;
        }

        /// <summary>
        /// The cast throws InvalidOperationException when is64Bit is null; the flag is copied into
        /// the result but not passed to ListODBCsources.
        /// </summary>
        public DsnList GetDsnList(NancyContext context, bool? is64Bit)
        {
            return DsnList.Builder()
                          .Is64Bit((bool)is64Bit)
                          .Dsns(NativeOdbcWrapper.ListODBCsources())
                          .Build();
        }

        public DsnStatus GetDsnStatus(NancyContext context, string dsn, string userName, string password)
        {
            string status = OdbcWrapper.GetDsnStatus(dsn, userName, password);

            // Accessible is true only for the exact text "Connected"; the raw status, that text
            // included, is returned as ErrorMessage.
            return DsnStatus.Builder()
                            .Accessible(status == "Connected")
                            .DsnName(dsn)
                            .ErrorMessage(status)
                            .Build();
        }

        public TableSchema GetTableSchema(NancyContext context, string dsn, string userName, string password, string tableName)
        {
            var columns = OdbcWrapper.GetTableColumns(tableName, dsn, userName, password);
            return TableSchema.Builder().Columns(columns).Build();
        }

        public TableSchema GetQuerySchema(NancyContext context, string dsn, string userName, string password, string query)
        {
            // Columns come from the query text instead of a table name; the credentials go to the
            // wrapper with each call.
            var columns = OdbcWrapper.GetQueryColumns(query, dsn, userName, password);
            return TableSchema.Builder().Columns(columns).Build();
        }

        public SymbolList GetTables(NancyContext context, string dsn, string userName, string password)
        {
            var tables = OdbcWrapper.ListTables(dsn, userName, password);
            return SymbolList.Builder().Symbols(tables).Build();
        }

        /// <summary>
        /// Serialises one action list as bracketed text: a LOGActionSet holding an actions array of
        /// ODBCAction records, or ODBCQueryAction records for queries, each with enabled, ident,
        /// condexp, tabledef and trigger parts. Doubled braces in the interpolated strings emit
        /// single braces. Every action needs a non-null ODBCIdent, Condition with its clause list
        /// and EventTrigger, plus an ODBCQueryDef for queries or an ODBCTableDef with point set and
        /// point list for logging, or a NullReferenceException is thrown.
        /// </summary>
        private ConfigBuilder BuildDatabaseConfig(LoggingConfiguration overallConfig, bool isQuery)
        {
            ConfigBuilder config = new ConfigBuilder();
            var actions = isQuery ? overallConfig.QueryActions.ODBCActions : overallConfig.LogActions.ODBCActions;

            config.Append($"{{LOGActionSet (actions . [\n");

            foreach (var action in actions)
            {
                if (isQuery)
                {
                    config.Append($"{{ODBCQueryAction \n");
                }
                else
                {
                    config.Append($"{{ODBCAction \n");
                }

                config.Append("enabled", action.Enabled, true);

                config.Append($"(ident . {{ODBCIdent ");
                config.Append("async", action.ODBCIdent._Async, true);
                config.Append("dsn", action.ODBCIdent.Dsn, true);
                config.Append("password", action.ODBCIdent.Password, true);
                config.Append("username", action.ODBCIdent.Username, true);
                config.Append($"}})\n");

                config.Append($"(condexp . {{Condition (clauses \n");
                foreach (var clause in action.Condition.ConditionClauses)
                {
                    config.Append($"{{ConditionClause \n");
                    config.Append("active", clause.Active, true);
                    config.Append("combine", clause.Combine, true);
                    config.Append("compare", clause.Compare, true);
                    config.Append("lhs", clause.Lhs, true);
                    config.Append("rhs", clause.Rhs, true);
                    config.Append($"}}\n");
                }
                // Closes the clauses list, the Condition record and the condexp pair in that
                // order. Example: an action with no clauses emits "(condexp . {Condition (clauses
                // \n)})".
                config.Append($")}})");

                if (isQuery)
                {
                    // Query actions reuse the tabledef key but hold an ODBCQueryDef record with
                    // camelCase field names.
                    config.Append($"(tabledef . {{ODBCQueryDef \n");
                    config.Append("dataSetPointName", action.ODBCQueryDef.DataSetPointName, true);
                    config.Append("domainSubstitute", action.ODBCQueryDef.DomainSubstitute, true);
                    config.Append("isExcelDataSet", action.ODBCQueryDef.IsExcelDataSet, true);
                    config.Append("isFullDataSet", action.ODBCQueryDef.IsFullDataSet, true);
                    config.Append("isLocalTime", action.ODBCQueryDef.IsLocalTime, true);
                    config.Append("isOnePointPerRow", action.ODBCQueryDef.IsOnePointPerRow, true);
                    config.Append("label", action.ODBCQueryDef.Label, true);
                    config.Append("pointColumnName", action.ODBCQueryDef.PointColumnName, true);
                    config.Append("pointTransform", action.ODBCQueryDef.PointTransform, true);
                    config.Append("qualityColumnName", action.ODBCQueryDef.QualityColumnName, true);
                    config.Append("qualityTransform", action.ODBCQueryDef.QualityTransform, true);
                    config.Append("queryString", action.ODBCQueryDef.QueryString, true);
                    config.Append("timestampColumnName", action.ODBCQueryDef.TimestampColumnName, true);
                    config.Append("timestampTransform", action.ODBCQueryDef.TimestampTransform, true);
                    config.Append("valueColumnName", action.ODBCQueryDef.ValueColumnName, true);
                    config.Append("valueTransform", action.ODBCQueryDef.ValueTransform, true);
                    config.Append($"}})\n");
                }
                else
                {
                    config.Append($"(tabledef . {{ODBCTableDef \n");
                    config.Append("is_update", action.ODBCTableDef.IsUpdate, true);
                    config.Append("tablename", action.ODBCTableDef.Tablename, true);

                    config.Append($"(pointset . {{ODBCPointSet \n");
                    config.Append("types_fixed", action.ODBCTableDef.ODBCPointSet.TypesFixed, true);
                    config.Append($"(points . [\n");

                    foreach (var point in action.ODBCTableDef.ODBCPointSet.ODBCPoints)
                    {
                        config.Append($"{{ODBCPoint \n");
                        config.Append("as_string", point.AsString, true);
                        config.Append("collength", point.Collength, true);
                        config.Append("colname", point.Colname, true);
                        config.Append("coltypename", point.Coltypename, true);
                        config.Append("is_key", point.IsKey, true);
                        // name and property go through AppendSymbol rather than Append and differ
                        // only in the final argument.
                        config.AppendSymbol("name", point.Name, true, false);
                        config.AppendSymbol("property", point.Property, true, true);
                        config.Append("xform", point.Xform, true);

                        config.Append($"}}\n");
                    }

                    // These three lines close the points array with its pair, then the
                    // ODBCPointSet record with the pointset pair, then the ODBCTableDef record
                    // with the tabledef pair.
                    config.Append($"])");
                    config.Append($"}})\n");
                    config.Append($"}})\n");
                }

                config.Append($"(trigger . {{");
                // The trigger record's class name is the Type string itself; the switch adds
                // fields only for the four known types, so any other type is written as a bare
                // record.
                config.AppendFormat("{0} \n", action.EventTrigger.Type);

                switch (action.EventTrigger.Type)
                {
                    case "ValueTrigger":
                        config.Append("point", action.EventTrigger.Point, true);
                        config.Append("deadband", action.EventTrigger.Deadband, true);
                        break;

                    case "TimerTrigger":
                        config.Append("repeatrate", action.EventTrigger.Repeatrate, true);
                        break;

                    case "TimeOfDayTrigger":
                        config.Append("years", action.EventTrigger.Years, true);
                        config.Append("months", action.EventTrigger.Months, true);
                        config.Append("days", action.EventTrigger.Days, true);
                        config.Append("hours", action.EventTrigger.Hours, true);
                        config.Append("minutes", action.EventTrigger.Minutes, true);
                        config.Append("seconds", action.EventTrigger.Seconds, true);
                        break;

                    case "AfterTrigger":
                        config.Append("delaysecs", action.EventTrigger.Delaysecs, true);
                        break;
                }

                config.Append($"}})\n");

                // Closes the action record opened at the top of the loop.
                config.Append($"}}\n");
            }

            // Closes the actions array and its pair, then the LOGActionSet record.
            config.Append($"])\n");
            config.Append($"}}");

            return config;
        }

        public ApiResponse SetConfiguration(NancyContext context, LoggingConfiguration body)
        {
            var logConfig = BuildDatabaseConfig(body, false);
            var queryConfig = BuildDatabaseConfig(body, true);

            UTF8Encoding encoding = new UTF8Encoding(false);
            // Written as UTF-8 without a byte-order mark; these two writes sit outside the try
            // below, so a failure here reaches the caller without the EMERG log entry and before
            // the plugin file or reload is touched.
            File.WriteAllText(LogConfigFileName, logConfig.ToString(), encoding);
            File.WriteAllText(QueryConfigFileName, queryConfig.ToString(), encoding);

            var writeFlags = (OdbcFlags)0;
            var queryFlags = (OdbcFlags)0;

            // Every option read with .Value must be present in the body, or
            // InvalidOperationException is thrown after the action files are already written.
            // Example: WriteShowDiagnostics and EnableStoreAndForward true, the rest false, give
            // ODBC_THREAD_DEBUG | STORE_AND_FORWARD.
            writeFlags |= body.WriteShowDiagnostics.Value ? OdbcFlags.ODBC_THREAD_DEBUG : 0;
            writeFlags |= body.WriteShowStatistics.Value ? OdbcFlags.SHOW_TRAY_MENU : 0;
            writeFlags |= body.AllowDuplicates.Value ? OdbcFlags.ALLOW_CACHE_RESTART : 0;
            writeFlags |= body.AlwaysWriteToDisk.Value ? OdbcFlags.STORE_ALWAYS : 0;
            writeFlags |= body.DelayWriteToDisk.Value ? OdbcFlags.NO_FLUSH_ON_WRITE : 0;
            writeFlags |= body.EnableStoreAndForward.Value ? OdbcFlags.STORE_AND_FORWARD : 0;
            writeFlags |= body.NeverWriteToDisk.Value ? OdbcFlags.NO_STORE_TO_SECONDARY : 0;

            // Only two bits are set for queries, so query flags carry nothing beyond diagnostics
            // and statistics.
            queryFlags |= body.QueryShowDiagnostics.Value ? OdbcFlags.ODBC_THREAD_DEBUG : 0;
            queryFlags |= body.QueryShowStatistics.Value ? OdbcFlags.SHOW_TRAY_MENU : 0;

            ConfigBuilder plpConfig = new ConfigBuilder();

            // These four switches are the values GetConfiguration reads back with ReadBool.
            plpConfig.Append("enable", body.Enable, false);
            plpConfig.Append("enable_odbc", body.EnableOdbc, false);
            plpConfig.Append("enable_query", body.EnableQuery, false);
            plpConfig.Append("enable_text", body.EnableText, false);

            // Token order matches the indices GetConfiguration reads: flags, cache folder, cache
            // size in MB, reconnect seconds and transaction limit; the query line holds flags,
            // reconnect seconds and transaction limit.
            plpConfig.AppendFormat("(store_and_forward {0} {1} {2} {3} {4})\n",
                (int)writeFlags,
                plpConfig.String(body.WriteCacheFolder),
                body.WriteCacheMB, body.WriteReconnectSecs, body.WriteMaxTransactions);

            plpConfig.AppendFormat("(query {0} {1} {2})",
                (int)queryFlags, body.QueryReconnectSecs, body.QueryMaxTransactions);

            // Failure to write the plugin file or to send the reload is logged and then passed on
            // to the caller.
            try
            {
                // The reload command is sent only once the plugin file has been written without an
                // exception.
                ConcreteHelper.WriteConfigFile(ConfigFileName, plpConfig.ToString());
                ConcreteHelper.SendReloadCommand(this.PluginClassName);
            }

            catch (Exception e)
            {
                ConcreteHelper.Log(LogFacility.ODBC, LogLevel.EMERG,
                    $"Could not apply logging configuration: {e.Message}");
                throw;
            }

            // Reached only when the action files, the plugin file and the reload have all
            // succeeded.
            return ApiResponse.Builder()
                              .Code(ErrorCode.None)
                              .Build();
        }
    }
}
