using System;

namespace ServiceManager
{
    #region enums

    /// <summary>
    /// Defines the service start options
    /// </summary>
    public enum StartMode
    {
        /// <summary>Boot = 0</summary>
        Boot = 0,
        /// <summary>System = 1</summary>
        System = 1,
        /// <summary>Automatic = 2</summary>
        Automatic = 2,
        /// <summary>Manual = 3</summary>
        Manual = 3,
        /// <summary>Disabled = 4</summary>
        Disabled = 4,
    }

    /// <summary>
    /// Defines the services state
    /// </summary>
    public enum ServiceState
    {
        /// <summary>Running = 0</summary>
        Running = 0,
        /// <summary>Stopped = 1</summary>
        Stopped = 1,
        /// <summary>Paused = 2</summary>
        Paused = 2,
        /// <summary>StartPending = 3</summary>
        StartPending = 3,
        /// <summary>StopPending = 4</summary>
        StopPending = 4,
        /// <summary>PausePending = 5</summary>
        PausePending = 5,
        /// <summary>ContinuePending = 6</summary>
        ContinuePending = 6,
    }

    /// <summary>
    /// Defines the services type
    /// </summary>
    public enum ServiceType : uint
    {
        /// <summary>0x00000001 - KernelDriver</summary>
        KernelDriver = 0x00000001,

        /// <summary>0x00000002	FileSystemDriver</summary>
        FileSystemDriver = 0x00000002,

        /// <summary>0x00000004	Adapter</summary>
        Adapter = 0x00000004,

        /// <summary>0x00000008	RecognizerDriver</summary>
        RecognizerDriver = 0x00000008,

        /// <summary>0x00000010	OwnerProcess</summary>
        OwnProcess = 0x00000010,

        /// <summary>0x00000020	ShareProcess</summary>
        ShareProcess = 0x00000020,

        /// <summary>0x00000100	Interactive</summary>
        Interactive = 0x00000100,
    }

    /// <summary>
    /// Defines the failure actions
    /// </summary>
    public enum FailureActions
    {
        /// <summary>
        /// No Action = 0, 
        /// </summary>
        NoAction = 0,

        /// <summary>
        /// Restart Service = 1, 
        /// </summary>
        RestartService = 1,

        /// <summary>
        /// Restart Computer = 2, 
        /// </summary>
        RestartComputer = 2,

        /// <summary>
        /// Run Program = 3, 
        /// </summary>
        RunProgram = 3
    }

    /// <summary>
    /// Defines tha severity of the error that have occurred in a service 
    /// during startup
    /// </summary>
    public enum OnError
    {
        /// <summary>
        /// User Is Not Notified about the error = 0, 
        /// </summary>
        UserIsNotNotified = 0,

        /// <summary>
        /// User Is Notified about the error Through Message Box = 1, 
        /// </summary>
        UserIsNotified = 1,

        /// <summary>
        /// System Restarted With Last Known Good Configuration = 2, 
        /// </summary>
        SystemRestartedLastGoodConfiguraion = 2,

        /// <summary>
        /// System Attempts to Start With a Good Configuration = 3, 
        /// </summary>
        SystemAttemptStartWithGoodConfiguration = 3 
    }

    #endregion

    #region interop

    /// <summary>
    /// Native implementation for the LSA_OBJECT_ATTRIBUTES
    /// </summary>
    internal struct LSA_OBJECT_ATTRIBUTES
    {
        /// <summary>
        /// Field order and types follow the native LSA_OBJECT_ATTRIBUTES layout; reordering or
        /// resizing any field breaks marshalling.
        /// </summary>
        internal int Length;
        /// <summary>
        /// IntPtr fields take the pointer size of the process, so the struct size differs between
        /// 32-bit and 64-bit builds.
        /// </summary>
        internal IntPtr RootDirectory;
        internal IntPtr ObjectName;
        /// <summary>
        /// Length is normally set to the marshalled size of this struct before it is passed to
        /// native calls.
        /// </summary>
        internal int Attributes;
        internal IntPtr SecurityDescriptor;
        internal IntPtr SecurityQualityOfService;
    }

    #endregion
}
