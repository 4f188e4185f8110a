using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Valrotia;
using Valrotia.Historian;
using Valrotia.Wpf;
using DataHubPlugin;
using DataHubPlugin.Wpf;
using Plugin_Notification;

namespace Plugin_Notification
{
	public class ScriptActionDialog : PartlyModalDialog, INotifyPropertyChanged, IComponentConnector, IStyleConnector
	{
		private ActionState selectedState;

		private PointDefinition selectedPointDefinition;

		private ActionBinding selectedActionBinding;

		private PointBinding selectedPointBinding;

		private ObservableCollection<ActionTemplate> templates;

		private ActionTemplate selectedTemplate;

		private ObservableCollection<PointBinding> regexTestBindings;

		private ActionDefinition ThisAction;

		private NotificationMain ownerThread;

		internal ScriptActionDialog ThisControl;

		internal ComboBox CBActionType;

		internal ComboBox CBTemplate;

		internal Button BDeleteTemplate;

		internal Button BSaveTemplate;

		internal Button BAddVariable;

		internal Button BMoveUpVariable;

		internal Button BMoveDownVariable;

		internal Button BRemoveVariable;

		internal Button BAddState;

		internal Button BCopyState;

		internal Button BMoveStateUp;

		internal Button BMoveStateDown;

		internal Button BRemoveState;

		internal ListView LVActionBindings;

		internal Button BAddBindings;

		internal Button BCopyBindings;

		internal Button BRemoveBindings;

		internal Button BOk;

		internal Button BCancel;

		private bool _contentLoaded;

		public event PropertyChangedEventHandler PropertyChanged;

		public ActionState SelectedState
		{
			get
			{
				return this.selectedState;
			}
			set
			{
				if (!object.Equals(this.selectedState, value))
				{
					this.selectedState = value;
					this.OnPropertyChanged("SelectedState");
				}
			}
		}

		public PointDefinition SelectedPointDefinition
		{
			get
			{
				return this.selectedPointDefinition;
			}
			set
			{
				if (!object.Equals(this.selectedPointDefinition, value))
				{
					this.selectedPointDefinition = value;
					this.OnPropertyChanged("SelectedPointDefinition");
				}
			}
		}

		public ActionBinding SelectedActionBinding
		{
			get
			{
				return this.selectedActionBinding;
			}
			set
			{
				if (!object.Equals(this.selectedActionBinding, value))
				{
					this.selectedActionBinding = value;
					this.OnPropertyChanged("SelectedActionBinding");
				}
			}
		}

		public PointBinding SelectedPointBinding
		{
			get
			{
				return this.selectedPointBinding;
			}
			set
			{
				if (!object.Equals(this.selectedPointBinding, value))
				{
					this.selectedPointBinding = value;
					this.OnPropertyChanged("SelectedPointBinding");
				}
			}
		}

		public ObservableCollection<ActionTemplate> Templates
		{
			get
			{
				return this.templates;
			}
			set
			{
				if (!object.Equals(this.templates, value))
				{
					this.templates = value;
					this.OnPropertyChanged("Templates");
				}
			}
		}

		public ActionTemplate SelectedTemplate
		{
			get
			{
				return this.selectedTemplate;
			}
			set
			{
				if (!object.Equals(this.selectedTemplate, value))
				{
					this.selectedTemplate = value;
					this.OnPropertyChanged("SelectedTemplate");
				}
			}
		}

		public ObservableCollection<HistorianPluginType> ProcessorList
		{
			get
			{
				return NotificationConfig.ProcessorList;
			}
		}

		public ObservableCollection<PointBinding> RegexTestBindings
		{
			get
			{
				return this.regexTestBindings;
			}
			set
			{
				if (!object.Equals(this.regexTestBindings, value))
				{
					this.regexTestBindings = value;
					this.OnPropertyChanged("RegexTestBindings");
				}
			}
		}

		public NotificationMain OwnerThread
		{
			get
			{
				return this.ownerThread;
			}
			private set
			{
				if (!object.Equals(this.ownerThread, value))
				{
					this.ownerThread = value;
					this.OnPropertyChanged("OwnerThread");
				}
			}
		}

		public ScriptActionDialog(NotificationMain mainThread)
		{
			this.OwnerThread = mainThread;
			this.InitializeComponent();
			this.RegexTestBindings = new ObservableCollection<PointBinding>();
			base.SetWindowConfiguration(NotificationMain.Current.Config.WindowSettings, "ScriptActionDialog");
			base.Loaded += new RoutedEventHandler(this.ScriptActionDialog_Loaded);
		}

		private void ScriptActionDialog_Loaded(object sender, RoutedEventArgs e)
		{
			this.OwnerThread.TranslateXamlText(this);
		}

		public void SetAction(ActionDefinition action)
		{
			this.ThisAction = action;
			base.DataContext = action;
			this.UpdateAllPointBindings(action.ActionBindings, action.PointDefinitions);
		}

		private void BOk_Click(object sender, RoutedEventArgs e)
		{
			string[] stateNames = (from x in this.ThisAction.ActionStates
			select x.Name).ToArray();
			string[] distinctStateNames = stateNames.Intersect(stateNames).ToArray();
			bool conditionNameTaken = false;
			string conditionName = this.ThisAction.Properties.GetString("ConditionName");
			if (conditionName != null)
			{
				conditionNameTaken = (from x in this.OwnerThread.Config.ActionDefinitions
				where x.Properties.GetString("ConditionName") == conditionName && x.Id != this.ThisAction.Id
				select x).FirstOrDefault() != null;
			}
			if (stateNames.Length != distinctStateNames.Length)
			{
				MessageBox.Show("State names must be unique", "State Error", MessageBoxButton.OK);
			}
			else
			{
				if ((from x in this.OwnerThread.Config.ActionDefinitions
				where x.Id != this.ThisAction.Id && x.Name == this.ThisAction.Name
				select x).FirstOrDefault() != null)
				{
					MessageBox.Show("Template names must be unique", "Template Error", MessageBoxButton.OK);
				}
				else
				{
					if (conditionNameTaken)
					{
						MessageBox.Show("Condition names must be unique", "Condition Error", MessageBoxButton.OK);
					}
					else
					{
						base.DialogResult = true;
					}
				}
			}
		}

		private void BCancel_Click(object sender, RoutedEventArgs e)
		{
			base.DialogResult = false;
		}

		private void BAddVariable_Click(object sender, RoutedEventArgs e)
		{
			int suffix = 1;
			string variableName = "NewVariable";
			for (;;)
			{
				if ((from x in this.ThisAction.PointDefinitions
				where x.VariableName == variableName
				select x).FirstOrDefault() == null)
				{
					break;
				}
				variableName = "NewVariable" + suffix;
				suffix++;
			}
			PointDefinition pointDefinition = new PointDefinition
			{
				VariableName = variableName,
				VariableType = VariableType.Point
			};
			this.ThisAction.PointDefinitions.Add(pointDefinition);
			this.SelectedPointDefinition = pointDefinition;
			this.UpdateAllPointBindings(this.ThisAction.ActionBindings, new List<PointDefinition>
			{
				pointDefinition
			});
		}

		private void BRemoveVariable_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedPointDefinition != null)
			{
				int index = this.ThisAction.PointDefinitions.IndexOf(this.SelectedPointDefinition);
				this.ThisAction.PointDefinitions.Remove(this.SelectedPointDefinition);
				if (index >= this.ThisAction.PointDefinitions.Count)
				{
					index--;
				}
				if (index >= 0)
				{
					this.SelectedPointDefinition = this.ThisAction.PointDefinitions[index];
				}
				this.UpdateAllPointBindings(this.ThisAction.ActionBindings, this.ThisAction.PointDefinitions);
			}
		}

		private void BMoveUpVariable_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedPointDefinition != null)
			{
				PointDefinition selectedPointDefinition = this.SelectedPointDefinition;
				int index = this.ThisAction.PointDefinitions.IndexOf(selectedPointDefinition);
				if (index > 0)
				{
					this.ThisAction.PointDefinitions.RemoveAt(index);
					this.ThisAction.PointDefinitions.Insert(index - 1, selectedPointDefinition);
					this.SelectedPointDefinition = selectedPointDefinition;
					this.UpdateAllPointBindings(this.ThisAction.ActionBindings, this.ThisAction.PointDefinitions);
				}
			}
		}

		private void BMoveDownVariable_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedPointDefinition != null)
			{
				PointDefinition selectedPointDefinition = this.SelectedPointDefinition;
				int index = this.ThisAction.PointDefinitions.IndexOf(selectedPointDefinition);
				if (index < this.ThisAction.PointDefinitions.Count - 1)
				{
					this.ThisAction.PointDefinitions.RemoveAt(index);
					this.ThisAction.PointDefinitions.Insert(index + 1, selectedPointDefinition);
					this.SelectedPointDefinition = selectedPointDefinition;
					this.UpdateAllPointBindings(this.ThisAction.ActionBindings, this.ThisAction.PointDefinitions);
				}
			}
		}

		private void UpdatePointBinding(ActionBinding actionBinding, PointDefinition pointDefinition)
		{
			if ((from x in actionBinding.PointBindings
			where x.VariableName == pointDefinition.VariableName
			select x).FirstOrDefault() == null)
			{
				actionBinding.PointBindings.Add(new PointBinding
				{
					VariableName = pointDefinition.VariableName,
					Definition = pointDefinition
				});
			}
		}

		private void UpdateAllPointBindings(IList<ActionBinding> actionBindings, IList<PointDefinition> pointDefinitions)
		{
			foreach (ActionBinding actionBinding in actionBindings)
			{
				foreach (PointDefinition pointDefinition in pointDefinitions)
				{
					this.UpdatePointBinding(actionBinding, pointDefinition);
				}
				this.SynchronizePointBindings(actionBinding);
			}
		}

		private void SynchronizePointBindings(ActionBinding actionBinding)
		{
			ActionDefinition actionDefinition = actionBinding.ActionDefinition;
			Dictionary<string, int> ordering = new Dictionary<string, int>();
			int position = 0;
			foreach (PointDefinition pointDefinition in actionDefinition.PointDefinitions)
			{
				ordering[pointDefinition.VariableName] = position++;
			}
			foreach (PointBinding staleBinding in (from x in actionBinding.PointBindings
			where !ordering.ContainsKey(x.VariableName)
			select x).ToList())
			{
				actionBinding.PointBindings.Remove(staleBinding);
			}
			foreach (PointDefinition definition in actionDefinition.PointDefinitions)
			{
				PointBinding pointBinding = (from x in actionBinding.PointBindings
				where x.VariableName == definition.VariableName
				select x).FirstOrDefault();
				if (pointBinding == null)
				{
					pointBinding = new PointBinding
					{
						Definition = definition,
						VariableName = definition.VariableName,
						IsRegex = false,
						StringValue = null
					};
					actionBinding.PointBindings.Add(pointBinding);
				}
			}
			PointBinding[] orderedBindings = new PointBinding[actionDefinition.PointDefinitions.Count];
			foreach (PointBinding binding in actionBinding.PointBindings)
			{
				orderedBindings[ordering[binding.VariableName]] = binding;
			}
			actionBinding.PointBindings.Clear();
			for (int i = 0; i < orderedBindings.Length; i++)
			{
				PointBinding orderedBinding = orderedBindings[i];
				if (orderedBinding != null)
				{
					actionBinding.PointBindings.Add(orderedBinding);
				}
			}
		}

		private void BAddState_Click(object sender, RoutedEventArgs e)
		{
			ActionState actionState = new ActionState();
			actionState.ActionTypeChanged(this.ThisAction.ActionType);
			actionState.Properties.Set(Constants.Name, "NewState");
			this.ThisAction.ActionStates.Add(actionState);
			this.SelectedState = actionState;
		}

		private void BRemoveState_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedState != null)
			{
				int index = this.ThisAction.ActionStates.IndexOf(this.SelectedState);
				this.ThisAction.ActionStates.Remove(this.SelectedState);
				if (index >= this.ThisAction.ActionStates.Count)
				{
					index--;
				}
				if (index >= 0)
				{
					this.SelectedState = this.ThisAction.ActionStates[index];
				}
			}
		}

		private void BAddBindings_Click(object sender, RoutedEventArgs e)
		{
			ActionBinding actionBinding = new ActionBinding(this.ThisAction);
			foreach (PointDefinition pointDefinition in this.ThisAction.PointDefinitions)
			{
				actionBinding.PointBindings.Add(new PointBinding
				{
					VariableName = pointDefinition.VariableName,
					Definition = pointDefinition
				});
			}
			this.ThisAction.ActionBindings.Add(actionBinding);
			this.SelectedActionBinding = actionBinding;
		}

		private void BRemoveBindings_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedActionBinding != null)
			{
				int index = this.ThisAction.ActionBindings.IndexOf(this.SelectedActionBinding);
				this.ThisAction.ActionBindings.Remove(this.SelectedActionBinding);
				if (index >= this.ThisAction.ActionBindings.Count)
				{
					index--;
				}
				if (index >= 0)
				{
					this.SelectedActionBinding = this.ThisAction.ActionBindings[index];
				}
			}
		}

		private void TBVariableName_TextChanged(object sender, TextChangedEventArgs e)
		{
		}

		private void TBVariableName_Initialized(object sender, EventArgs e)
		{
			TextBox textBox = sender as TextBox;
            textBox.Tag = textBox.Text;
		}

		private void TBVariableName_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			string oldName = textBox.Tag as string;
			string newName = textBox.Text;
			textBox.Tag = newName;
			foreach (ActionBinding actionBinding in this.ThisAction.ActionBindings)
			{
				PointBinding pointBinding = (from x in actionBinding.PointBindings
				where x.VariableName == oldName
				select x).FirstOrDefault();
				if (pointBinding != null)
				{
					pointBinding.VariableName = newName;
				}
			}
		}

		private void TBVariableValue_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (this.SelectedActionBinding != null && this.SelectedActionBinding.IsRegex)
			{
				object dataContext = (sender as FrameworkElement).DataContext;
				string enteredText = (sender as TextBox).Text;
				this.ThisAction.SyncExampleBindings();
                if (dataContext is PointBinding)
                {
                    (dataContext as PointBinding).StringValue = enteredText;
                }
                else if (dataContext is ActionDefinition)
				{
					if (((this.ThisAction != null) ? this.ThisAction.ExamplePointBindings : null) != null && this.ThisAction.ExamplePointBindings.Count > 0)
					{
						this.ThisAction.ExamplePointBindings[0].StringValue = enteredText;
					}
				}
				this.UpdateRegexExamples();
			}
		}

		private void UpdateRegexExamples()
		{
			if ((this.SelectedActionBinding != null) ? this.SelectedActionBinding.IsRegex : false)
			{
				if (((this.SelectedActionBinding != null) ? this.SelectedActionBinding.PointBindings : null) != null && this.SelectedActionBinding.PointBindings.Count > 0)
				{
					this.ThisAction.SyncExampleBindings();
					this.ThisAction.SyncBindings(this.RegexTestBindings);
					try
					{
						string namePattern = this.SelectedActionBinding.PointBindings[0].StringValue;
						string exampleName = this.ThisAction.ExamplePointBindings[0].StringValue;
						string domainPattern;
						DataPointBase.unqualifyName(namePattern, out domainPattern);
						bool domainPatternValid = PointRegistrar.IsValidPattern(domainPattern);
						Match match = Regex.Match(exampleName, namePattern);
						if (match.Success)
						{
							List<string> captures = new List<string>();
							for (int i = 1; i < match.Groups.Count; i++)
							{
								Group matchGroup = match.Groups[i];
								captures.AddRange(from x in matchGroup.Captures.Cast<Capture>()
								select x.Value);
							}
							object[] formatArgs = captures.Cast<object>().ToArray();
							this.RegexTestBindings[0].StringValue = this.ThisAction.ExamplePointBindings[0].StringValue;
							for (int j = 1; j < this.SelectedActionBinding.PointBindings.Count; j++)
							{
								PointBinding pointBinding = this.RegexTestBindings[j];
								if (!domainPatternValid)
								{
									pointBinding.StringValue = "Invalid domain pattern: " + domainPattern;
								}
								else
								{
									try
									{
										pointBinding.StringValue = string.Format(this.SelectedActionBinding.PointBindings[j].StringValue, formatArgs);
									}
									catch (Exception ex)
									{
										pointBinding.StringValue = ex.Message.Replace('\r', ' ').Replace('\n', ' ');
									}
								}
							}
						}
						else
						{
							foreach (PointBinding testBinding in this.RegexTestBindings)
							{
								testBinding.StringValue = "";
							}
						}
					}
					catch (Exception ex)
					{
						foreach (PointBinding testBinding in this.RegexTestBindings)
						{
							testBinding.StringValue = ex.Message.Replace('\r', ' ').Replace('\n', ' ');
						}
					}
				}
			}
		}

		private void CBActionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.ThisAction.ActionTypeChanged();
		}

		private void CBTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.SelectedTemplate != null)
			{
				this.ThisAction.CopyFrom(this.SelectedTemplate.ActionDefinition);
			}
		}

		private void LoadTemplates(string currentName)
		{
			this.Templates = NotificationMain.Current.LoadTemplates();
			if (!string.IsNullOrEmpty(currentName))
			{
				this.SelectedTemplate = (from x in this.Templates
				where x.TemplateName == currentName
				select x).FirstOrDefault();
			}
		}

		private void CBTemplate_DropDownOpened(object sender, EventArgs e)
		{
			this.LoadTemplates((this.SelectedTemplate != null) ? this.SelectedTemplate.TemplateName : null);
		}

		private void BSaveTemplate_Click(object sender, RoutedEventArgs e)
		{
			TextPromptDialog textPromptDialog = new TextPromptDialog(this, "Template Name", "Enter template name", "MyTemplate", "");
			if (textPromptDialog.ShowDialog() == true)
			{
				try
				{
					string templateName = textPromptDialog.Text;
					string templateFullPath = NotificationMain.Current.GetTemplateFullPath(templateName);
					if (templateFullPath != null)
					{
						bool save = true;
						if (File.Exists(templateFullPath) && MessageBox.Show("Do you want to overwrite file: " + templateFullPath + "?", "Overwrite File", MessageBoxButton.YesNo) == MessageBoxResult.No)
						{
							save = false;
						}
						if (save)
						{
							ActionDefinition actionDefinition = this.ThisAction.Copy();
							actionDefinition.ActionBindings.Clear();
							NotificationMain.Current.SaveTemplate(templateName, templateFullPath, actionDefinition);
							this.LoadTemplates(templateName);
						}
					}
				}
				catch (Exception ex)
				{
					this.OwnerThread.DataHubLog(LogFacility.Configuration, LogLevel.Error, string.Format("[Notification] Could not save configuration: {0}", ex.Message));
				}
			}
		}

		private void BDeleteTemplate_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedTemplate != null)
			{
				string templateFullPath = NotificationMain.Current.GetTemplateFullPath(this.SelectedTemplate.TemplateName);
				if (File.Exists(templateFullPath))
				{
					File.Delete(templateFullPath);
					this.SelectedTemplate = null;
				}
			}
		}

		private void LVActionBindings_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.UpdateRegexExamples();
		}

		private void BMoveStateUp_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedState != null)
			{
				ActionState selectedState = this.SelectedState;
				int index = this.ThisAction.ActionStates.IndexOf(this.SelectedState);
				if (index > 0)
				{
					this.ThisAction.ActionStates.RemoveAt(index);
					this.ThisAction.ActionStates.Insert(index - 1, selectedState);
					this.SelectedState = selectedState;
				}
			}
		}

		private void BMoveStateDown_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedState != null)
			{
				ActionState selectedState = this.SelectedState;
				int index = this.ThisAction.ActionStates.IndexOf(this.SelectedState);
				if (index < this.ThisAction.ActionStates.Count - 1)
				{
					this.ThisAction.ActionStates.RemoveAt(index);
					this.ThisAction.ActionStates.Insert(index + 1, selectedState);
					this.SelectedState = selectedState;
				}
			}
		}

		private void BCopyState_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedState != null)
			{
				ActionState actionState = this.SelectedState.Copy();
				int index = this.ThisAction.ActionStates.IndexOf(this.SelectedState);
				this.ThisAction.ActionStates.Insert(index + 1, actionState);
				this.SelectedState = actionState;
			}
		}

		private void BCopyBindings_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedActionBinding != null)
			{
				ActionBinding actionBinding = this.SelectedActionBinding.Copy();
				int index = this.ThisAction.ActionBindings.IndexOf(this.SelectedActionBinding);
				this.ThisAction.ActionBindings.Insert(index + 1, actionBinding);
				this.SelectedActionBinding = actionBinding;
			}
		}

		private void CBIsRegex_Checked(object sender, RoutedEventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox != null && checkBox.Tag != null && checkBox.Tag as ActionBinding == this.SelectedActionBinding)
			{
				this.UpdateRegexExamples();
			}
		}

        private void BEditBinding_Click(object sender, RoutedEventArgs e)
        {
            PointBinding pointBinding = (sender as Button).DataContext as PointBinding;
            if (pointBinding != null && pointBinding.Definition.VariableType == VariableType.Point)
            {
                string stringValue = pointBinding.StringValue;
                PointPickerThread pointPickerThread = (PointPickerThread)Valrotia.PluginClass.m_MainThread.InstantiateThread<PointPickerThread>(new PointPickerThreadArgument(this, pointBinding, stringValue));
                pointPickerThread.IsTerminating += PointPickerThread_IsTerminating;
            }
        }

        private void PointPickerThread_IsTerminating(ThreadClass sender)
        {
            PointPickerThread pointPicker = sender as PointPickerThread;
            if (!string.IsNullOrEmpty(pointPicker.PointName))
            {
                PointPickerThreadArgument arg = pointPicker.Argument as PointPickerThreadArgument;
                PointBinding pointBinding = arg.State as PointBinding;
                OwnerThread.RunInMainlineAsync(() =>
                {
                    pointBinding.StringValue = pointPicker.PointName;
                });
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
			{
				TabItem tabItem = e.AddedItems[0] as TabItem;
				if (tabItem != null)
				{
					if (tabItem.IsLoaded)
					{
						this.TabControl_Loaded(tabItem.Content, e);
					}
					else
					{
						tabItem.Loaded += new RoutedEventHandler(this.TabControl_Loaded);
					}
				}
			}
		}

		private void TabControl_Loaded(object sender, RoutedEventArgs e)
		{
			(sender as FrameworkElement).Loaded -= this.TabControl_Loaded;
			if (sender is TabItem)
			{
				sender = (sender as TabItem).Content;
			}
			base.Dispatcher.BeginInvoke(new Action(delegate()
			{
				this.OwnerThread.TranslateXamlText(sender as FrameworkElement);
			}), DispatcherPriority.Render, new object[0]);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!this._contentLoaded)
			{
				this._contentLoaded = true;
				Uri uri = new Uri("/Valrotia;component/059_pluginnotification/src/scriptactiondialog.xaml", UriKind.Relative);
				Application.LoadComponent(this, uri);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		internal Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				this.ThisControl = (ScriptActionDialog)target;
				return;
			case 2:
				this.CBActionType = (ComboBox)target;
				this.CBActionType.SelectionChanged += new SelectionChangedEventHandler(this.CBActionType_SelectionChanged);
				return;
			case 3:
				this.CBTemplate = (ComboBox)target;
				this.CBTemplate.SelectionChanged += new SelectionChangedEventHandler(this.CBTemplate_SelectionChanged);
				this.CBTemplate.DropDownOpened += new EventHandler(this.CBTemplate_DropDownOpened);
				return;
			case 4:
				this.BDeleteTemplate = (Button)target;
				this.BDeleteTemplate.Click += new RoutedEventHandler(this.BDeleteTemplate_Click);
				return;
			case 5:
				this.BSaveTemplate = (Button)target;
				this.BSaveTemplate.Click += new RoutedEventHandler(this.BSaveTemplate_Click);
				return;
			case 6:
				((TabControl)target).SelectionChanged += new SelectionChangedEventHandler(this.TabControl_SelectionChanged);
				return;
			case 8:
				this.BAddVariable = (Button)target;
				this.BAddVariable.Click += new RoutedEventHandler(this.BAddVariable_Click);
				return;
			case 9:
				this.BMoveUpVariable = (Button)target;
				this.BMoveUpVariable.Click += new RoutedEventHandler(this.BMoveUpVariable_Click);
				return;
			case 10:
				this.BMoveDownVariable = (Button)target;
				this.BMoveDownVariable.Click += new RoutedEventHandler(this.BMoveDownVariable_Click);
				return;
			case 11:
				this.BRemoveVariable = (Button)target;
				this.BRemoveVariable.Click += new RoutedEventHandler(this.BRemoveVariable_Click);
				return;
			case 12:
				this.BAddState = (Button)target;
				this.BAddState.Click += new RoutedEventHandler(this.BAddState_Click);
				return;
			case 13:
				this.BCopyState = (Button)target;
				this.BCopyState.Click += new RoutedEventHandler(this.BCopyState_Click);
				return;
			case 14:
				this.BMoveStateUp = (Button)target;
				this.BMoveStateUp.Click += new RoutedEventHandler(this.BMoveStateUp_Click);
				return;
			case 15:
				this.BMoveStateDown = (Button)target;
				this.BMoveStateDown.Click += new RoutedEventHandler(this.BMoveStateDown_Click);
				return;
			case 16:
				this.BRemoveState = (Button)target;
				this.BRemoveState.Click += new RoutedEventHandler(this.BRemoveState_Click);
				return;
			case 17:
				this.LVActionBindings = (ListView)target;
				this.LVActionBindings.SelectionChanged += new SelectionChangedEventHandler(this.LVActionBindings_SelectionChanged);
				return;
			case 19:
				this.BAddBindings = (Button)target;
				this.BAddBindings.Click += new RoutedEventHandler(this.BAddBindings_Click);
				return;
			case 20:
				this.BCopyBindings = (Button)target;
				this.BCopyBindings.Click += new RoutedEventHandler(this.BCopyBindings_Click);
				return;
			case 21:
				this.BRemoveBindings = (Button)target;
				this.BRemoveBindings.Click += new RoutedEventHandler(this.BRemoveBindings_Click);
				return;
			case 24:
				((TextBox)target).TextChanged += new TextChangedEventHandler(this.TBVariableValue_TextChanged);
				return;
			case 25:
				this.BOk = (Button)target;
				this.BOk.Click += new RoutedEventHandler(this.BOk_Click);
				return;
			case 26:
				this.BCancel = (Button)target;
				this.BCancel.Click += new RoutedEventHandler(this.BCancel_Click);
				return;
			default:
				this._contentLoaded = true;
				return;
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		void IStyleConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 7:
				((TextBox)target).TextChanged += new TextChangedEventHandler(this.TBVariableName_TextChanged);
				((TextBox)target).Initialized += new EventHandler(this.TBVariableName_Initialized);
				((TextBox)target).LostFocus += new RoutedEventHandler(this.TBVariableName_LostFocus);
				return;
			case 18:
				((CheckBox)target).Checked += new RoutedEventHandler(this.CBIsRegex_Checked);
				return;
			case 22:
				((TextBox)target).TextChanged += new TextChangedEventHandler(this.TBVariableValue_TextChanged);
				return;
			case 23:
				((Button)target).Click += new RoutedEventHandler(this.BEditBinding_Click);
				return;
			default:
				return;
			}
		}

		public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
