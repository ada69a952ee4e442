/*
 * Builds, once per process, the shared identity of the recording service host: a session-local
 * event name, a named-pipe base address and URI, and the binding used on that pipe.
 */
namespace DravoNia.Recording
{
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    public static class BackBufferRecordingServiceHostIdentity
    {
        /// <summary>
        /// The "Local\\" prefix puts the event in the current session's kernel namespace.
        /// </summary>
        public static readonly string HostTokenEventName = "Local\\5C6A321F-950C-4e53-896A-18F6B9B9C806";

        public static readonly string BaseAddress;
        public static readonly System.Uri BaseUri;

        public static readonly Binding Protocol;

        static BackBufferRecordingServiceHostIdentity()
        {
            using(var p = Process.GetCurrentProcess())
            {
                int currSessionId = p.SessionId;
                // The Windows session id of the current process ends the address, so session 1
                // yields ".../1"; processes in one session share an address, while other sessions
                // get their own.
                BaseAddress = string.Format("net.pipe://localhost/36303C5B-D0DA-4d1c-8BD9-D11FA7811EC7/{0}", currSessionId); 
                
                BaseUri = new System.Uri(BaseAddress);
            }
            // The pipe binding is created with security mode None.
            Protocol = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
        }
    }
}
