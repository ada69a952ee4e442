/*
 * Declares the WCF contracts used over that pipe: a base contract for configuring, starting,
 * polling and stopping capture and recording of another process's window, and a derived contract
 * adding Shutdown and GetProcessId.
 */
namespace DravoNia.Recording
{
    using System;
    using System.ServiceModel;

    [ServiceContract]
    public interface IBackBufferRecordingService
    {
        [OperationContract]
        void SetStatusDrawingEnable(bool enabled);

        [OperationContract]
        void SetMicSettings(bool enabled, string deviceId);

        [OperationContract]
        void ProvideDxOffsetTables();

        /// <summary>
        /// Window handles travel as plain IntPtr values, so they mean something only to a peer on
        /// the same machine, which a named pipe implies.
        /// </summary>
        [OperationContract]
        void SetErrorNotifyTarget(IntPtr windowHandle, int message);

        [OperationContract]
        void EndCapture();

        /// <summary>
        /// Only a bool comes back here, and an int result is queried separately through
        /// CheckCaptureStarted.
        /// </summary>
        [OperationContract]
        bool StartCaptureAsync(int processId, IntPtr windowHandle);
        
        [OperationContract]
        int CheckCaptureStarted(IntPtr windowHandle);

        /// <summary>
        /// RecordSettings is [Serializable], so its contents are copied to the peer, not shared by
        /// reference.
        /// </summary>
        [OperationContract]
        bool StartRecording(RecordSettings recSettings);

        [OperationContract]
        void StopRecording();

        [OperationContract]
        int QueryState();

        [OperationContract]
        int QueryRefCount();
    }
    
    /// <summary>
    /// 宿側に実装を求めるインターフェースには、この方法で別に定義する
    /// </summary>
    [ServiceContract]
    public interface IBackBufferRecordingServiceProxy : IBackBufferRecordingService
    {
        [OperationContract]
        void Shutdown();

        [OperationContract]
        int GetProcessId();
    }
}
