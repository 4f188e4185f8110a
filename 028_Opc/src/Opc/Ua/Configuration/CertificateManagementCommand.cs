using System;
using System.Security.Principal;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using HttpNamespaceManager.Lib;
using System.Security.Cryptography.X509Certificates;

namespace Opc.Ua.Configuration
{
	/// <summary>
	/// Executes the certificate commands held by the configuration service.
	/// </summary>
	public class CertificateManagementCommand : ConfigurationCommand
	{

		/// <summary>
		/// For get the specific certificate from service.
		/// </summary>
		internal CertificateHolder RemoteHolder;
		#region ConfigurationCommand implementation        
		/// <summary>
		/// Connect the server
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		protected override int Connect(string uri)
		{
			int hResult = 0;
			// The base call registers the IPC channel. If it fails, it has already unregistered
			// the channel, so its code is returned unchanged.
			hResult = base.Connect(uri);
			if (hResult != 0){
			    return hResult;
			}
			// Activator.GetObject builds a remoting proxy without contacting the service, so an
			// unreachable service only shows up when a member is first used.
			try
			{
				// Attempt to invoke an instance on the server

				RemoteHolder = Activator.GetObject(typeof(CertificateHolder), uri) as CertificateHolder;
			}
			catch (Exception ex)
			{
				// A COMException reports its HRESULT, and any other failure maps to -1.
				System.Runtime.InteropServices.COMException err = ex as System.Runtime.InteropServices.COMException;

				if (err != null){
                    hResult = err.ErrorCode;
                }
				else{
                    hResult = -1;
                }
			}
			return hResult;
		}

		/// <summary>
		/// Check if need get the remote instance or not.
		/// </summary>
		/// <returns></returns>
		protected override int CheckParameter()
		{
			// Check.
			if (Channel == null ){
				// Codes -2 and -3 tell the two failures apart. Any nonzero result makes Execute
				// skip every command.
				return -2;
			}

			if (RemoteHolder == null){ 
				return -3;
            }
			
			return 0;
		}
		/// <summary>
		/// Executes the command to the uri
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public override int Execute(string uri)
		{
			// This runs this class's Connect and CheckParameter overrides, so 0 means both a
			// channel and a proxy exist.
			int hResult = base.Execute(uri);
			if (hResult == 0)
			{
				// The finally unregisters the channel even when a command or certificate parse
				// throws. The exception still reaches the caller.
				try{
					foreach (var item in RemoteHolder.Commands)
					{
						// This is a copy, so the short-path rewrite below changes only the local
						// identifier and not the command's StoreId.
						CertificateStoreIdentifier storeId =  new CertificateStoreIdentifier()
						{
							StoreType = item.StoreId.StoreType,
							StorePath = item.StoreId.StorePath,
						};

						// On systems older than Vista, use the short form of the directory path.
						if (storeId.StoreType == "Directory"
							&& Environment.OSVersion.Version.Major < 6 )
						{
							string shortPath = Utils.GetShortPath(storeId.StorePath);
							storeId.StorePath = shortPath;
						}

						X509Certificate2 cert = new X509Certificate2(item.CertificateRawData);

						SslBindingCertificateCommand ssl = item as SslBindingCertificateCommand;
						if (ssl != null)
						{
							int sslResult = UpdateSslBindingCertificate(ssl, storeId, cert);
							// Only SSL failures change the result, and the last nonzero one wins.
							// Later commands still run.
							if (sslResult != 0){
								hResult = sslResult;
							}
						}
						else
						{					
							UpdateCertificateFromStore(item, storeId, cert);
						}
					}
				}
				finally{
					Disconnect();
                }
				
			}
			return hResult;
		}  

		#endregion

		#region Private method     

		/// <summary>
		/// Update the certificate store
		/// </summary>
		/// <param name="command">command from client</param>
		/// <param name="storeId"></param>
		/// <param name="certificate"></param>
		static void UpdateCertificateFromStore(CertificateCommand command, CertificateStoreIdentifier storeId, X509Certificate2 certificate)
		{
			// Get the certificate's store instance.
			using (ICertificateStore store = storeId.OpenStore())
			{
				switch (command.CommandAction)
				{
					// Operate the command
					case CertificateCommandAction.Add:
						// Add and Remove are both keyed by thumbprint, so repeating a command
						// leaves the store unchanged. Other actions do nothing.
						if (store.FindByThumbprint(certificate.Thumbprint) == null)
						{
							Console.WriteLine("Add the certificate. " + "SubjectName=" + certificate.SubjectName + ", StorePath=" + command.StoreId.StorePath);
							store.Add(certificate);
						}
						else
						{
							Console.WriteLine("not add becase the certificate exist. " + "SubjectName=" + certificate.SubjectName + ", StorePath=" + command.StoreId.StorePath);
						}
						break;                    
					case CertificateCommandAction.Remove:
						if (store.FindByThumbprint(certificate.Thumbprint) != null)
						{
							Console.WriteLine("Delete the certificate. " + "SubjectName=" + certificate.SubjectName + ", StorePath=" + command.StoreId.StorePath);
                            
							int maxRetryCount =  10;

							// With maxRetryCount 10, attempts run at index 0, 2, 4, 6 and 8. That
							// gives five tries 100 ms apart, and the fifth failure is rethrown.
							for (int retryIndex = 0; retryIndex < maxRetryCount; retryIndex++)
							{
								try
								{
									store.Delete(certificate.Thumbprint);
									break;
								}
								catch (Exception ex)
								{
									System.Console.WriteLine(ex.Message + " SubjectName=" + certificate.SubjectName + ", StorePath=" + command.StoreId.StorePath);

									// The index advances by two per attempt; give up after the last one.
									if (retryIndex + 2 >= maxRetryCount){
										throw;
									}
								}

								retryIndex++;
								Thread.Sleep(100);
							}                           
						}
						else
						{
							Console.WriteLine("not delete becase the certificate not exist. " + "SubjectName=" + certificate.SubjectName + ", StorePath=" + command.StoreId.StorePath);
						}
						break;
				}
			}
		}
        
		/// <summary>
		/// Remote update the ssl binding certificate.
		/// </summary>
		/// <param name="sslCommand"></param>
		/// <param name="storeId"></param>
		/// <param name="certificate"></param>
		/// <returns></returns>
		int UpdateSslBindingCertificate(SslBindingCertificateCommand sslCommand, CertificateStoreIdentifier storeId, X509Certificate2 certificate)
		{
			int hResult = -1;

			if (certificate == null){
				return hResult;
			}

			HttpApi httpApi = new HttpApi();

			switch (((CertificateCommand)sslCommand).CommandAction)
			{
				case CertificateCommandAction.Add:
					string url = sslCommand.Address;
					int port = sslCommand.Port;

					string sourceStoreType = sslCommand.SourceStoreId.StoreType;
					string sourceStorePath = sslCommand.SourceStoreId.StorePath;

					string thumbprint = certificate.Thumbprint;

					string externalStoreType = ((CertificateCommand)sslCommand).StoreId.StoreType;
					string externalStorePath = ((CertificateCommand)sslCommand).StoreId.StorePath;

					string appId = sslCommand.AppId;

					if (httpApi.SetHttpsNamespaceBindExternal(url, port,
						sourceStoreType, sourceStorePath, 
						externalStoreType, externalStorePath,
						thumbprint, appId))
					{
                        // Only a successful bind gives 0. Unknown actions keep -1.
                        hResult = 0;
                    }
					break;
				case CertificateCommandAction.Remove:
					string bindingIp = string.Format("{0}:{1}", sslCommand.Address, sslCommand.Port);
					thumbprint = certificate.Thumbprint;

					// The binding is removed before the certificate is deleted from the store. The
					// result is 0 whatever this call returns, but a delete that fails five times
					// still throws.
					httpApi.RemoveHttpsNamespaceBindExternal(bindingIp, thumbprint);

					UpdateCertificateFromStore(sslCommand, storeId, certificate); // Remove the certificate from store.

					hResult = 0;
					break;
			}
			return hResult;
		}
		#endregion
	}  
}
