// Replacement for Zenject's DiContainer: bindings, lazy singletons, factories, pools and injection by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Zenject
{
    public class InjectAttribute : Attribute { }

    public class Binding
    {
        internal readonly List<Type> Contracts = new List<Type>();
        internal Type Concrete;
        internal Func<Binding, object> Build;
        internal string Prefab, ObjectName;
        internal Transform Parent;
        internal bool Single, IsNonLazy;
        internal object Instance;

        public Binding To<T>() { Concrete = typeof(T); return this; }
        public Binding AsSingle() { Single = true; return this; }
        public Binding NonLazy() { IsNonLazy = true; return this; }
        public Binding FromComponentInNewPrefabResource(string resourcePath) { Prefab = resourcePath; return this; }
        public Binding WithGameObjectName(string name) { ObjectName = name; return this; }
        public Binding UnderTransform(Transform parent) { Parent = parent; return this; }
    }

    public class DiContainer
    {
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, int> _executionOrder = new Dictionary<Type, int>();
        private readonly HashSet<Binding> _resolving = new HashSet<Binding>();
        internal readonly HashSet<Type> Signals = new HashSet<Type>();

        public Binding Bind<T>() => Add(typeof(T), new[] { typeof(T) });
        public Binding BindInterfacesAndSelfTo<T>() => Add(typeof(T), typeof(T).GetInterfaces().Append(typeof(T)));
        public Binding BindFactory<TValue, TFactory>() => Provider(typeof(TFactory), typeof(TValue));
        public Binding BindFactory<TParam1, TValue, TFactory>() => Provider(typeof(TFactory), typeof(TValue));
        public Binding BindFactory<TParam1, TParam2, TValue, TFactory>() => Provider(typeof(TFactory), typeof(TValue));
        public Binding BindFactory<TParam1, TParam2, TParam3, TValue, TFactory>() => Provider(typeof(TFactory), typeof(TValue));
        public Binding BindMemoryPool<TItem, TPool>() => Provider(typeof(TPool), typeof(TItem));
        public void BindExecutionOrder<T>(int order) => _executionOrder[typeof(T)] = order;
        public void DeclareSignal<T>() => Signals.Add(typeof(T));

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public void Inject(object target) => Inject(target, null);

        private Binding Add(Type concrete, IEnumerable<Type> contracts)
        {
            var binding = new Binding { Concrete = concrete };
            binding.Contracts.AddRange(contracts);
            _bindings.Add(binding);
            return binding;
        }

        // The binding builds the factory or pool once; its Concrete/Prefab/ObjectName/Parent describe the product.
        private Binding Provider(Type provider, Type product)
        {
            var binding = Add(product, new[] { provider }).AsSingle();
            binding.Build = b =>
            {
                var source = (FactoryBase)Instantiate(provider, null);
                source.Container = this;
                source.Product = b;
                return source;
            };
            return binding;
        }

        private object Resolve(Type type)
        {
            if (type == typeof(DiContainer)) return this;
            var found = _bindings.Where(b => b.Contracts.Contains(type)).ToList();
            // A missing or ambiguous binding throws InvalidOperationException in this stub,
            // whereas Zenject throws its own ZenjectException.
            if (found.Count != 1) throw new InvalidOperationException(found.Count == 0 ? $"Zenject: nothing bound to {type.FullName}" : $"Zenject: {found.Count} bindings for {type.FullName}");
            return Get(found[0]);
        }

        private object Get(Binding binding)
        {
            if (binding.Instance != null) return binding.Instance;
            if (!_resolving.Add(binding)) throw new InvalidOperationException($"Zenject: circular dependency on {binding.Concrete.FullName}");
            try
            {
                var instance = binding.Build != null ? binding.Build(binding) : Instantiate(binding.Concrete, null);
                // The instance is cached on this one binding, so two AsSingle bindings of the same
                // concrete type build two instances in this stub, unlike Zenject, which shares one
                // instance between them.
                if (binding.Single) binding.Instance = instance;
                return instance;
            }
            finally
            {
                _resolving.Remove(binding);
            }
        }

        internal void ResolveNonLazy()
        {
            foreach (var binding in _bindings.Where(b => b.IsNonLazy).ToList()) Get(binding);
        }

        // Built in binding order, returned by execution order (stable, default 0).
        internal List<T> ResolveAll<T>()
        {
            return _bindings.Where(b => b.Contracts.Contains(typeof(T))).ToList()
                .Select(b => (order: _executionOrder.TryGetValue(b.Concrete, out var o) ? o : 0, item: (T)Get(b))).ToList()
                .OrderBy(x => x.order).Select(x => x.item).ToList();
        }

        internal object Create(Binding product, (Type type, object value)[] args)
        {
            var extras = args.ToList();
            return product.Prefab == null ? Instantiate(product.Concrete, extras) : InstantiatePrefab(product.Prefab, product.Concrete, product.ObjectName, product.Parent, extras);
        }

        // Every MonoBehaviour of the new view is injected before its Awake; the extra arguments go to the product.
        internal object InstantiatePrefab(string path, Type type, string name, Transform parent, List<(Type, object)> extras)
        {
            MonoBehaviour product = null;
            Resources.InstantiatePrefab(path, parent, root =>
            {
                if (name != null) root.name = name;
                var all = root.GetComponentsInChildren<MonoBehaviour>(true);
                product = all.FirstOrDefault(type.IsInstanceOfType) ?? throw new InvalidOperationException($"Zenject: no {type.Name} in prefab {path}");
                foreach (var behaviour in all) Inject(behaviour, ReferenceEquals(behaviour, product) ? extras : null);
            });
            return product;
        }

        private object Instantiate(Type type, List<(Type, object)> extras)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            var instance = ctor == null ? Activator.CreateInstance(type, true) : Call(ctor, null, Args(ctor, extras));
            Inject(instance, extras);
            return instance;
        }

        // [Inject] methods, public or private, base classes first.
        private void Inject(object target, List<(Type, object)> extras)
        {
            // This stub only calls methods marked [Inject] and leaves [Inject] fields and
            // properties unset, unlike Zenject, which fills those as well.
            var chain = new List<Type>();
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var type in chain)
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.IsDefined(typeof(InjectAttribute), false)) Call(method, target, Args(method, extras));
        }

        // An extra argument whose declared type fits is taken first (in order), else the container resolves.
        private object[] Args(MethodBase method, List<(Type type, object value)> extras)
        {
            return method.GetParameters().Select(p =>
            {
                var i = extras?.FindIndex(e => p.ParameterType.IsAssignableFrom(e.type)) ?? -1;
                if (i < 0) return Resolve(p.ParameterType);
                var value = extras[i].value;
                extras.RemoveAt(i);
                return value;
            }).ToArray();
        }

        private static object Call(MethodBase method, object target, object[] args)
        {
            try
            {
                return method is ConstructorInfo ctor ? ctor.Invoke(args) : method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
