// Replacement for Zenject's PlaceholderFactory, MemoryPool and PrefabFactory: products built through the DiContainer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    public abstract class FactoryBase
    {
        internal DiContainer Container;
        internal Binding Product;

        internal object Make(params (Type, object)[] args) => Container.Create(Product, args);
    }

    public class PlaceholderFactory<TValue> : FactoryBase
    {
        public TValue Create() => (TValue)Make();
    }

    public class PlaceholderFactory<TParam1, TValue> : FactoryBase
    {
        public TValue Create(TParam1 param1) => (TValue)Make((typeof(TParam1), param1));
    }

    public class PlaceholderFactory<TParam1, TParam2, TValue> : FactoryBase
    {
        public TValue Create(TParam1 param1, TParam2 param2) => (TValue)Make((typeof(TParam1), param1), (typeof(TParam2), param2));
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TValue> : FactoryBase
    {
        public TValue Create(TParam1 param1, TParam2 param2, TParam3 param3) => (TValue)Make((typeof(TParam1), param1), (typeof(TParam2), param2), (typeof(TParam3), param3));
    }

    public abstract class MemoryPoolBase<TValue> : FactoryBase
    {
        private readonly Stack<TValue> _inactive = new Stack<TValue>();

        protected TValue SpawnItem()
        {
            TValue item;
            if (_inactive.Count > 0) item = _inactive.Pop();
            else
            {
                item = (TValue)Make();
                OnCreated(item);
            }
            OnSpawned(item);
            return item;
        }

        public void Despawn(TValue item)
        {
            if (_inactive.Any(i => ReferenceEquals(i, item))) throw new InvalidOperationException($"Zenject: {typeof(TValue).Name} despawned twice to its pool");
            _inactive.Push(item);
            OnDespawned(item);
        }

        protected virtual void OnCreated(TValue item) { }
        /// <summary>
        /// No code here ever calls OnDestroyed, because this stub's pool has no way to clear or
        /// shrink itself, whereas Zenject's pool calls it for each item it destroys that way.
        /// </summary>
        protected virtual void OnDestroyed(TValue item) { }
        protected virtual void OnSpawned(TValue item) { }
        protected virtual void OnDespawned(TValue item) { }
    }

    public class MemoryPool<TParam1, TValue> : MemoryPoolBase<TValue>
    {
        public TValue Spawn(TParam1 param1)
        {
            var item = SpawnItem();
            Reinitialize(param1, item);
            return item;
        }

        protected virtual void Reinitialize(TParam1 param1, TValue item) { }
    }

    public class MemoryPool<TParam1, TParam2, TValue> : MemoryPoolBase<TValue>
    {
        public TValue Spawn(TParam1 param1, TParam2 param2)
        {
            var item = SpawnItem();
            Reinitialize(param1, param2, item);
            return item;
        }

        protected virtual void Reinitialize(TParam1 param1, TParam2 param2, TValue item) { }
    }

    public class PrefabFactory<T>
    {
        private DiContainer _container;

        [Inject]
        private void Construct(DiContainer container)
        {
            _container = container;
        }

        public T Create(string resourcePath) => (T)_container.InstantiatePrefab(resourcePath, typeof(T), null, null, null);
    }
}
