/*
 * Maps the notification subsystem's configuration between the plugin objects held by
 * NotificationMain.Current and the Swagger API model types, in both directions. GetConfiguration
 * builds an API NotificationConfiguration from the live config, the registered notifier and
 * processor plugin types, and the stored action templates. SetConfiguration goes the other way: it
 * rebuilds plugin objects from a posted body, saves each template, and then applies and writes the
 * new config. Both directions pair a ConcreteHelper.CopySimilarTypes call for scalar members with
 * explicit loops for child collections, and SetPropertyEnumValues fills each settings property's
 * enum list. The class holds no state of its own, so every call reads or changes
 * NotificationMain.Current.
 */
using Valrotia;
using IO.Swagger.config.Models;
using Nancy;
using Plugin_Notification;
using Plugin_Notification.Notifiers;
using Plugin_Notification.Processors;
using System;
using System.Collections.Generic;
using System.Linq;
using Notifier = IO.Swagger.config.Models.Notifier;
using ActionDefinition = IO.Swagger.config.Models.ActionDefinition;
using ActionTemplate = IO.Swagger.config.Models.ActionTemplate;
using ActionBinding = IO.Swagger.config.Models.ActionBinding;
using ActionState = IO.Swagger.config.Models.ActionState;
using PointBinding = IO.Swagger.config.Models.PointBinding;
using PointDefinition = IO.Swagger.config.Models.PointDefinition;
using SettingsProperty = IO.Swagger.config.Models.SettingsProperty;
using Processor = IO.Swagger.config.Models.Processor;

namespace Plugin_Nancy.Modules.Notifications
{
    /// <summary>
    /// Stateless service behind the Nancy notifications module. Each method reads from or writes to
    /// NotificationMain.Current, so the results depend on that shared instance.
    /// </summary>
    public class ConcreteNotificationsService : IO.Swagger.config.Modules.NotificationsService
    {
        public ConcreteNotificationsService()
        {

        }

        /// <summary>
        /// Returns null when NotificationMain.Current is null or it has no configuration. Otherwise
        /// the result holds the configured notifiers and action definitions, one template per
        /// registered notifier type and processor type, and every stored action template.
        /// </summary>
        public NotificationConfiguration GetConfiguration(NancyContext context)
        {
            NotificationConfiguration apiNotificationConfig = null;

            if (NotificationMain.Current != null)
            {
                NotificationConfig notificationConfig = NotificationMain.Current.GetConfiguration();

                if (notificationConfig != null)
                {
                    // Every list is created up front through the builder because the loops below
                    // only call Add on these lists and never create them.
                    apiNotificationConfig = NotificationConfiguration.Builder().Notifiers(new List<Notifier>()).NotifierTemplates(new List<Notifier>())
                        .NotifierTypes(new List<HistorianPluginType>()).ActionDefinitions(new List<ActionDefinition>()).ProcessorList(new List<HistorianPluginType>())
                        .ActionTemplates(new List<ActionTemplate>()).ProcessorTemplates(new List<Processor>()).Build();

                    // The top-level copy runs before the lists are filled, so the loops below
                    // append to whatever lists the result holds after this step.
                    ConcreteHelper.CopySimilarTypes(apiNotificationConfig, notificationConfig);

                    // Walks every type marked with NotifierAttribute. Each one yields an entry in
                    // NotifierTemplates, built from a fresh instance, and an entry in
                    // NotifierTypes, copied from the type record.
                    foreach (Valrotia.Historian.HistorianPluginType hpt in Valrotia.Historian.Historian.GetHistorianTypes(typeof(NotifierAttribute)))
                    {
                        Plugin_Notification.Notifier notifier = Activator.CreateInstance(hpt.Type) as Plugin_Notification.Notifier;
                        // The instance is initialized before its Settings are read. The loop below
                        // only sees settings that exist on the notifier at that point.
                        notifier.Initialize(null);

                        var apiNotifier = Notifier.Builder().Settings(new List<SettingsProperty>()).Build();

                        ConcreteHelper.CopySimilarTypes(apiNotifier, notifier);

                        foreach (Valrotia.SettingsProperty prop in notifier.Settings)
                        {
                            var apiProp = SettingsProperty.Builder().Build();

                            ConcreteHelper.CopySimilarTypes(apiProp, prop);

                            // Runs after the copy step, so EnumValues is always set from the
                            // plugin property's type whatever the copy left there.
                            SetPropertyEnumValues(apiProp, prop);

                            apiNotifier.Settings.Add(apiProp);
                        }

                        apiNotificationConfig.NotifierTemplates.Add(apiNotifier);

                        var apiHpt = HistorianPluginType.Builder().Build();

                        ConcreteHelper.CopySimilarTypes(apiHpt, hpt);

                        apiNotificationConfig.NotifierTypes.Add(apiHpt);
                    }

                    // Configured notifiers are converted the same way as the templates above, but
                    // they come from the live config and are not newly instantiated, so no
                    // Initialize call is made.
                    foreach (Plugin_Notification.Notifier notifier in notificationConfig.Notifiers)
                    {
                        var apiNotifier = Notifier.Builder().Settings(new List<SettingsProperty>()).Build();

                        ConcreteHelper.CopySimilarTypes(apiNotifier, notifier);

                        foreach (Valrotia.SettingsProperty prop in notifier.Settings)
                        {
                            var apiProp = SettingsProperty.Builder().Build();

                            ConcreteHelper.CopySimilarTypes(apiProp, prop);

                            SetPropertyEnumValues(apiProp, prop);

                            apiNotifier.Settings.Add(apiProp);
                        }

                        apiNotificationConfig.Notifiers.Add(apiNotifier);
                    }

                    // For each type marked with ProcessorAttribute, one entry goes into
                    // ProcessorList and one Processor template goes into ProcessorTemplates. The
                    // template's action and state properties come from a throwaway processor
                    // instance.
                    foreach (Valrotia.Historian.HistorianPluginType hpt in Valrotia.Historian.Historian.GetHistorianTypes(typeof(ProcessorAttribute)))
                    {
                        var apiHpt = HistorianPluginType.Builder().Build();

                        ConcreteHelper.CopySimilarTypes(apiHpt, hpt);

                        apiNotificationConfig.ProcessorList.Add(apiHpt);

                        Plugin_Notification.Processors.Processor processor = Activator.CreateInstance(hpt.Type) as Plugin_Notification.Processors.Processor;

                        List<Valrotia.SettingsProperty> actionProps = new List<Valrotia.SettingsProperty>();
                        List<Valrotia.SettingsProperty> stateProps = new List<Valrotia.SettingsProperty>();

                        Valrotia.SettingsList actionSettingsList = new Valrotia.SettingsList();
                        Valrotia.SettingsList stateSettingsList = new Valrotia.SettingsList();

                        // Each call gets an empty SettingsList and a separate List. Only the
                        // SettingsList is read afterwards to build ActionProperties and
                        // StateProperties.
                        processor.AddActionProperties(actionSettingsList, actionProps);
                        processor.AddStateProperties(stateSettingsList, stateProps);

                        Processor apiProcessor = Processor.Builder().ActionProperties(new List<SettingsProperty>()).StateProperties(new List<SettingsProperty>()).Build();

                        ConcreteHelper.CopySimilarTypes(apiProcessor, processor);

                        foreach (Valrotia.SettingsProperty actionProp in actionSettingsList)
                        {
                            var apiSettingsProp = SettingsProperty.Builder().Build();

                            ConcreteHelper.CopySimilarTypes(apiSettingsProp, actionProp);

                            SetPropertyEnumValues(apiSettingsProp, actionProp);

                            apiProcessor.ActionProperties.Add(apiSettingsProp);
                        }

                        foreach (Valrotia.SettingsProperty stateProp in stateSettingsList)
                        {
                            var apiSettingsProp = SettingsProperty.Builder().Build();

                            ConcreteHelper.CopySimilarTypes(apiSettingsProp, stateProp);

                            SetPropertyEnumValues(apiSettingsProp, stateProp);

                            apiProcessor.StateProperties.Add(apiSettingsProp);
                        }

                        // ProcessorType is assigned after the copy from the processor instance, so
                        // any value that step produced is replaced by data from the plugin type
                        // record.
                        apiProcessor.ProcessorType = HistorianPluginType.Builder().Build();

                        ConcreteHelper.CopySimilarTypes(apiProcessor.ProcessorType, hpt);

                        apiNotificationConfig.ProcessorTemplates.Add(apiProcessor);
                    }

                    // The template name and definition scalars are copied first.
                    // PopulateActionDefinition then fills the definition's states, point bindings,
                    // point definitions, properties and action bindings.
                    foreach (Plugin_Notification.ActionTemplate pluginActionTemplate in NotificationMain.Current.LoadTemplates())
                    {
                        var apiActionTemplate = ActionTemplate.Builder().ActionDefinition(ActionDefinition.Builder().ActionBindings(new List<ActionBinding>())
                            .ActionStates(new List<ActionState>()).ExamplePointBindings(new List<PointBinding>()).PointDefinitions(new List<PointDefinition>())
                            .Properties(new List<SettingsProperty>()).Build()).Build();

                        ConcreteHelper.CopySimilarTypes(apiActionTemplate, pluginActionTemplate);
                        ConcreteHelper.CopySimilarTypes(apiActionTemplate.ActionDefinition, pluginActionTemplate.ActionDefinition);

                        // PopulateActionDefinition creates each action binding with an empty
                        // nested Definition. The loop below fills those nested definitions by
                        // matching bindings on Id, where the plugin Id is turned into a string to
                        // compare with the API Id.
                        PopulateActionDefinition(pluginActionTemplate.ActionDefinition, apiActionTemplate.ActionDefinition);

                        // fill child lists
                        foreach (Plugin_Notification.ActionBinding pluginActionBinding in pluginActionTemplate.ActionDefinition.ActionBindings)
                        {
                            var apiActionBinding = apiActionTemplate.ActionDefinition.ActionBindings.FirstOrDefault(x => x.Id == pluginActionBinding.Id.ToString());

                            // Fills exactly one level of nesting. Bindings inside this nested
                            // definition get their own empty Definition, which this loop does not
                            // revisit.
                            PopulateActionDefinition(pluginActionBinding.ActionDefinition, apiActionBinding.Definition);
                        }

                        apiNotificationConfig.ActionTemplates.Add(apiActionTemplate);
                    }

                    // Configured action definitions get the same two-pass treatment as template
                    // definitions: populate first, then fill each action binding's nested
                    // Definition by matching Id.
                    foreach (Plugin_Notification.ActionDefinition pluginActionDefinition in notificationConfig.ActionDefinitions)
                    {
                        var apiActionDefinition = ActionDefinition.Builder().ActionBindings(new List<ActionBinding>())
                            .ActionStates(new List<ActionState>()).ExamplePointBindings(new List<PointBinding>()).PointDefinitions(new List<PointDefinition>())
                            .Properties(new List<SettingsProperty>()).Build();

                        PopulateActionDefinition(pluginActionDefinition, apiActionDefinition);

                        // fill child lists
                        foreach (Plugin_Notification.ActionBinding pluginActionBinding in pluginActionDefinition.ActionBindings)
                        {
                            var apiActionBinding = apiActionDefinition.ActionBindings.FirstOrDefault(x => x.Id == pluginActionBinding.Id.ToString());

                            PopulateActionDefinition(pluginActionBinding.ActionDefinition, apiActionBinding.Definition);
                        }

                        apiNotificationConfig.ActionDefinitions.Add(apiActionDefinition);
                    }
                }
            }

            // Stays null when either guard above fails, so callers receive null rather than an
            // empty configuration.
            return apiNotificationConfig;
        }

        /// <summary>
        /// Copies one plugin ActionDefinition into an API ActionDefinition whose five child lists
        /// must already exist, and appends to those lists. It converts states with their
        /// properties, example point bindings, point definitions, properties, and action bindings
        /// with their point bindings. A nested binding definition is left as the empty one built
        /// here.
        /// </summary>
        void PopulateActionDefinition(Plugin_Notification.ActionDefinition pluginActionDefinition, ActionDefinition actionDefinition)
        {
            ConcreteHelper.CopySimilarTypes(actionDefinition, pluginActionDefinition);

            foreach (Plugin_Notification.ActionState pluginState in pluginActionDefinition.ActionStates)
            {
                var apiState = ActionState.Builder().Properties(new List<SettingsProperty>()).Build();

                ConcreteHelper.CopySimilarTypes(apiState, pluginState);

                foreach (Valrotia.SettingsProperty pluginProperty in pluginState.Properties)
                {
                    var apiProperty = SettingsProperty.Builder().Build();

                    ConcreteHelper.CopySimilarTypes(apiProperty, pluginProperty);

                    // populate EnumValues
                    SetPropertyEnumValues(apiProperty, pluginProperty);

                    apiState.Properties.Add(apiProperty);
                }

                actionDefinition.ActionStates.Add(apiState);
            }

            foreach (Plugin_Notification.PointBinding pluginBinding in pluginActionDefinition.ExamplePointBindings)
            {
                // The builder always attaches an empty PointDefinition. When the plugin binding
                // has no Definition, the API binding keeps that empty one rather than null.
                var apiBinding = PointBinding.Builder().Definition(PointDefinition.Builder().Build()).Build();
                ConcreteHelper.CopySimilarTypes(apiBinding, pluginBinding);

                if (pluginBinding.Definition != null)
                    ConcreteHelper.CopySimilarTypes(apiBinding.Definition, pluginBinding.Definition);

                actionDefinition.ExamplePointBindings.Add(apiBinding);
            }

            foreach (Plugin_Notification.PointDefinition pluginDefinition in pluginActionDefinition.PointDefinitions)
            {
                var apiPointDefinition = PointDefinition.Builder().Build();

                ConcreteHelper.CopySimilarTypes(apiPointDefinition, pluginDefinition);

                actionDefinition.PointDefinitions.Add(apiPointDefinition);
            }

            foreach (Valrotia.SettingsProperty pluginProperty in pluginActionDefinition.Properties)
            {
                var apiProperty = SettingsProperty.Builder().Build();
                ConcreteHelper.CopySimilarTypes(apiProperty, pluginProperty);
                SetPropertyEnumValues(apiProperty, pluginProperty);
                actionDefinition.Properties.Add(apiProperty);
            }

            // Each API action binding is created with an empty Definition that has all its lists,
            // plus an empty PointBindings list. Callers rely on those lists existing when they
            // fill the Definition in a second pass.
            foreach (Plugin_Notification.ActionBinding pluginActionBinding in pluginActionDefinition.ActionBindings)
            {
                var apiActionBinding = ActionBinding.Builder().Definition(ActionDefinition.Builder().ActionBindings(new List<ActionBinding>())
                            .ActionStates(new List<ActionState>()).ExamplePointBindings(new List<PointBinding>()).PointDefinitions(new List<PointDefinition>())
                            .Properties(new List<SettingsProperty>()).Build()).PointBindings(new List<PointBinding>()).Build();

                ConcreteHelper.CopySimilarTypes(apiActionBinding, pluginActionBinding);

                foreach (Plugin_Notification.PointBinding pluginBinding in pluginActionBinding.PointBindings)
                {
                    var apiBinding = PointBinding.Builder().Definition(PointDefinition.Builder().Build()).Build();
                    ConcreteHelper.CopySimilarTypes(apiBinding, pluginBinding);

                    ConcreteHelper.CopySimilarTypes(apiBinding.Definition, pluginBinding.Definition);

                    apiActionBinding.PointBindings.Add(apiBinding);
                }

                actionDefinition.ActionBindings.Add(apiActionBinding);
            }
        }

        /// <summary>
        /// Inverse of PopulateActionDefinition: it rebuilds the plugin definition's child
        /// collections from the API definition. Its five collections are replaced with new empty
        /// ones first, so anything a preceding copy step put there is discarded and only the API
        /// lists count.
        /// </summary>
        void PopulatePluginActionDefinition(Plugin_Notification.ActionDefinition pluginActionDefinition, ActionDefinition actionDefinition)
        {
            pluginActionDefinition.ActionBindings = new System.Collections.ObjectModel.ObservableCollection<Plugin_Notification.ActionBinding>();
            pluginActionDefinition.ActionStates = new System.Collections.ObjectModel.ObservableCollection<Plugin_Notification.ActionState>();
            pluginActionDefinition.PointDefinitions = new System.Collections.ObjectModel.ObservableCollection<Plugin_Notification.PointDefinition>();
            pluginActionDefinition.ExamplePointBindings = new System.Collections.ObjectModel.ObservableCollection<Plugin_Notification.PointBinding>();
            pluginActionDefinition.Properties = new Valrotia.SettingsList();

            foreach (var apiActionBinding in actionDefinition.ActionBindings)
            {
                var pluginActionBinding = new Plugin_Notification.ActionBinding();

                ConcreteHelper.CopySimilarTypes(pluginActionBinding, apiActionBinding);

                pluginActionBinding.PointBindings = new System.Collections.ObjectModel.ObservableCollection<Plugin_Notification.PointBinding>();

                foreach (var apiBinding in apiActionBinding.PointBindings)
                {
                    var pluginBinding = new Plugin_Notification.PointBinding();

                    ConcreteHelper.CopySimilarTypes(pluginBinding, apiBinding);
                    // A new plugin PointDefinition is attached before the copy. Bindings inside
                    // action bindings therefore always carry a Definition, and it is filled from
                    // apiBinding.Definition.
                    pluginBinding.Definition = new Plugin_Notification.PointDefinition();
                    ConcreteHelper.CopySimilarTypes(pluginBinding.Definition, apiBinding.Definition);

                    pluginActionBinding.PointBindings.Add(pluginBinding);
                }

                pluginActionDefinition.ActionBindings.Add(pluginActionBinding);
            }

            foreach (var apiState in actionDefinition.ActionStates)
            {
                var pluginState = new Plugin_Notification.ActionState();

                ConcreteHelper.CopySimilarTypes(pluginState, apiState);
                // The state's Properties is replaced after the copy step, so the state's
                // properties come only from the loop below.
                pluginState.Properties = new Valrotia.SettingsList();

                foreach (var apiProperty in apiState.Properties)
                {
                    var pluginProperty = new Valrotia.SettingsProperty();

                    ConcreteHelper.CopySimilarTypes(pluginProperty, apiProperty);

                    SetPropertyEnumValues(apiProperty, pluginProperty);

                    pluginState.Properties.Add(pluginProperty);
                }

                pluginActionDefinition.ActionStates.Add(pluginState);
            }

            foreach (var apiPointDefinition in actionDefinition.PointDefinitions)
            {
                var pluginBinding = new Plugin_Notification.PointDefinition();

                ConcreteHelper.CopySimilarTypes(pluginBinding, apiPointDefinition);

                pluginActionDefinition.PointDefinitions.Add(pluginBinding);
            }

            foreach (var apiBinding in actionDefinition.ExamplePointBindings)
            {
                var pluginBinding = new Plugin_Notification.PointBinding();

                ConcreteHelper.CopySimilarTypes(pluginBinding, apiBinding);
                // Example bindings also always get a non-null plugin Definition. The copy into it
                // is skipped when the API binding has none, which leaves it empty.
                pluginBinding.Definition = new Plugin_Notification.PointDefinition();
                if (apiBinding.Definition != null)
                    ConcreteHelper.CopySimilarTypes(pluginBinding.Definition, apiBinding.Definition);

                pluginActionDefinition.ExamplePointBindings.Add(pluginBinding);
            }

            foreach (var apiProperty in actionDefinition.Properties)
            {
                var pluginProperty = new Valrotia.SettingsProperty();
                ConcreteHelper.CopySimilarTypes(pluginProperty, apiProperty);
                SetPropertyEnumValues(apiProperty, pluginProperty);
                pluginActionDefinition.Properties.Add(pluginProperty);
            }
        }

        /// <summary>
        /// Sets prop.EnumValues from pluginProp. For example, a plugin property whose Type is
        /// exactly "Enum" and whose GetEnumValues result has keys A and B yields EnumValues [A, B].
        /// Any other Type, including "enum" in lower case, yields an empty list.
        /// </summary>
        void SetPropertyEnumValues(SettingsProperty prop, Valrotia.SettingsProperty pluginProp)
        {
            // Reset first so that non-enum properties end up with an empty list, never null and
            // never a list left over from earlier.
            prop.EnumValues = new List<string>();

            if (pluginProp.Type == "Enum")
            {
                var enumStringValues = pluginProp.GetEnumValues();

                prop.EnumValues = new List<string>(enumStringValues.Keys);
            }
        }

        /// <summary>
        /// Rebuilds a plugin NotificationConfig from the posted body: action definitions, and
        /// notifiers instantiated from their registered type. Each action template is saved to its
        /// own file first, and the config is applied and written last. The response code is always
        /// ErrorCode.None when the method returns.
        /// </summary>
        public ApiResponse SetConfiguration(NancyContext context, NotificationConfiguration body)
        {
            var pluginConfig = new Plugin_Notification.NotificationConfig();

            ConcreteHelper.CopySimilarTypes(pluginConfig, body);

            foreach (ActionDefinition actionDefinition in body.ActionDefinitions)
            {
                var pluginActionDefinition = new Plugin_Notification.ActionDefinition();

                ConcreteHelper.CopySimilarTypes(pluginActionDefinition, actionDefinition);

                // The copy step runs first for scalar members, and PopulatePluginActionDefinition
                // then replaces and fills every child collection.
                PopulatePluginActionDefinition(pluginActionDefinition, actionDefinition);

                pluginConfig.ActionDefinitions.Add(pluginActionDefinition);
            }

            foreach (Notifier notifier in body.Notifiers)
            {
                // The plugin notifier is created from the registered NotifierAttribute type whose
                // Id equals the body's NotifierType. SingleOrDefault expects at most one type with
                // that Id.
                Plugin_Notification.Notifier pluginNotifier = Activator.CreateInstance(Valrotia.Historian.Historian.GetHistorianTypes(typeof(NotifierAttribute))
                    .SingleOrDefault(x => x.Id == notifier.NotifierType).Type) as Plugin_Notification.Notifier;

                ConcreteHelper.CopySimilarTypes(pluginNotifier, notifier);

                foreach (SettingsProperty prop in notifier.Settings)
                {
                    var pluginProp = new Valrotia.SettingsProperty();

                    ConcreteHelper.CopySimilarTypes(pluginProp, prop);

                    // The arguments go API-then-plugin here, so this call resets the incoming API
                    // property's EnumValues from the newly copied plugin property.
                    SetPropertyEnumValues(prop, pluginProp);

                    pluginNotifier.Settings.Add(pluginProp);
                }

                pluginConfig.Notifiers.Add(pluginNotifier);
            }

            // Templates are saved one at a time, each to the full path that NotificationMain
            // resolves from its name, before the configuration below is applied. Templates saved
            // earlier in this loop stay saved even if a later step in the method does not
            // complete.
            foreach (ActionTemplate actionTemplate in body.ActionTemplates)
            {
                var filePath = Plugin_Notification.NotificationMain.Current.GetTemplateFullPath(actionTemplate.TemplateName);

                var actionDef = new Plugin_Notification.ActionDefinition();

                ConvertActionDefinition(actionDef, actionTemplate.ActionDefinition);

                Plugin_Notification.NotificationMain.Current.SaveTemplate(actionTemplate.TemplateName, filePath, actionDef);
            }

            // Applies and writes the configuration only after all action definitions, notifiers
            // and templates in the body have been converted.
            NotificationMain.Current.ApplyAndWriteConfiguration(pluginConfig);

            return ApiResponse.Builder().Code(ErrorCode.None).Build();
        }

        /// <summary>
        /// The scalar copy comes before PopulatePluginActionDefinition, because that step resets
        /// every child collection and the result's collections must come only from the API lists.
        /// </summary>
        private void ConvertActionDefinition(Plugin_Notification.ActionDefinition pluginActionDefinition, ActionDefinition actionDefinition)
        {
            ConcreteHelper.CopySimilarTypes(pluginActionDefinition, actionDefinition);

            PopulatePluginActionDefinition(pluginActionDefinition, actionDefinition);
        }

        /// <summary>
        /// Converts the posted action definition to its plugin form and runs the script text
        /// against it through NotificationMain.Current. The returned string is passed back as the
        /// response Data with ErrorCode.None.
        /// </summary>
        public ApiResponse ExecuteScript(NancyContext context, ScriptParameters scriptParameters)
        {
            var actionDef = new Plugin_Notification.ActionDefinition();

            ConvertActionDefinition(actionDef, scriptParameters.ActionDefinition);

            string scriptResult = NotificationMain.Current.ExecuteScriptRemotely(scriptParameters.ScriptText, actionDef);

            return ApiResponse.Builder().Code(ErrorCode.None).Data(scriptResult).Build();
        }

        /// <summary>
        /// Passes the template name straight to NotificationMain.Current.TemplateExists and returns
        /// its answer unchanged.
        /// </summary>
        public bool? IsTemplateCreated(NancyContext context, string templateName)
        {
            return NotificationMain.Current.TemplateExists(templateName);
        }
    }
}
