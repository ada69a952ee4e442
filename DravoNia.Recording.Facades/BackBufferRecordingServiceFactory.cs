/*
 * Builds the recording services for one window handle and hands one out by processor architecture.
 * The in-process service uses a CoreBackBufferRecorder owned here, and a 32-bit process also gets
 * a proxy service for 64-bit targets. Dispose releases the recorder and the proxy.
 */
using System;
using DravoNia.Recording.Clients;
using DravoNia.Recording.Core;
using DravoNia.Utils.Desktop;

namespace DravoNia.Recording.Facades
{
    public class BackBufferRecordingServiceFactory : ICaptureServiceFactory, IDisposable
    {
        #region Fields

        private readonly BackBufferRecordingService _anyCpuService;

        private readonly CoreBackBufferRecorder _recorder;

        private readonly BackBufferRecordingServiceProxy _x86Service;

        #endregion

        #region Constructors

        public BackBufferRecordingServiceFactory(IntPtr hwnd, IOffsetTableStore offsetTableStore)
        {
            _recorder = new CoreBackBufferRecorder();
            _anyCpuService = new BackBufferRecordingService(hwnd, _recorder, offsetTableStore);
            if (ProcessProcessorArchitecture.Current == ProcessorArchitecture.X86)
                _x86Service = new BackBufferRecordingServiceProxy();
        }

        #endregion

        public IBackBufferRecordingService GetService(
            ProcessorArchitecture processorArchitecture)
        {
            // Only a 32-bit process asked for an X64 target gets the proxy, and that is exactly
            // the case in which it was created; every other pairing gets the in-process service.
            if (ProcessProcessorArchitecture.Current == ProcessorArchitecture.X86 &&
                processorArchitecture == ProcessorArchitecture.X64)
                return _x86Service;

            return _anyCpuService;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // A using block on a null reference skips Dispose, so the proxy that a 64-bit process
            // never created needs no check.
            using (_recorder)
            {
            }
            using (_x86Service)
            {
            }
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
