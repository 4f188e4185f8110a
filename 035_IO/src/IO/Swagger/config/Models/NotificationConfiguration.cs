/*
 * Groups the notification setup: an enable flag plus lists of action definitions, notifiers,
 * templates, plugin types and processors. A serializer fills it through the obsolete parameterless
 * constructor and setters, while code builds it through Builder() or With() and then Build(). Each
 * list is held by reference from builder to instance. A list passed in, copied through With(), or
 * read back from a property is therefore the same object in each place, and adding to it changes
 * every holder.
 */
using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
	public sealed class NotificationConfiguration : IEquatable<NotificationConfiguration>
	{
		public bool? IsEnabled { get; set; }

		public List<ActionDefinition> ActionDefinitions { get; set; }

		public List<Notifier> Notifiers { get; set; }

		public List<Notifier> NotifierTemplates { get; set; }

		public List<HistorianPluginType> NotifierTypes { get; set; }

		public List<HistorianPluginType> ProcessorList { get; set; }

		public List<ActionTemplate> ActionTemplates { get; set; }

		public List<Processor> ProcessorTemplates { get; set; }

		/// <summary>
		/// INTERNAL USE ONLY - for serialization frameworks
		/// </summary>
		[Obsolete]
		public NotificationConfiguration() { }

		/// <summary>
		/// The argument order must match the Build call exactly. Notifiers and NotifierTemplates
		/// share the type List&lt;Notifier&gt;, as do NotifierTypes and ProcessorList, so a swapped
		/// pair would still compile.
		/// </summary>
		private NotificationConfiguration(bool? IsEnabled, List<ActionDefinition> ActionDefinitions, List<Notifier> Notifiers, List<Notifier> NotifierTemplates, List<HistorianPluginType> NotifierTypes, List<HistorianPluginType> ProcessorList, List<ActionTemplate> ActionTemplates, List<Processor> ProcessorTemplates) 
		{
			this.IsEnabled = IsEnabled;
			this.ActionDefinitions = ActionDefinitions;
			this.Notifiers = Notifiers;
			this.NotifierTemplates = NotifierTemplates;
			this.NotifierTypes = NotifierTypes;
			this.ProcessorList = ProcessorList;
			this.ActionTemplates = ActionTemplates;
			this.ProcessorTemplates = ProcessorTemplates;
		}

		public static NotificationConfigurationBuilder Builder() 
		{
			return new NotificationConfigurationBuilder();
		}

		/// <summary>
		/// Only the list references are copied, not their elements: after copy =
		/// cfg.With().Build(), copy.Notifiers.Add(n) also makes n appear in cfg.Notifiers.
		/// </summary>
		public NotificationConfigurationBuilder With()
		{
			return Builder()
				.IsEnabled(this.IsEnabled)
				.ActionDefinitions(this.ActionDefinitions)
				.Notifiers(this.Notifiers)
				.NotifierTemplates(this.NotifierTemplates)
				.NotifierTypes(this.NotifierTypes)
				.ProcessorList(this.ProcessorList)
				.ActionTemplates(this.ActionTemplates)
				.ProcessorTemplates(this.ProcessorTemplates);
		}

		public override string ToString()
		{
			return this.PropertiesToString();
		}

		/// <summary>
		/// Reference equality from object, so two configurations holding equal lists still compare
		/// unequal unless they are the same instance.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public bool Equals(NotificationConfiguration other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Null-aware through object.Equals: null == null is true, and cfg == null is false without
		/// throwing.
		/// </summary>
		public static bool operator ==(NotificationConfiguration left, NotificationConfiguration right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(NotificationConfiguration left, NotificationConfiguration right)
		{
			return !object.Equals(left, right);
		}

		public sealed class NotificationConfigurationBuilder
		{
			private bool? _IsEnabled;
			private List<ActionDefinition> _ActionDefinitions;
			private List<Notifier> _Notifiers;
			private List<Notifier> _NotifierTemplates;
			private List<HistorianPluginType> _NotifierTypes;
			private List<HistorianPluginType> _ProcessorList;
			private List<ActionTemplate> _ActionTemplates;
			private List<Processor> _ProcessorTemplates;

			internal NotificationConfigurationBuilder() 
			{
				this.SetupDefaults();
			}

			/// <summary>
			/// Leaves every field null, so an unset list reaches the built instance as null rather
			/// than as an empty list. Readers must check for null before iterating.
			/// </summary>
			private void SetupDefaults()
			{
			}

			public NotificationConfigurationBuilder IsEnabled(bool? value)
			{
				_IsEnabled = value;
				return this;
			}

			public NotificationConfigurationBuilder ActionDefinitions(List<ActionDefinition> value)
			{
				_ActionDefinitions = value;
				return this;
			}

			public NotificationConfigurationBuilder Notifiers(List<Notifier> value)
			{
				_Notifiers = value;
				return this;
			}

			public NotificationConfigurationBuilder NotifierTemplates(List<Notifier> value)
			{
				_NotifierTemplates = value;
				return this;
			}

			public NotificationConfigurationBuilder NotifierTypes(List<HistorianPluginType> value)
			{
				_NotifierTypes = value;
				return this;
			}

			public NotificationConfigurationBuilder ProcessorList(List<HistorianPluginType> value)
			{
				_ProcessorList = value;
				return this;
			}

			public NotificationConfigurationBuilder ActionTemplates(List<ActionTemplate> value)
			{
				_ActionTemplates = value;
				return this;
			}

			public NotificationConfigurationBuilder ProcessorTemplates(List<Processor> value)
			{
				_ProcessorTemplates = value;
				return this;
			}

			/// <summary>
			/// Validate runs first but checks nothing, so Build never throws for missing or empty
			/// lists.
			/// </summary>
			public NotificationConfiguration Build()
			{
				Validate();
				return new NotificationConfiguration(_IsEnabled, _ActionDefinitions, _Notifiers, _NotifierTemplates, _NotifierTypes, _ProcessorList, _ActionTemplates, _ProcessorTemplates);
			}

			private void Validate()
			{
			}
		}
	}
}
