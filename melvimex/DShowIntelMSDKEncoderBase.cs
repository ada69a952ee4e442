/*
 * Base for DirectShow encoders that take NV12 video and hold a native write-filter pointer, plus
 * flags for audio presence and success and an output path. Subclasses supply the graph wiring
 * through buildGraph. Each release path destroys the filter, frees its memory, then nulls the
 * field, so repeated disposal does nothing.
 */
using System;

namespace melvimex
{
		public abstract class DShowIntelMSDKEncoderBase : DShowEncoder, IDisposable
		{

			private bool hasAudio = false;
			private bool succeeded = false;
			private string outputPath = null;
			/// <summary>
			/// Native pointer owned by this object; null means there is nothing to release.
			/// </summary>
			private unsafe WriteFilter* writeFilter;

			public bool HasAudio
			{
				get
				{
					return this.hasAudio;
				}
				set
				{
					this.hasAudio = value;
				}
			}
			public bool Succeeded
			{
				get
				{
					return this.succeeded;
				}
				set
				{
					this.succeeded = value;
				}
			}
			protected string OutputPath
			{
				get
				{
					return this.outputPath;
				}
				set
				{
					this.outputPath = value;
				}
			}

			protected abstract unsafe void buildGraph( HMGRAPH__* graph, RunningDShowRenderer__* source);

			/// <summary>
			/// Sealed, so every subclass receives NV12 input.
			/// </summary>
			public sealed override ColorFmt getInputVideoColorFormat()
			{
				return ColorFmt.NV12;
			}

			private unsafe void ReleaseWriteFilter()
			{
				WriteFilter* handle = this.writeFilter;
				if (handle != null)
				{
					NativeMethods.DestroyWriteFilter(handle);
					NativeMethods.FreeMemory(handle);
					this.writeFilter = null;
				}
			}

			private unsafe void ReleaseWriteFilterOnFinalize()
			{
				WriteFilter* handle = this.writeFilter;
				if (handle != null)
				{
					NativeMethods.DestroyWriteFilter(handle);
					NativeMethods.FreeMemory(handle);
					this.writeFilter = null;
				}
			}

			protected virtual unsafe void Dispose(bool disposing)
			{


				// Both branches release the filter the same way, directly here or through
				// ReleaseWriteFilterOnFinalize.
				if (disposing)
				{
					WriteFilter* handle = this.writeFilter;
					if (handle != null)
					{
						NativeMethods.DestroyWriteFilter(handle);
						NativeMethods.FreeMemory(handle);
						this.writeFilter = null;
					}
				}
				else
				{
					ReleaseWriteFilterOnFinalize();
				}
			         
			}

			public void Dispose()
			{
			                Dispose(true);
					// After an explicit dispose, the runtime is told not to finalize this object.
					GC.SuppressFinalize(this);
			}
            }
}
