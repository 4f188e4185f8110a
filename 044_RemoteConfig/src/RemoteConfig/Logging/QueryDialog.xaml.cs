/*
 * Edits ODBC query actions the way the logging dialog edits log actions. The selection is kept as
 * SelectedQueryAction, a copy as EditedQueryAction, and create, modify and remove work on
 * Config.Config.QueryActions.ODBCActions. A column request runs the edited query string against
 * its DSN and replaces QueryColumns with the returned names; this also runs on every selection.
 * Connect requests only set the status text.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Logging
{
	public partial class QueryDialog : PersistentWindow
	{
		UiConfig UiConfig;
		UiLoggingConfig Config;
		LoggingApiWrapper FeatureApi;

		public QueryDialog()
		{
			InitializeComponent();

			this.Closed += QueryDialog_Closed;
			this.DsnPane.DsnChanged += this.DsnPane_DsnChanged;
			this.DsnPane.PasswordChanged += this.DsnPane_PasswordChanged;
			this.DsnPane.ConnectRequested += this.DsnPane_ConnectRequested;
			this.QueryPane.QueryColumnsRequested += QueryPane_QueryColumnsRequested;

			SetWindowConfiguration("QueryDialogPosition");
		}

		void DsnPane_PasswordChanged(object sender, string e)
		{
			// Keeping the edited copy's password current lets later schema requests use it.
			Config.EditedQueryAction.ODBCIdent.Password = e;
		}

		void QueryDialog_Closed(object sender, EventArgs e)
		{
			this.Closed -= QueryDialog_Closed;

			this.DsnPane.DsnChanged -= this.DsnPane_DsnChanged;
			this.DsnPane.PasswordChanged -= this.DsnPane_PasswordChanged;
			this.DsnPane.ConnectRequested -= this.DsnPane_ConnectRequested;
			this.QueryPane.QueryColumnsRequested -= QueryPane_QueryColumnsRequested;
		}

		public void SetDataContext(LoggingApiWrapper featureApi, UiConfig uiConfig, UiLoggingConfig featureConfig)
		{
			this.UiConfig = uiConfig;
			this.Config = featureConfig;
			this.FeatureApi = featureApi;

			// Query editing state is reset before binding, and UpperPane is bound to the feature
			// config separately from the layout root.
			featureConfig.ResetQueryEditingInProgress();
			this.DataContext = uiConfig;
			this.LayoutRoot.DataContext = this.Config;
			this.UpperPane.DataContext = featureConfig;
		}

		async void QueryPane_QueryColumnsRequested(object sender, EventArgs e)
		{
			var ident = Config.EditedQueryAction.ODBCIdent;
			var schema = await UiConfig.MakeApiCall(() =>
			{
				// Identity fields are passed as they are, without the empty-string fallback used
				// for connect requests.
				return FeatureApi.GetQuerySchemaAsync(ident.Dsn, ident.Username, ident.Password, Config.EditedQueryAction.ODBCQueryDef.QueryString);
			});
			// QueryColumns is replaced only when both a schema and its column list arrive;
			// otherwise the old names stay.
			if(schema != null && schema.Columns != null)
			{
				Config.QueryColumns = new ObservableCollection<string>(schema.Columns.Select(x => x.Colname));
			}
		}

		void ActionPane_ActionSelected(object sender, ODBCAction e)
		{
			Config.SelectedQueryAction = e;

			var DsnPane = Window.GetWindow(this).FindVisualChild<DsnSelector>();
			if(DsnPane != null)
			{
				// SetIdent can raise ConnectRequested before EditedQueryAction is replaced below.
				DsnPane.SetIdent(Config.SelectedQueryAction.ODBCIdent);
			}

			Config.EditedQueryAction = e.Copy();
			Config.EditedQueryAction.CopyFrom(e);
			// The handler ignores both arguments, so nulls are passed to refresh the column names
			// for the new selection.
			QueryPane_QueryColumnsRequested(null, null);
		}

		void ActionPane_ActionCreate(object sender, EventArgs e)
		{
			if(Config.EditedQueryAction != null)
			{
				// The result of Copy is added rather than the edited object, keeping the two
				// apart.
				var copy = Config.EditedQueryAction.Copy();
				Config.Config.QueryActions.ODBCActions.Add(copy);
			}
		}

		void ActionPane_ActionModify(object sender, EventArgs e)
		{
			if(Config.EditedQueryAction != null && Config.SelectedQueryAction != null)
			{
				// The selected object is updated in place, so the list keeps the same entry.
				Config.SelectedQueryAction.CopyFrom(Config.EditedQueryAction);
			}
		}

		void ActionPane_ActionRemove(object sender, EventArgs e)
		{
			if(Config.SelectedQueryAction != null)
			{
				Config.Config.QueryActions.ODBCActions.Remove(Config.SelectedQueryAction);
			}
		}

		void DsnPane_DsnChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		async void DsnPane_ConnectRequested(object sender, DsnConnectEventArgs e)
		{
			try
			{
				var status = await UiConfig.MakeApiCall(ApiCallFlags.ThrowError, () =>
				{
					return FeatureApi.GetDsnStatusAsync(e.Dsn, e.Username ?? "", e.Password ?? "");
				});
				DsnPane.ConnectionStatus = status.Accessible == true ? _("Connected to") + " " + status.DsnName : status.ErrorMessage;
			}
			catch(Exception ex)
			{
				// Only the text after "InternalServerError: " is shown and logged; without that
				// marker the whole message is used.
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

		void DsnPane_Loaded(object sender, RoutedEventArgs e)
		{
		}

		void BOk_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
