/*
 * Contract for owning one disposable reference that can be swapped or detached.
 */
using System;

namespace DravoNia.Utils.SmartScopes
{
	public interface IDetachable<TRef> : IDisposable
        where TRef : class, IDisposable
	{
		TRef Ref { get; }
		void Attach(TRef obj);
		TRef Detach();
	}
}
