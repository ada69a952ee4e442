/*
 * Gives the back-buffer recording service for a processor architecture.
 */
using DravoNia.Utils.Desktop;

namespace DravoNia.Recording.Facades
{
	public interface ICaptureServiceFactory
	{
		IBackBufferRecordingService GetService(ProcessorArchitecture processorArchitecture);
	}
}
