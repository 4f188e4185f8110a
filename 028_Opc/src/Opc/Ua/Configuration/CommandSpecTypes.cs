using System;
using System.Collections.Generic;

namespace Opc.Ua.Configuration
{
	/// <summary>
	/// What a command of a command list works on.
	/// </summary>
	public enum CommandType
	{
		Certificate,
		SetSslBinding
	}

	/// <summary>
	/// What a command of a command list does.
	/// </summary>
	public enum CommandAction
	{
		Add,
		Delete
	}

	/// <summary>
	/// A named argument of a command.
	/// </summary>
	public class CommandArgument
	{
		public CommandArgument()
		{
		}

		public CommandArgument(string name, string value)
		{
			Name = name;
			Value = value;
		}

		[System.Xml.Serialization.XmlAttribute()]
		public string Name { get; set; }

		[System.Xml.Serialization.XmlAttribute()]
		public string Value { get; set; }

		public override string ToString()
		{
			return Name + "=" + Value;
		}
	}

	/// <summary>
	/// The certificate commands the configuration service holds for its clients to carry out.
	/// </summary>
	public class CertificateHolder : MarshalByRefObject
	{
		public List<CertificateCommand> Commands { get; set; } = new List<CertificateCommand>();
	}

	/// <summary>
	/// Binds a certificate to an HTTPS address and port (or removes the binding): the certificate
	/// is taken from the source store into the store of the binding.
	/// </summary>
	[Serializable]
	public class SslBindingCertificateCommand : CertificateCommand
	{
		public string Address { get; set; }
		public int Port { get; set; }
		public string AppId { get; set; }
		public CertificateStoreId SourceStoreId { get; set; }
	}
}
