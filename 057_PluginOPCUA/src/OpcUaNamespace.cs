/*
 * Pairs a namespace URI with the integer Id used for it in saved connection settings.
 * OpcUaClientConnection keeps a list of these and searches it by either field.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;
using Opc.Ua;

namespace Plugin_OPCUA
{
    [DebuggerDisplay("Uri = {Uri}, Id = {Id}")]
    [Serializable]
    public class OpcUaNamespace : IEquatable<OpcUaNamespace>, IComparable<OpcUaNamespace>
    {
        public OpcUaNamespace()
        {
            this.Uri = string.Empty;
        }

        public string Uri { get; set; }
        public int Id { get; set; }

        /// <summary>
        /// Both Uri and Id must match, and other must be non-null.
        /// </summary>
        public bool Equals(OpcUaNamespace other)
        {
            bool isTheSame = true;
            if (other.Uri != this.Uri ||
                other.Id != this.Id)
            {
                isTheSame = false;
                return isTheSame;
            }
            return isTheSame;
        }

        /// <summary>
        /// Orders by Uri with a case-sensitive, culture-aware comparison. This instance sorts
        /// before a null other.
        /// </summary>
        public int CompareTo(OpcUaNamespace other)
        {
            if (other == null)
                return -1;

            return String.Compare(this.Uri, other.Uri, false);
        }

        public OpcUaNamespace Clone()
        {
            return new OpcUaNamespace()
            {
                Uri = this.Uri,
                Id = this.Id
            };
        }
    }
}
