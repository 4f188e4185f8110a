namespace Plugin_MqttBroker
{
    using Valrotia;

    /// <summary>
    /// Class MqttLicenseHolderThread.  Implements the <see cref="Valrotia.ThreadClass" />
    /// </summary>
    /// <seealso cref="Valrotia.ThreadClass" />
    public class MqttLicenseHolderThread : ThreadClass
    {
        /// <summary>Flag indicating whether this instance has received its license.</summary>
        /// <value><c>true</c> if this instance is licensed; otherwise, <c>false</c>.</value>
        public bool IsLicensed { get; private set; }

        /// <summary>
        /// Gets the client currently connected to the broker.  Will be <c>null</c> until
        /// this instance has acquired its license.
        /// </summary>
        /// <value>The client.</value>
        public MqttServerClient Client { get; private set; }

        /// <summary>
        /// The license type string.
        /// </summary>
        public string LicenseType = "MQBL";


        /// <summary>
        /// Runs the specified thread at creation.
        /// </summary>
        public override void Run()
        {
            // Base setup runs first so the thread is registered before the client argument is read
            // and the license is requested.
            base.Run();

            // The argument must be a MqttServerClient; any other type leaves Client null and the
            // description line below throws.
            this.Client = this.Argument as MqttServerClient;
            SetTypeName("MQTT Broker Client");
            SetDescription("Client ID: " + this.Client.ClientId);

            // Attempt to acquire a license
            this.IsLicensed = AcquireLicense(this.LicenseType);
            // Without a license the thread ends itself, so IsLicensed stays false and nothing
            // further runs for this client.
            if (!IsLicensed) SelfTerminate();
        }
    }
}
