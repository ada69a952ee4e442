/*
 * Collects disposable handles and disposes them together in reverse order of addition.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DravoNia.Utils.SmartScopes
{
    public class ResourceHandles : IDisposable
    {
        private readonly IList<IDisposable> _resources;

        public ResourceHandles() { _resources = new List<IDisposable>(); }

        public T Add<T>(T handle) where T : IDisposable
        {
            // Returns the handle so creation and registration fit in one expression.
            _resources.Add(handle);
            return handle;
        }

        public void Dispose()
        {
            // Handles added A, B, C are disposed C, B, A.
            foreach (var r in _resources.Reverse())
                r.Dispose();

            _resources.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
