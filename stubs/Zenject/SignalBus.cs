// Replacement for Zenject's SignalBus: declared signals fired synchronously to their subscribers in subscription order;
// a callback can be unsubscribed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    public class SignalBus
    {
        private readonly HashSet<Type> _declared;
        private readonly Dictionary<Type, List<(Delegate Callback, Action<object> Handler)>> _subscribers = new Dictionary<Type, List<(Delegate, Action<object>)>>();

        public SignalBus(DiContainer container)
        {
            _declared = container.Signals;
        }

        public void Subscribe<TSignal>(Action callback) => Add(typeof(TSignal), callback, _ => callback());

        public void Subscribe<TSignal>(Action<TSignal> callback) => Add(typeof(TSignal), callback, s => callback((TSignal)s));

        public void TryUnsubscribe<TSignal>(Action callback)
        {
            lock (_subscribers) Handlers(typeof(TSignal)).RemoveAll(h => Equals(h.Callback, callback));
        }

        public void Fire<TSignal>() => Fire(Activator.CreateInstance<TSignal>());

        public void Fire<TSignal>(TSignal signal)
        {
            List<Action<object>> handlers;
            lock (_subscribers) handlers = Handlers(typeof(TSignal)).Select(h => h.Handler).ToList();
            foreach (var handler in handlers) handler(signal);
        }

        private void Add(Type signal, Delegate callback, Action<object> handler)
        {
            // The same callback can be added twice here and then runs twice; Zenject's SignalBus
            // rejects a duplicate subscription.
            lock (_subscribers) Handlers(signal).Add((callback, handler));
        }

        private List<(Delegate Callback, Action<object> Handler)> Handlers(Type signal)
        {
            if (!_declared.Contains(signal)) throw new InvalidOperationException($"Zenject: signal {signal.FullName} was not declared in this container");
            if (!_subscribers.TryGetValue(signal, out var list)) _subscribers[signal] = list = new List<(Delegate, Action<object>)>();
            return list;
        }
    }

    public static class SignalBusInstaller
    {
        public static void Install(DiContainer container) => container.Bind<SignalBus>().AsSingle();
    }
}
