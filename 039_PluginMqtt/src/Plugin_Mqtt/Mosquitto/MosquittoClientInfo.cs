/*
 * Copies a native client record into managed strings. The constructor reads the struct's id,
 * address, username and password pointers with Marshal.PtrToStringAnsi, which returns null for a
 * zero pointer.
 */
using System;
using System.Runtime.InteropServices;
using MQTTnet;
using MQTTnet.Diagnostics;
using MQTTnet.Protocol;
using MQTTnet.Server;

namespace Plugin_Mqtt.Mosquitto
{
    public class MosquittoClientInfo
    { 
        public string id;
        public string ipaddress;
        public string username;
        public string password;
        public UIntPtr ClientPointer;
        public MosquittoClientInfo(MosquittoClientInfoStruct info)
        {
            id = Marshal.PtrToStringAnsi(info.id);
            ipaddress = Marshal.PtrToStringAnsi(info.ipaddress);
            username = Marshal.PtrToStringAnsi(info.username);
            password = Marshal.PtrToStringAnsi(info.password);
        }
   }
}
