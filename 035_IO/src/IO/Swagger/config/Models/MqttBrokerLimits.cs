namespace IO.Swagger.config.Models
{
    using System;

    using IO.Swagger.config;
    using IO.Swagger.config.Models;
    using Sharpility.Base;
    using Sharpility.Extensions;
    using Sharpility.Util;
    
/// <summary>
/// DEPRECATED! Will be removed in favour of one generic configuration file.
/// </summary>
public sealed class MqttBrokerLimits : System.IEquatable<MqttBrokerLimits>
{
        
            /// <summary>
            /// Maximum number of subscriptions that a client can register with the MQTT broker. Set to 0 to disable the use of the broker subscription feature.
            /// </summary>
            public int? MaxSubscriptions { get; set; }
            /// <summary>
            /// Maximum number of subscriptions that a client can include in each message that it sends at the topic in $DataHub/Subscriptions/Set?
            /// </summary>
            public int? MaxSubscriptionsPerMessage { get; set; }
            /// <summary>
            /// Specifies the maximum number of subscription lists that clients can send in a one-second period.
            /// </summary>
            public int? MaxSubscriptionsPerSecond { get; set; }
            /// <summary>
            /// Specifies the maximum number of message that a client may publish in a one-second period. 
            /// </summary>
            public int? MaxPublishPerSecond { get; set; }
            /// <summary>
            /// Specifies the maximum length, in bytes, that a message can be.
            /// </summary>
            public int? MaxMessageLength { get; set; }
            /// <summary>
            /// Specifies the maximum length, in bytes, that a topic name can be.
            /// </summary>
            public int? MaxTopicNameLength { get; set; }
            /// <summary>
            /// The pause that is performed between subscribing to individual topics when subscribing to a group of topics.  This is only applicable when the broker is recieving subscribe requests using the topic $DataHub/Subscriptions/Set subscription request message format.  
            /// </summary>
            public int? InterSubscriptionPauseMs { get; set; }
            
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttBrokerLimits" /> class.
        /// </summary>
        [Obsolete]
        
public MqttBrokerLimits() { /* Required for JSON deserialization */ }
        
        /// <summary>
        /// Private. Values are stored as given, with no check for negative numbers or for zero.
        /// </summary>
        private
        MqttBrokerLimits(int? MaxSubscriptions, int? MaxSubscriptionsPerMessage, int? MaxSubscriptionsPerSecond, int? MaxPublishPerSecond, int? MaxMessageLength, int? MaxTopicNameLength, int? InterSubscriptionPauseMs) {
            
            this.MaxSubscriptions = MaxSubscriptions;
            
            
            this.MaxSubscriptionsPerMessage = MaxSubscriptionsPerMessage;
            
            
            this.MaxSubscriptionsPerSecond = MaxSubscriptionsPerSecond;
            
            
            this.MaxPublishPerSecond = MaxPublishPerSecond;
            
            
            this.MaxMessageLength = MaxMessageLength;
            
            
            this.MaxTopicNameLength = MaxTopicNameLength;
            
            
            this.InterSubscriptionPauseMs = InterSubscriptionPauseMs;
            
        }
        
        public static MqttBrokerLimitsBuilder Builder() {
            return new MqttBrokerLimitsBuilder();
        }
        
        /// <summary>
        /// Returns a builder holding these seven limits so individual ones can be adjusted.
        /// </summary>
        public MqttBrokerLimitsBuilder With() {
            return Builder()
                .MaxSubscriptions(this.MaxSubscriptions)
                .MaxSubscriptionsPerMessage(this.MaxSubscriptionsPerMessage)
                .MaxSubscriptionsPerSecond(this.MaxSubscriptionsPerSecond)
                .MaxPublishPerSecond(this.MaxPublishPerSecond)
                .MaxMessageLength(this.MaxMessageLength)
                .MaxTopicNameLength(this.MaxTopicNameLength)
                .InterSubscriptionPauseMs(this.InterSubscriptionPauseMs);
        }
        
        /// <summary>
        /// A string that represents the current object.
        /// </summary>
        public override string ToString() {
            // Prints the seven limits. Unset limits appear as null.
            return ObjectExtensions.PropertiesToString(this, false);
        }
        /// <summary>
        /// Reference equality. Two limit sets with the same numbers are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        
        /// <summary>
        /// The cast to object calls the override rather than this overload again.
        /// </summary>
        public bool Equals(MqttBrokerLimits other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Identity hash, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Null-safe through object.Equals, with non-null operands compared by reference.
        /// </summary>
        public static bool operator == (MqttBrokerLimits left, MqttBrokerLimits right)
        {
            return Equals(left, right);
        }
        
        public static bool operator != (MqttBrokerLimits left, MqttBrokerLimits right)
        {
            return !Equals(left, right);
        }
    
        


        
        
        

        /// <summary>
        /// Each setter returns the same builder. The last value per limit wins.
        /// </summary>
        public sealed class MqttBrokerLimitsBuilder
        {
            
            private int? _MaxSubscriptions;
            
            
            private int? _MaxSubscriptionsPerMessage;
            
            
            private int? _MaxSubscriptionsPerSecond;
            
            
            private int? _MaxPublishPerSecond;
            
            
            private int? _MaxMessageLength;
            
            
            private int? _MaxTopicNameLength;
            
            
            private int? _InterSubscriptionPauseMs;
            
            internal MqttBrokerLimitsBuilder()
            {
                SetupDefaults();
            }
            
            /// <summary>
            /// Leaves all limits null. Null is distinct from 0, which the MaxSubscriptions comment
            /// gives a meaning of its own.
            /// </summary>
            private void SetupDefaults()
            {
                
        
            }
            
            /// <summary>
            /// Maximum number of subscriptions that a client can register with the MQTT broker. Set to 0 to disable the use of the broker subscription feature.
            /// </summary>
            public MqttBrokerLimitsBuilder MaxSubscriptions(int? value) {
                // Any int or null is accepted here. A value of 0 is stored as 0, not converted to
                // null.
                this._MaxSubscriptions = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Maximum number of subscriptions that a client can include in each message that it sends at the topic in $DataHub/Subscriptions/Set?
            /// </summary>
            public MqttBrokerLimitsBuilder MaxSubscriptionsPerMessage(int? value) {
                this._MaxSubscriptionsPerMessage = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Specifies the maximum number of subscription lists that clients can send in a one-second period.
            /// </summary>
            public MqttBrokerLimitsBuilder MaxSubscriptionsPerSecond(int? value) {
                this._MaxSubscriptionsPerSecond = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Specifies the maximum number of message that a client may publish in a one-second period. 
            /// </summary>
            public MqttBrokerLimitsBuilder MaxPublishPerSecond(int? value) {
                this._MaxPublishPerSecond = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Specifies the maximum length, in bytes, that a message can be.
            /// </summary>
            public MqttBrokerLimitsBuilder MaxMessageLength(int? value) {
                this._MaxMessageLength = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Specifies the maximum length, in bytes, that a topic name can be.
            /// </summary>
            public MqttBrokerLimitsBuilder MaxTopicNameLength(int? value) {
                this._MaxTopicNameLength = value;
                return this;
                
            }
            
            
            /// <summary>
            /// The pause that is performed between subscribing to individual topics when subscribing to a group of topics.  This is only applicable when the broker is recieving subscribe requests using the topic $DataHub/Subscriptions/Set subscription request message format.  
            /// </summary>
            public MqttBrokerLimitsBuilder InterSubscriptionPauseMs(int? value) {
                // Stored in milliseconds, as the name says. For example, 50 means 50 ms between
                // the topics of one group.
                this._InterSubscriptionPauseMs = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Builds with the numbers exactly as set. No range or consistency checks between
            /// limits are applied.
            /// </summary>
            public MqttBrokerLimits Build()
            {
                Validate();
                return new MqttBrokerLimits(
                    _MaxSubscriptions,
                    _MaxSubscriptionsPerMessage,
                    _MaxSubscriptionsPerSecond,
                    _MaxPublishPerSecond,
                    _MaxMessageLength,
                    _MaxTopicNameLength,
                    _InterSubscriptionPauseMs);
            }
            /// <summary>
            /// Empty, so negative or contradictory limits pass Build.
            /// </summary>
            private void Validate()
            {
                
        
            }
        }
        
    }
}
