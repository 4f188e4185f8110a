/*
 * Holds the certificate settings for one configuration: a subject name, a validation option value,
 * and three certificate stores for trusted peers, trusted issuers and rejected certificates. Each
 * store wraps a primary location, which is serialized, and a secondary location, which is not.
 * Clone builds new wrappers around the same store objects. Equality looks only at the subject name
 * and the validation value.
 */
using System;
using System.Xml.Serialization;
using Opc.Ua;

namespace Plugin_OPCUA
{
    public class CustomSecurityConfiguration : IEquatable<CustomSecurityConfiguration>
    {
        public CustomSecurityConfiguration()
        {
            this.TrustedPeerCertificates = new SecurityCertificateStore();
            this.TrustedIssuerCertificates = new SecurityCertificateStore();
            // Only the issuer store gets a preset location, the Windows machine CA store. The peer
            // and rejected stores keep CertificateStore's Directory type with no path.
            this.TrustedIssuerCertificates.Primary.StoreType = "Windows";
            this.TrustedIssuerCertificates.Primary.StorePath = @"LocalMachine\CA";
            this.ValidationOptions = 1;
            this.RejectedCertificateStore = new SecurityCertificateStore();
        }
        public string CertificateSubjectName { get; set; }

        public SecurityCertificateStore TrustedPeerCertificates { get; set; }

        public SecurityCertificateStore TrustedIssuerCertificates { get; set; }

        public SecurityCertificateStore RejectedCertificateStore { get; set; }

        public int ValidationOptions { get; set; }

        /// <summary>
        /// The object initializer runs the constructor first, so the default Windows issuer store
        /// is built and then replaced. The copied wrappers still point at the same CertificateStore
        /// objects, so changing StorePath on the clone also changes it on the original.
        /// </summary>
        public CustomSecurityConfiguration Clone()
        {
            return new CustomSecurityConfiguration
            {
                TrustedPeerCertificates = this.TrustedPeerCertificates.Clone(),
                TrustedIssuerCertificates = this.TrustedIssuerCertificates.Clone(),
                RejectedCertificateStore = this.RejectedCertificateStore.Clone(),
                CertificateSubjectName = this.CertificateSubjectName,
                ValidationOptions = this.ValidationOptions,
            };
        }
        /// <summary>
        /// Store contents are not compared, so two configurations that differ only in store paths
        /// are equal. Expects a non-null other.
        /// </summary>
        public bool Equals(CustomSecurityConfiguration other)
        {

            return this.CertificateSubjectName == other.CertificateSubjectName &&
                this.ValidationOptions == other.ValidationOptions;
        }
    }

    /// <summary>
    /// A class to organize the primary and secondary certificate stores for each configuration.
    /// </summary>
    public class SecurityCertificateStore
    {
        public SecurityCertificateStore()
        {
            this.Primary = new CertificateStore();
        }

        public CertificateStore Primary { get; set; }

        /// <summary>
        /// XmlIgnore keeps Secondary out of XML serialization, so only Primary survives a save and
        /// reload.
        /// </summary>
        [XmlIgnore]
        public CertificateStore Secondary { get; set; }

        public SecurityCertificateStore Clone()
        {
            return new SecurityCertificateStore() { Primary = this.Primary, Secondary = this.Secondary };
        }
    }

    /// <summary>
    /// A class to organize the store parameters
    /// </summary>
    public class CertificateStore
    {
        public CertificateStore()
        {
            // Stores start with the Opc.Ua directory store type and no path; StorePath has to be
            // set separately.
            this.StoreType = CertificateStoreType.Directory;
        }

        public string StoreType { get; set; }
        public string StorePath { get; set; }
    }
}
