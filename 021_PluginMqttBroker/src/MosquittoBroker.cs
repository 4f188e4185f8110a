/*
 * Adapts a native Mosquitto broker wrapper to MQTTnet's IMqttServer interface. It turns the
 * wrapper's pointer-based callbacks into MQTTnet events keyed by client id. Connect callbacks
 * record each client's info in Clients under its native pointer. Subscribe, unsubscribe, publish
 * and disconnect callbacks look the id up there, and disconnect removes the entry. Logins are
 * checked against the DataHub security manager, remembered in ExistingUsers, and turned into
 * per-topic ACL entries through SetUserAcl, which per-topic access requests and newly created
 * domains reuse. Only the synchronous members do work; every async member throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Protocol;
using MQTTnet.Server;
using Valrotia;
using static Valrotia.DataHub.ManagerAccessor;
using System.Security.Principal;
using Plugin_Mqtt.Mosquitto;
using Plugin_MqttBroker.Mosquitto;

namespace Plugin_MqttBroker
{
    public class MosquittoBroker : IMqttServer
    {
        /// <summary>
        /// Wrapper around the native broker; every publish, ACL change, start, stop and disconnect
        /// goes through it, and its callbacks drive the rest of this class.
        /// </summary>
        MosquittoBrokerWrapper Broker;

        /// <summary>
        /// Convenience reference to ownerthread server config.
        /// </summary>
        MqttServerConfig ServerConfig => OwnerThread.Config.Server;

        /// <summary>
        /// Source of configuration, the data model, domain lookup and logging; because ServerConfig
        /// is an expression-bodied property, it re-reads OwnerThread.Config on every access.
        /// </summary>
        MqttBrokerThread OwnerThread;

        /// <summary>
        /// Set once in the constructor to a MosquittoServerOptions with its defaults; Start does
        /// not read the options argument it is given.
        /// </summary>
        public IMqttServerOptions Options { get; private set; }

        /// <summary>
        /// Records each user that has logged in, so that their permissions can be
        /// applied again whenever domains are created.
        /// </summary>
        class ExistingUserAuth
        {
            public string Username { get; set; }
            public string Password { get; set; }
            public string IpAddress { get; set; }

            public ExistingUserAuth(string username, string password, string ipAddress)
            {
                Username = username;
                Password = password;
                IpAddress = ipAddress;
            }
        }
        /// <summary>
        /// Keyed by the full username string as the client sent it, realm prefix included, so a
        /// later login by the same name replaces the stored password and IP address.
        /// </summary>
        Dictionary<string, ExistingUserAuth> ExistingUsers = 
            new Dictionary<string, ExistingUserAuth>();

        public event EventHandler Started;
        public event EventHandler Stopped;
        public event EventHandler<MqttClientConnectedEventArgs> ClientConnected;
        public event EventHandler<MqttClientDisconnectedEventArgs> ClientDisconnected;
        public event EventHandler<MqttClientSubscribedTopicEventArgs> ClientSubscribedTopic;
        public event EventHandler<MqttClientUnsubscribedTopicEventArgs> ClientUnsubscribedTopic;
        public event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;

        /// <summary>
        /// Lists the ids of clients currently present in Clients, in dictionary order.
        /// </summary>
        public IEnumerable<string> ClientIds => Clients.Values.Select(x => x.id);

        /// <summary>
        /// Returns null when the pointer has no entry, for example for a client that never passed
        /// through Broker_OnConnect; event args are then built with a null id.
        /// </summary>
        string GetClientId(UIntPtr ptr)
        {
            MosquittoClientInfo info;
            string id = null;
            if(Clients.TryGetValue(ptr, out info))
            {
                id = info.id;
            }
            return id;
        }

        /// <summary>
        /// Native client pointer to client info; entries are added in Broker_OnConnect and removed
        /// in Broker_OnDisconnect.
        /// </summary>
        Dictionary<UIntPtr, MosquittoClientInfo> Clients = new Dictionary<UIntPtr, MosquittoClientInfo>();

        public MosquittoBroker( MqttBrokerThread ownerThread)
        {
            OwnerThread = ownerThread;
            Options = new MosquittoServerOptions();
            // The log callback is handed to the wrapper's constructor, while all other callbacks
            // are attached as events below.
            Broker = new MosquittoBrokerWrapper(ownerThread, Broker_OnLog);

            Broker.OnConnect += Broker_OnConnect;
            Broker.OnDisconnect += Broker_OnDisconnect;
            Broker.OnMainLoopTicking += Broker_OnMainLoopTicking;
            Broker.OnPublish += Broker_OnPublish;
            Broker.OnSubscribe += Broker_OnSubscribe;
            Broker.OnUnsubscribe += Broker_OnUnsubscribe;
            Broker.OnTerminate += Broker_OnTerminate;
            Broker.OnUsernamePasswordCheck += Broker_OnUsernamePasswordCheck;
            Broker.AccessPermissionRequest += Broker_AccessPermissionRequest;
        }

        /// <summary>
        /// Called by Mosquitto to request permissions to a specific topic.
        /// </summary>
        private void Broker_AccessPermissionRequest(object sender, AccessPermissionRequestArgs e)
        {
            string pointName;

            //First, determine the point name - handling all prefixes, stems, embedded slashes, etc
            Valrotia.DataPointBase.unqualifyName(ServerConfig.NameProcessing.TopicToPointName(e.Topic), out pointName);

            //If there is no explicit point name specified, don't resolve permissions. 
            //This is a policy decision that client subscriptions cannot implicitly subscribe
            //to an entire domain. This prevent a malicious client from downloading all data
            //that client is authorized to see, even if it's not interested in it otherwise.
            //Permissions for subscriptions to any group/domain/namespace levels explicitly specified
            //by the subscribed topic are always resoled at the time of the request.
            if (!string.IsNullOrEmpty(pointName))
            {
                {
                    //Set the new ACL based on permissions for the granted domain for this user/domain.
                    MOSQ_ACL permissions = SetUserAcl(e.Username, e.Password, e.IpAddress, pointName);

                    //Send back the desired permissions to Mosquitto.
                    e.AccessFlags = permissions;
                }
            }
            else
            {
                // Zero grants no access, so a topic that resolves to no point name, such as one
                // naming only a domain level, is refused outright.
                e.AccessFlags = 0;
            }
        }

        /// <summary>
        /// Handles adding/re-adding users with proper permissions when domains are created.
        /// </summary>
        public void OnDomainCreated(string domainName)
        {
            // With a prefix domain, SetUserAcl writes "#" whatever the domain, so a new domain
            // changes nothing; only in per-domain mode is each remembered user granted access
            // under "<domain>/#".
            if (!ServerConfig.NameProcessing.UsePrefixDomain)
            {
                //Re-add existing permissions for now-existing domains using the domain (not prefix) as topic level.
                foreach (var userAuth in ExistingUsers.Values)
                {
                    SetUserAcl(userAuth.Username, userAuth.Password, userAuth.IpAddress, domainName);
                }
            }
        }

        /// <summary>
        /// Sets the given user ID and password with the appropriate permissions for the given domain.
        /// </summary>
        /// <returns></returns>
        public MOSQ_ACL SetUserAcl(string username, string password, string ipaddress, string domain)
        {
            // Stays 0, and is returned as 0, when the permission lookup fails, or when credentials
            // are blank and authentication is required.
            MOSQ_ACL flags = 0;           

            //If we're using a prefix domain, then the setting applies to all domains.
            string topicPath = ServerConfig.NameProcessing.UsePrefixDomain ? "#" : $"{domain}/#";

            if (!string.IsNullOrWhiteSpace(username) && !string.IsNullOrWhiteSpace(password))
            {
                // "plant:alice" gives realm "plant" and user "alice"; "alice" gives realm "" and
                // user "alice"; "a/b/c" gives realm "a" and user "b", with the rest ignored.
                string[] parts = username.Split(':','/');
                string user = parts.Length > 1 ? parts[1] : parts[0];
                string realm = parts.Length > 1 ? parts[0] : "";

                // The results come back in the order asked for: index 0 answers ReadPoint and
                // index 1 answers WritePoint.
                var permissions = Valrotia.DataHub.ManagerAccessor.SecurityManagerAuthorization.GetDataPermissions(realm, user, password, ipaddress, domain, new string[] { "ReadPoint", "WritePoint" });

                // A null result, or one with fewer than two entries, is logged as an error and no
                // ACL entry is added.
                if (permissions != null && permissions.Length > 1)
                {
                    //If they have read/write data permissions
                    flags |= ( permissions[0] ? MOSQ_ACL.READ | MOSQ_ACL.SUBSCRIBE : 0);
                    // Example: read true and write false gives READ|SUBSCRIBE; if both are false,
                    // flags is 0 and an entry with no rights is still added.
                    flags |= ( permissions[1] ? MOSQ_ACL.WRITE : 0);

                    // The ACL entry uses the unsplit username, realm included, and the topic "#"
                    // or "<domain>/#".
                    Broker.AddAcl(username, topicPath, flags);
                }
                else
                {
                    OwnerThread.Log(LogLevel.Error, OwnerThread._("Could not access data permissions for user {0}"), username);
                }
            }
            else
            {
                //Grant permissionless users read access AND write access
                if (!ServerConfig.RequireAuthentication)
                {
                    // Blank credentials are granted full read, subscribe and write rights only
                    // when authentication is not required; otherwise nothing is added and 0 is
                    // returned.
                    flags = MOSQ_ACL.READ | MOSQ_ACL.SUBSCRIBE | MOSQ_ACL.WRITE;
                    Broker.AddAcl(username, topicPath, flags);
                }
            }

            return flags;
        }

        /// <summary>
        /// Returns the MOSQ_ACL flags as an int, with 0 for denial; blank credentials return 0
        /// whatever RequireAuthentication says, and a user who passes Connect but gets no data
        /// rights also returns 0.
        /// </summary>
        int Broker_OnUsernamePasswordCheck(UIntPtr db, UIntPtr context, string username, string password)
        {
            bool authenticated = false;
            MOSQ_ACL flags = 0;
            if (!string.IsNullOrWhiteSpace(username) && !string.IsNullOrWhiteSpace(password))
            {
                string[] parts = username.Split(':','/');
                string user = parts.Length > 1 ? parts[1] : parts[0];
                string realm = parts.Length > 1 ? parts[0] : "";
                // The IP address comes from the wrapper's client info for this connection context
                // and is passed on to every permission check.
                string ipaddress = Broker.GetClientInfo(context).ipaddress;
                try
                {
                    var permissions = SecurityManagerAuthorization.GetDataHubPermissions(realm,
                        user, password, ipaddress, new string[] { "Connect" });

                    // Any single granted permission counts as a successful login.
                    if (permissions != null && permissions.Any(x=> x))
                    {
                        authenticated = true;

                        //Create a record of the existing user
                        ExistingUsers[username] = new ExistingUserAuth(username, password, ipaddress);

                        //Dertermine the domains that this user should be authorized for.
                        var prefixDomain = ServerConfig.NameProcessing.UsePrefixDomain
                        ? new DataDomain[] { OwnerThread.Model.LookupDomain(ServerConfig.NameProcessing.PrefixDomain) } //Use the configured domain
                        : OwnerThread.GetDomains("*"); //Use all domains

                        //Clear the ACL for the user - the source of truth is always from the DataHub security tables.
                        Broker.ClearAcl(username, 0);

                        //Set the user permissions for each topic level. 
                        foreach(var domain in prefixDomain)
                        {
                            // Flags accumulate across domains, so each debug line shows the union
                            // granted so far rather than the rights for that domain alone.
                            flags |= SetUserAcl(username, password, ipaddress, domain.Name);
                            OwnerThread.Log(LogLevel.Debug, "MQTT user '{0}' granted {1} permissions on domain {2}", username, flags, domain.Name);
                        }
                    }
                    else
                    {
                        OwnerThread.Log(LogLevel.Error, OwnerThread._("Incoming MQTT connection failed: unrecognized user name or password: user {0}"), username);
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown before authentication succeeds leaves the client denied;
                    // one thrown afterwards returns whatever flags had been gathered.
                    OwnerThread.Log(LogLevel.Error, string.Format(OwnerThread._("[MQTT Broker] Could not authenticate: {0}"), ex.Message));
                }
            }
            //Deny any unauthenticated clients
            if (!authenticated)
            {
                //not authenticated
                return 0;
            }

            //Grant whatever permissions they have as dictated by the DataHub. 
            return (int)flags;
        }

        private void Broker_OnTerminate(object sender, EventArgs e)
        {
            // Stopped is raised only from the wrapper's terminate callback, not from Stop itself.
            Stopped?.Invoke(sender, e);
        }

        private void Broker_OnUnsubscribe(UIntPtr mos, UIntPtr userdata, string topic, int messageid, UIntPtr props)
        {
            ClientUnsubscribedTopic?.Invoke(this, new MqttClientUnsubscribedTopicEventArgs(GetClientId(mos), topic));
        }

        private void Broker_OnSubscribe(UIntPtr mos, UIntPtr userdata, string topic, int messageid, int qos, UIntPtr props)
        {
            // The native QoS integer is cast straight to the MQTTnet enum.
            TopicFilter filter = new TopicFilter(topic, (MqttQualityOfServiceLevel)qos);
            ClientSubscribedTopic?.Invoke(this, new MqttClientSubscribedTopicEventArgs(GetClientId(mos), filter));

        }

        /// <summary>
        /// newPayload is a ref parameter; subscribers to ApplicationMessageReceived may set
        /// msg.NewPayload to replace the payload the broker forwards.
        /// </summary>
        private void Broker_OnPublish(UIntPtr mos, UIntPtr userdata, string topic, byte[] payload, int qos, bool retain, UIntPtr props, ref byte[] newPayload)
        {
            MqttBrokerMessage msg = new MqttBrokerMessage()
            {
                Payload = payload,
                QualityOfServiceLevel = (MqttQualityOfServiceLevel)qos,
                Retain = retain,
                Topic = topic
            };
            
            var args = new MqttApplicationMessageReceivedEventArgs(GetClientId(mos), msg);

            var info = Broker.GetClientInfo(mos);
            OwnerThread.Log(LogLevel.Debug, $"Publish received: {info?.ipaddress}: {msg.Topic}: {msg.Payload.Length} bytes");

            ApplicationMessageReceived?.Invoke(this, args);
            // When no handler sets NewPayload, newPayload is left as the wrapper supplied it.
            if(msg.NewPayload != null)
            {
                newPayload = msg.NewPayload;
            }
        }

        private void Broker_OnMainLoopTicking()
        {
        }

        /// <summary>
        /// Maps native log levels onto LogLevel; the "all" level maps to Info and any unlisted
        /// level stays at Debug.
        /// </summary>
        private void Broker_OnLog(UIntPtr userdata, int level, string message)
        {
            LogLevel lvl = LogLevel.Debug;
            MosquittoLogLevel logLevel = (MosquittoLogLevel)level;
            switch (logLevel)
            {
                case MosquittoLogLevel.info:
                    lvl = LogLevel.Info;
                    break;
                case MosquittoLogLevel.notice:
                    lvl = LogLevel.Info;
                    break;
                case MosquittoLogLevel.warning:
                    lvl = LogLevel.Warning;
                    break;
                case MosquittoLogLevel.error:
                    lvl = LogLevel.Error;
                    break;
                case MosquittoLogLevel.debug:
                    lvl = LogLevel.Debug;
                    break;
                case MosquittoLogLevel.subscribe:
                    lvl = LogLevel.Debug;
                    break;
                case MosquittoLogLevel.unsubscribe:
                    lvl = LogLevel.Debug;
                    break;
                case MosquittoLogLevel.websockets:
                    lvl = LogLevel.Debug;
                    break;
                case MosquittoLogLevel.none:
                    lvl = LogLevel.Debug;
                    break;
                case MosquittoLogLevel.all:
                    lvl = LogLevel.Info;
                    break;
                default:
                    break;
            }
            // Anything mapped to Debug is dropped, so debug, subscribe, unsubscribe, websockets,
            // none and unknown levels never reach the thread log.
            if (logLevel != MosquittoLogLevel.none && lvl != LogLevel.Debug)
            {
                OwnerThread.Log(lvl, message);
            }
        }

        private void Broker_OnDisconnect(UIntPtr mos, UIntPtr userdata, int reason)
        {
            // The id is read before the entry is removed so that the event can still carry it.
            string idStr = GetClientId(mos);
            MosquittoClientInfo info;
            if(Clients.TryGetValue(mos, out info))
            {
                // ClientPointer equals mos, because Broker_OnConnect stamped it onto the info when
                // it stored the entry.
                Clients.Remove(info.ClientPointer);
            }
            // The flag passed is true only when the native reason code is 0.
            ClientDisconnected?.Invoke(this, new MqttClientDisconnectedEventArgs(idStr, reason == 0));
        }

        private int Broker_OnConnect(UIntPtr mos, UIntPtr userdata, UIntPtr props)
        {
            var info = Broker.GetClientInfo(mos);
            // The pointer is stamped onto the info so that DisconnectClient and
            // Broker_OnDisconnect can reach it later; a second connect on the same pointer
            // overwrites the earlier entry.
            info.ClientPointer = mos;
            Clients[info.ClientPointer] = info;
            ClientConnected?.Invoke(this, new MosquittoClientConnectedEventArgs(info));
            // Returns 0 for every connect; access is decided in the username/password and ACL
            // callbacks instead.
            return 0;
        }


        public IList<IMqttClientSessionStatus> GetClientSessionsStatus()
        {
            // Always returns an empty list; per-session status is not collected.
            return new List<IMqttClientSessionStatus>();
        }

        public Task<IList<IMqttClientSessionStatus>> GetClientSessionsStatusAsync()
        {
            throw new NotSupportedException();
        }

        public int Publish(MqttApplicationMessage applicationMessage)
        {
            // The QoS enum is cast to the native integer, and the wrapper's return code is passed
            // back unchanged.
            return Broker.Publish(applicationMessage.Topic, applicationMessage.Payload, (int)applicationMessage.QualityOfServiceLevel, applicationMessage.Retain);
        }

        public int PublishIfChanged(MqttApplicationMessage applicationMessage)
        {
            return Broker.PublishIfChanged(applicationMessage.Topic, applicationMessage.Payload, (int)applicationMessage.QualityOfServiceLevel, applicationMessage.Retain);
        }

        public Task<int> PublishAsync(MqttApplicationMessage applicationMessage)
        {
            throw new NotSupportedException();
        }

        public int SetRetainedMessage(string topic, byte[] payload)
        {
            return Broker.SetRetainedMessage(topic, payload);
        }

        public void Start(IMqttServerOptions options)
        {
            OwnerThread.Log(LogLevel.Info, "Starting MQTT broker");
            // The queue limit is applied before the broker starts, so it is in force from the
            // first connection.
            Broker.SetMaxQueuedMessages(ServerConfig.MaxMessageQueueLength);
            // Started is raised before Broker.Start, so handlers run before the native broker is
            // running.
            Started?.Invoke(this, new EventArgs());
            Broker.Start();
        }

        public Task StartAsync(IMqttServerOptions options)
        {
            throw new NotSupportedException();
        }

        public void Stop()
        {
            OwnerThread.Log(LogLevel.Info, "Stopping MQTT broker");
            Broker.Stop();
        }

        public void DisconnectClient(string clientId, int rc)
        {
            // Linear search by id, taking the first match; an unknown id does nothing.
            MosquittoClientInfo info = Clients.Values.FirstOrDefault(x => x.id == clientId);
            if (info != null)
            {
                Broker.DisconnectClient(info.ClientPointer, rc);
            }
        }

        public Task StopAsync()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Nothing happens here; subscriptions arrive through the native callback and are reported
        /// as events.
        /// </summary>
        public void Subscribe(string clientId, IList<TopicFilter> topicFilters)
        {
            //Subscribing is handled in the OnSubscribe handler
        }

        public Task SubscribeAsync(string clientId, IList<TopicFilter> topicFilters)
        {
            throw new NotSupportedException();
        }

        public void Unsubscribe(string clientId, IList<string> topicFilters)
        {
            //Unsubscribing is handled in the OnUnsubscribe handler
        }

        public Task UnsubscribeAsync(string clientId, IList<string> topicFilters)
        {
            throw new NotSupportedException();
        }
    }
}
