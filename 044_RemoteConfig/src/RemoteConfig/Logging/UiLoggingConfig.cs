/*
 * Holds the logging page's UI state on top of UiFeatureConfig<LoggingConfiguration>. This state
 * covers the log and query actions being edited and selected, plus the table and column lists, and
 * each setter notifies only on a real change. The two reset methods build complete default
 * ODBCAction drafts. The constructor resets only the log draft, so EditedQueryAction stays null
 * until ResetQueryEditingInProgress is called.
 */
using Valrotia.NancyApi.Model;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RemoteConfig.Logging
{
    public class UiLoggingConfig : UiFeatureConfig<LoggingConfiguration>, INotifyPropertyChanged
    {
        private ODBCAction _EditedLogAction;
        private ODBCAction _SelectedLogAction;
        private ODBCAction _EditedQueryAction;
        private ODBCAction _SelectedQueryAction;
        private ObservableCollection<string> _TableList;
        private ObservableCollection<string> _QueryColumns;

        /// <summary>
        /// The log action currently being edited
        /// </summary>
        public ODBCAction EditedLogAction
        {
            get
            {
                return this._EditedLogAction;
            }
            set
            {
                // This resolves to static object.Equals, so assigning the same instance, or two
                // nulls, raises no PropertyChanged.
                if (Equals(_EditedLogAction, value))
                    return;

                _EditedLogAction = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// deals with each leg's unique ODBCAction entry separately.
        /// </summary>
        public ODBCAction SelectedLogAction
        {
            get
            {
                return this._SelectedLogAction;
            }
            set
            {
                if (Equals(_SelectedLogAction, value))
                    return;

                _SelectedLogAction = value;
                OnPropertyChanged();
            }
        }

        public ODBCAction EditedQueryAction
        {
            get
            {
                return this._EditedQueryAction;
            }
            set
            {
                if (Equals(_EditedQueryAction, value))
                    return;

                _EditedQueryAction = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// deals with each leg's unique ODBCAction entry separately.
        /// </summary>
        public ODBCAction SelectedQueryAction
        {
            get
            {
                return this._SelectedQueryAction;
            }
            set
            {
                if (Equals(_SelectedQueryAction, value))
                    return;

                _SelectedQueryAction = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> TableList
        {
            get
            {
                return this._TableList;
            }
            set
            {
                // Collections compare by reference here, so adding items to the same list notifies
                // only through the collection's own events, not through TableList.
                if (Equals(_TableList, value))
                    return;

                _TableList = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> QueryColumns
        {
            get
            {
                return this._QueryColumns;
            }
            set
            {
                if (Equals(_QueryColumns, value))
                    return;

                _QueryColumns = value;
                OnPropertyChanged();
            }
        }


        public UiLoggingConfig()
        {
            // EditedLogAction gets a full draft at construction, while EditedQueryAction is left
            // null.
            ResetLogEditingInProgress();
        }

        public void ResetLogEditingInProgress()
        {
            // The Condition, EventTrigger, ODBCIdent and ODBCTableDef set here are replaced just
            // below, so only Enabled = true survives from this initializer.
            EditedLogAction = new ODBCAction
            {
                Enabled = true,
                ODBCIdent = new ODBCIdent(),
                EventTrigger = new EventTrigger(),
                Condition = new Condition(),
                ODBCTableDef = new ODBCTableDef()
            };



            EditedLogAction.Condition = new Condition
            {
                ConditionClauses = new ObservableCollection<ConditionClause>()
            };
            // The draft always starts with exactly four identical blank clauses.
            for (int i = 0; i < 4; i++)
                EditedLogAction.Condition.ConditionClauses.Add(new ConditionClause(false, "And", "==", "", ""));

            // The log draft defaults to "ValueTrigger" with deadband 1.0, "*" for seconds through
            // days, and Months "0".
            EditedLogAction.EventTrigger = new EventTrigger()
            {
                Type = "ValueTrigger",
                Point = "",
                Deadband = 1.0,
                Seconds = "*",
                Minutes = "*",
                Hours = "*",
                Days = "*",
                Months = "0",
            };

            EditedLogAction.ODBCIdent = new ODBCIdent() { Username = "", Password="" };

            // The table name is empty and the point collection is present but empty, so rows can
            // be added without a null check.
            EditedLogAction.ODBCTableDef = new ODBCTableDef()
            {
                Tablename = "",
                ODBCPointSet = new ODBCPointSet() { ODBCPoints = new ObservableCollection<ODBCPoint>()},
            };

            // Clearing these raises PropertyChanged only if they held values, which drops any
            // selection or table list left from the previous draft.
            SelectedLogAction = null;
            TableList = null;
        }

        /// <summary>
        /// Mirrors the log reset but builds an ODBCQueryDef instead of a table definition and
        /// leaves SelectedLogAction and TableList untouched.
        /// </summary>
        public void ResetQueryEditingInProgress()
        {
            // As in the log draft, every sub-object set here except Enabled is replaced by the
            // assignments that follow.
            EditedQueryAction = new ODBCAction
            {
                Enabled = true,
                ODBCIdent = new ODBCIdent(),
                ODBCQueryDef = new ODBCQueryDef(),
                EventTrigger = new EventTrigger(),
                Condition = new Condition()
            };
            EditedQueryAction.Condition = new Condition
            {
                ConditionClauses = new ObservableCollection<ConditionClause>()
            };
            for (int i = 0; i < 4; i++)
                EditedQueryAction.Condition.ConditionClauses.Add(new ConditionClause(false, "And", "==", "", ""));
            // Query drafts default to "NoTrigger" rather than the log draft's "ValueTrigger"; the
            // other trigger fields match.
            EditedQueryAction.EventTrigger = new EventTrigger()
            {
                Type = "NoTrigger",
                Point = "",
                Deadband = 1.0,
                Seconds = "*",
                Minutes = "*",
                Hours = "*",
                Days = "*",
                Months = "0",
            };
            EditedQueryAction.ODBCIdent = new ODBCIdent() { Username = "", Password = "" };
            // Every string argument is empty, and the trailing flags are false, false, false,
            // true.
            EditedQueryAction.ODBCQueryDef = new ODBCQueryDef("", "", "", "", "", "", "", "", "", "", "", "", false, false, false, true);
            SelectedQueryAction = null;
            // Nulling the column list means the columns must be fetched again for the new draft.
            QueryColumns = null;
        }
    }
}
