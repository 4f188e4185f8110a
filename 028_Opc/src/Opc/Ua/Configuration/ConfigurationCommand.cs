using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Collections;
using HttpNamespaceManager.Lib;
using System.Security.Cryptography.X509Certificates;

namespace Opc.Ua.Configuration
{
	/// <summary>
	/// This class used for execute the command.
	/// </summary>
	public abstract class ConfigurationCommand
	{
		#region field
		// IPC channel used to access the service.
		internal IpcClientChannel Channel;
		#endregion
		#region Protected method
		/// <summary>
		/// Connect the server
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		protected virtual int Connect(string uri)
		{
			// Clear.
			int hResult = 0;
			try
			{
				// Attempt to connect the service

				// Connect server.
				IDictionary channelProperties = new Hashtable();                 
				// Translating the well-known SID gives the Users group name in the system's
				// language, since authorizedGroup takes an account name. An unmapped SID throws
				// and becomes -1.
				channelProperties["authorizedGroup"] = SidToUser(@"S-1-5-32-545"); // Users

				Channel = new IpcClientChannel(channelProperties, null);

				// Registering while an earlier channel is still registered throws, so Disconnect
				// must run before connecting again.
				ChannelServices.RegisterChannel(Channel, false);
			}
			catch (Exception ex)
			{
				System.Runtime.InteropServices.COMException err = ex as System.Runtime.InteropServices.COMException;

				if (err != null){
                    hResult = err.ErrorCode;
                }
				else{
                    hResult = -1;
                }
			}            

			if (hResult != 0){ // If there is any error, disconnect the server.
                Disconnect();
            }
			return hResult;
		}
        
        /// <summary>
        /// Translates a security identifier into an account name.
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        string SidToUser(string sid)
		{
			SecurityIdentifier id = new SecurityIdentifier(sid);
			IdentityReference user = id.Translate(typeof(NTAccount));
			return user.ToString();
		}

		/// <summary>
		/// Disconnect the server
		/// </summary>
		protected virtual void Disconnect()
		{
			try
			{
				// Revoke the server connection
				if (Channel != null)
				{
					// Channel is cleared only after a successful unregister. Errors are swallowed,
					// and with no channel this does nothing.
					ChannelServices.UnregisterChannel(Channel);
					Channel = null;
				}
			}
			catch
			{
			}
		}
		#endregion

		#region Public method
		/// <summary>
		/// Executes the command to the uri
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public virtual int Execute(string uri)
		{
			// Connect the remote object instance.
			int hResult = Connect(uri);
			// Connect and CheckParameter are virtual, so a subclass's overrides run here. The
			// first nonzero code is returned.
			if (hResult != 0){
				return hResult; // If there is any error when connecting the server.
            }
			// Check procedure.
			hResult = this.CheckParameter();
			return hResult;
		}
        
        /// <summary>
		/// Check if need get the remote instance or not.
        /// </summary>
        /// <returns></returns>
		protected virtual int CheckParameter()
		{
			// Check.
			if (Channel == null){
				return -2;
            }
			
			return 0;
		}
		#endregion
	}  
}
