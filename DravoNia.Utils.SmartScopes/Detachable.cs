/*
 * Holds one disposable object and disposes it on Dispose or when Attach replaces it, unless Detach
 * first returns it to the caller.
 */
using System;

namespace DravoNia.Utils.SmartScopes
{
	public class Detachable<TRef> : IDetachable<TRef> where TRef : class, IDisposable
    {
        public Detachable(){}

        public Detachable(TRef obj)
        {
			Ref = obj;
        }

        public TRef Ref { get; private set; }

		public TRef Detach()
		{
			// Clearing Ref transfers ownership, so later Release calls skip it.
			var result = Ref;
			Ref = null;
			return result;
		}

		public void Attach(TRef obj)
		{
			Release();
			Ref = obj;
		}

		public void Dispose()
		{
			Release();
			GC.SuppressFinalize(this);
		}

        private void Release()
        {
            if (Ref != null)
            {
                Ref.Dispose();
                // Nulling Ref makes repeated Dispose calls do nothing.
                Ref = null;
            }
        }
    }

	public static class Detachable
    {
		public static IDetachable<TRef> Attach<TRef>(TRef obj)
			where TRef: class, IDisposable
		{
			return new Detachable<TRef>(obj);
		}
    }
}
