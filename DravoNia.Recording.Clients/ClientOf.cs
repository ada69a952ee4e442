/*
 * Wraps a WCF channel to TService with the ChannelFactory that created it; the factory is added to
 * a handle collection that is detached into _resources only after CreateChannel succeeds, and
 * Dispose releases that collection.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using DravoNia.Utils.SmartScopes;

namespace DravoNia.Recording.Clients {
  public class ClientOf<TService> : IDisposable where TService : class {
    public ClientOf(Binding binding, string address) {
      using (var resources = Detachable.Attach(new ResourceHandles())) {
        var serviceFactory =
          resources.Ref.Add(new ChannelFactory<TService>(binding, address));

        Service = serviceFactory.CreateChannel();
        _resources = resources.Detach();
      }
    }

    public void Dispose() {
      _resources.Dispose();
      GC.SuppressFinalize(this);
    }

    public TService Service { get; private set; }
    private readonly IDisposable _resources;
  }
}
