/*
 * Holds MQTT Sparkplug settings as mutable nullable values, where null means a value was never
 * supplied. An instance is created in one of two ways: a serializer uses the parameterless
 * constructor and property setters, or code uses the nested builder. Builder() starts an empty
 * builder, With() seeds a builder from an existing instance, and Build() passes the collected
 * values to the private constructor. Equality, hashing and the operators all reduce to reference
 * identity, so two configs with the same values are distinct.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
	public sealed class MqttSparkplugConfig : IEquatable<MqttSparkplugConfig>
	{
		public string SparkplugApplicationId { get; set; }

		public string OutputTopicPrefix { get; set; }

		public bool? IsReadOnly { get; set; }

		public string EonGroupName { get; set; }

		public string EonNodeName { get; set; }

		public bool? IsEonDevice { get; set; }

		public bool? IsPrimaryApplication { get; set; }

		public bool? IsNonPrimaryApplication { get; set; }

		public int? EonDeviceRemoveLevels { get; set; }

		/// <summary>
		/// INTERNAL USE ONLY - for serialization frameworks
		/// </summary>
		[Obsolete]
		public MqttSparkplugConfig() { }

		/// <summary>
		/// Only the builder's Build calls this, passing its fields by position. The parameters
		/// share the property names, so the this. prefix is what stops each assignment from writing
		/// the parameter back to itself.
		/// </summary>
		private MqttSparkplugConfig(string SparkplugApplicationId, string OutputTopicPrefix, bool? IsReadOnly, string EonGroupName, string EonNodeName, bool? IsEonDevice, bool? IsPrimaryApplication, bool? IsNonPrimaryApplication, int? EonDeviceRemoveLevels) 
		{
			this.SparkplugApplicationId = SparkplugApplicationId;
			this.OutputTopicPrefix = OutputTopicPrefix;
			this.IsReadOnly = IsReadOnly;
			this.EonGroupName = EonGroupName;
			this.EonNodeName = EonNodeName;
			this.IsEonDevice = IsEonDevice;
			this.IsPrimaryApplication = IsPrimaryApplication;
			this.IsNonPrimaryApplication = IsNonPrimaryApplication;
			this.EonDeviceRemoveLevels = EonDeviceRemoveLevels;
		}

		/// <summary>
		/// Each call returns a fresh builder whose fields are all null, because SetupDefaults
		/// assigns nothing.
		/// </summary>
		public static MqttSparkplugConfigBuilder Builder() 
		{
			return new MqttSparkplugConfigBuilder();
		}

		/// <summary>
		/// Copies every property into a new builder, so a changed copy can be made without touching
		/// this instance. For example, config.With().EonNodeName("n2").Build() yields a second
		/// object with the new node name, while config keeps its own.
		/// </summary>
		public MqttSparkplugConfigBuilder With()
		{
			return Builder()
				.SparkplugApplicationId(this.SparkplugApplicationId)
				.OutputTopicPrefix(this.OutputTopicPrefix)
				.IsReadOnly(this.IsReadOnly)
				.EonGroupName(this.EonGroupName)
				.EonNodeName(this.EonNodeName)
				.IsEonDevice(this.IsEonDevice)
				.IsPrimaryApplication(this.IsPrimaryApplication)
				.IsNonPrimaryApplication(this.IsNonPrimaryApplication)
				.EonDeviceRemoveLevels(this.EonDeviceRemoveLevels);
		}

		public override string ToString()
		{
			return this.PropertiesToString();
		}

		/// <summary>
		/// base here is object, so this is reference equality: two separately built configs with
		/// identical values return false. GetHashCode below stays consistent with that.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public bool Equals(MqttSparkplugConfig other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// object.Equals handles nulls before dispatching: both null gives true, one null gives
		/// false, otherwise it calls the Equals override. Writing == on the operands here instead
		/// would recurse into this operator.
		/// </summary>
		public static bool operator ==(MqttSparkplugConfig left, MqttSparkplugConfig right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(MqttSparkplugConfig left, MqttSparkplugConfig right)
		{
			return !object.Equals(left, right);
		}

		/// <summary>
		/// Collects values in private fields until Build is called. Its constructor is internal, so
		/// code outside this assembly gets a builder only through Builder() or With().
		/// </summary>
		public sealed class MqttSparkplugConfigBuilder
		{
			private string _SparkplugApplicationId;
			private string _OutputTopicPrefix;
			private bool? _IsReadOnly;
			private string _EonGroupName;
			private string _EonNodeName;
			private bool? _IsEonDevice;
			private bool? _IsPrimaryApplication;
			private bool? _IsNonPrimaryApplication;
			private int? _EonDeviceRemoveLevels;

			internal MqttSparkplugConfigBuilder() 
			{
				this.SetupDefaults();
			}

			private void SetupDefaults()
			{
			}

			public MqttSparkplugConfigBuilder SparkplugApplicationId(string value)
			{
				_SparkplugApplicationId = value;
				return this;
			}

			public MqttSparkplugConfigBuilder OutputTopicPrefix(string value)
			{
				_OutputTopicPrefix = value;
				return this;
			}

			public MqttSparkplugConfigBuilder IsReadOnly(bool? value)
			{
				_IsReadOnly = value;
				return this;
			}

			public MqttSparkplugConfigBuilder EonGroupName(string value)
			{
				_EonGroupName = value;
				return this;
			}

			public MqttSparkplugConfigBuilder EonNodeName(string value)
			{
				_EonNodeName = value;
				return this;
			}

			public MqttSparkplugConfigBuilder IsEonDevice(bool? value)
			{
				_IsEonDevice = value;
				return this;
			}

			public MqttSparkplugConfigBuilder IsPrimaryApplication(bool? value)
			{
				_IsPrimaryApplication = value;
				return this;
			}

			public MqttSparkplugConfigBuilder IsNonPrimaryApplication(bool? value)
			{
				_IsNonPrimaryApplication = value;
				return this;
			}

			public MqttSparkplugConfigBuilder EonDeviceRemoveLevels(int? value)
			{
				_EonDeviceRemoveLevels = value;
				return this;
			}

			/// <summary>
			/// Validate checks nothing, so any combination is accepted, including all nulls. The
			/// builder is not reset afterwards, so calling Build again yields another instance with
			/// the same values.
			/// </summary>
			public MqttSparkplugConfig Build()
			{
				Validate();
				return new MqttSparkplugConfig(_SparkplugApplicationId, _OutputTopicPrefix, _IsReadOnly, _EonGroupName, _EonNodeName, _IsEonDevice, _IsPrimaryApplication, _IsNonPrimaryApplication, _EonDeviceRemoveLevels);
			}

			private void Validate()
			{
			}
		}
	}
}
