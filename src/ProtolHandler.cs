using System;
using System.Collections.Generic;
using CrystalNetClient;

/// <summary>
/// Hands each received packet to the handlers registered under its main and sub ids.
/// </summary>
public class ProtolHandler : PluginSingleton<ProtolHandler> {
    private Dictionary<int, List<Action<NetworkPacket>>> handlers = new Dictionary<int, List<Action<NetworkPacket>>>();

    /// <summary>
    /// A unique handler is not added again under an id that already holds it.
    /// </summary>
    public void RegisterHandler(int _main, int _sub, Action<NetworkPacket> _handler, bool _unique) {
        List<Action<NetworkPacket>> list;
        if (!handlers.TryGetValue(_main << 8 | _sub, out list))
            handlers[_main << 8 | _sub] = list = new List<Action<NetworkPacket>>();
        if (!_unique || !list.Contains(_handler))
            list.Add(_handler);
    }

    public void UnregisterHandler(int _main, int _sub, Action<NetworkPacket> _handler) {
        List<Action<NetworkPacket>> list;
        if (handlers.TryGetValue(_main << 8 | _sub, out list))
            list.Remove(_handler);
    }

    /// <summary>
    /// A packet that no handler is registered for is ignored.
    /// </summary>
    public void HandlePacket(NetworkPacket _packet) {
        List<Action<NetworkPacket>> list;
        if (handlers.TryGetValue(_packet.main << 8 | _packet.sub, out list)) {
            foreach (Action<NetworkPacket> _handler in list.ToArray())
                _handler(_packet);
        }
    }
}
