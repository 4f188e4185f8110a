/*
 * Edits the list of ODBC logging actions through a working copy of the selected action. Choosing
 * an action stores it as SelectedLogAction, pushes its connection identity into the DSN pane and
 * makes a copy as EditedLogAction. Create, modify and remove then move data between that copy, the
 * selection and Config.Config.LogActions.ODBCActions. A connect request checks the DSN and then
 * fills the table list, and a column request merges the table schema into the edited point set.
 * SetDataContext must run before any handler fires, because every handler reads the fields it
 * sets.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Logging
{
	public partial class DataLoggingDialog : PersistentWindow
	{
		/// <summary>
		/// These fields are assigned only by SetDataContext and stay null until it runs.
		/// </summary>
		UiConfig UiConfig;
		UiLoggingConfig Config;

		LoggingApiWrapper FeatureApi;

		public DataLoggingDialog()
		{
			InitializeComponent();

			// Each subscription here is undone in DataLoggingDialog_Closed, so the two lists must
			// stay in step.
			this.Closed += DataLoggingDialog_Closed;
			this.DsnPane.DsnChanged += this.DsnPane_DsnChanged;
			this.DsnPane.PasswordChanged += this.DsnPane_PasswordChanged;
			this.DsnPane.ConnectRequested += this.DsnPane_ConnectRequested;
			this.TablePane.TableColumnsRequested += TablePane_TableColumnsRequested;

			SetWindowConfiguration("DataLoggingDialogPosition");
		}

		void DsnPane_PasswordChanged(object sender, string e)
		{
			// Writing into the edited copy lets a typed password reach later table and schema
			// requests before Modify is pressed.
			Config.EditedLogAction.ODBCIdent.Password = e;
		}

		void DataLoggingDialog_Closed(object sender, EventArgs e)
		{
			this.Closed -= DataLoggingDialog_Closed;

			this.DsnPane.DsnChanged -= this.DsnPane_DsnChanged;
			this.DsnPane.PasswordChanged -= this.DsnPane_PasswordChanged;
			this.DsnPane.ConnectRequested -= this.DsnPane_ConnectRequested;
			this.TablePane.TableColumnsRequested -= TablePane_TableColumnsRequested;
		}

		public void SetDataContext(LoggingApiWrapper featureApi, UiConfig uiConfig, UiLoggingConfig featureConfig)
		{
			this.UiConfig = uiConfig;
			this.Config = featureConfig;
			this.FeatureApi = featureApi;

			// Editing state is reset before binding; the window binds to the shared UI config and
			// the layout root to the logging config.
			featureConfig.ResetLogEditingInProgress();
			this.DataContext = uiConfig;
			this.LayoutRoot.DataContext = this.Config;
		}

		void ActionPane_ActionSelected(object sender, ODBCAction e)
		{
			Config.SelectedLogAction = e;

			// SetIdent can raise ConnectRequested before EditedLogAction is replaced on the line
			// below.
			var DsnPane = Window.GetWindow(this).FindVisualChild<DsnSelector>();
			if(DsnPane != null)
			{
				DsnPane.SetIdent(Config.SelectedLogAction.ODBCIdent);
			}

			Config.EditedLogAction = e.Copy();
		}

		void ActionPane_ActionCreate(object sender, EventArgs e)
		{
			if(Config.EditedLogAction != null)
			{
				// The result of Copy is added rather than EditedLogAction itself, so the edited
				// object is kept apart from the new list entry.
				var copy = Config.EditedLogAction.Copy();
				Config.Config.LogActions.ODBCActions.Add(copy);
			}
		}

		void ActionPane_ActionModify(object sender, EventArgs e)
		{
			if(Config.EditedLogAction != null && Config.SelectedLogAction != null)
			{
				// The selected object is updated in place, so the list keeps the same entry.
				Config.SelectedLogAction.CopyFrom(Config.EditedLogAction);
			}
		}

		void ActionPane_ActionRemove(object sender, EventArgs e)
		{
			if(Config.SelectedLogAction != null)
			{
				Config.Config.LogActions.ODBCActions.Remove(Config.SelectedLogAction);
			}
		}

		async void DsnPane_ConnectRequested(object sender, DsnConnectEventArgs e)
		{
			try
			{
				// Nothing awaits this async void handler, so a failure thrown from the status call
				// is handled only by the catch below.
				var status = await UiConfig.MakeApiCall(ApiCallFlags.ThrowError, () =>
				{
					return FeatureApi.GetDsnStatusAsync(e.Dsn, e.Username ?? "", e.Password ?? "");
				});
				DsnPane.ConnectionStatus = status.Accessible == true ? _("Connected to") + " " + status.DsnName : status.ErrorMessage;
				// Tables are loaded after both accessible and inaccessible results; only a thrown
				// failure skips LoadTables.
				LoadTables();
			}
			catch(Exception ex)
			{
				// Only the text after the marker is kept, e.g. "Error: InternalServerError: bad
				// login" becomes "bad login"; a message without the marker is shown whole.
				var pattern = "InternalServerError: ";
				var msg = ex.Message;
				var pos = msg.IndexOf(pattern);
				if(pos >= 0)
				{
					msg = msg.Substring(pos + pattern.Length);
				}
				this.UiConfig.Log.Error("Could not connect to DSN: " + msg);
				DsnPane.ConnectionStatus = msg;
			}
		}

		async void TablePane_TableColumnsRequested(object sender, EventArgs e)
		{
			// Schema columns are merged into the point set by name: with points a and b and
			// columns b and c, b is updated, c is added with AsString false, and a is removed;
			// AsString on b is left alone.
			var name = Config.EditedLogAction.ODBCTableDef.Tablename;
			var ident = Config.EditedLogAction.ODBCIdent;
			var schema = await UiConfig.MakeApiCall(() =>
			{
				return FeatureApi.GetTableSchemaAsync(ident.Dsn ?? "", ident.Username ?? "", ident.Password ?? "", name ?? "");
			});
			var pointSet = Config.EditedLogAction.ODBCTableDef.ODBCPointSet;
			if(schema != null)
			{
				foreach(var column in schema.Columns)
				{
					var point = pointSet.ODBCPoints.FirstOrDefault(p => p.Colname == column.Colname);
					if(point == null)
					{
						point = new ODBCPoint {AsString = false};
						pointSet.ODBCPoints.Add(point);
					}
					point.Colname = column.Colname;
					point.Collength = column.Collength;
					point.Coltypename = column.Coltypename;
				}

				// Removals are collected first because the collection cannot change while it is
				// enumerated.
				var toRemove = new List<ODBCPoint>();
				foreach(var point in pointSet.ODBCPoints)
				{
					if(!schema.Columns.Any(x => x.Colname == point.Colname))
					{
						toRemove.Add(point);
					}
				}
				foreach(var x in toRemove)
				{
					pointSet.ODBCPoints.Remove(x);
				}
			}
			else
			{
				// When no schema comes back, the point set is left untouched and only an error is
				// logged.
				this.UiConfig.Log.Error(string.Format("Could not load schema for table {0} from DSN {1}", name, ident.Dsn));
			}
		}

		async void LoadTables()
		{
			// The DSN is sent without the empty-string fallback the credentials get, and the table
			// list is replaced only when a result arrives.
			var action = Config.EditedLogAction;
			var tables = await UiConfig.MakeApiCall(() =>
			{
				return FeatureApi.GetTablesAsync(action.ODBCIdent.Dsn, action.ODBCIdent.Username ?? "", action.ODBCIdent.Password ?? "");
			});
			if(tables != null)
			{
				Config.TableList = tables.Symbols;
			}
		}

		void DsnPane_DsnChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		void BOk_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
