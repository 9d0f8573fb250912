// Replacement for Zenject's SceneContext, MonoInstaller, IInitializable and ITickable: starts a scene's container.
//
// What the host must do to start a scene (SceneContext.Awake injects every MonoBehaviour that exists at that moment,
// so none of them may have awoken yet):
//   1. Create the SceneContext's GameObject FIRST among the scene's objects and SetActive(false) it before adding
//      SceneContext; the frame loop runs Start/Update in creation order, and SceneContext.Start (Initialize) and
//      Update (Tick) should come before the other scene objects', as Zenject's kernel does.
//   2. Build every other scene object so that it is not active in the hierarchy yet: simplest, all of them as children
//      of that same inactive GameObject. Set the installers' fields and fill SceneContext.Installers.
//   3. SetActive(true) that GameObject (SceneContext must be its first MonoBehaviour so its Awake runs first):
//      Awake: installs the bindings, resolves NonLazy bindings in binding order (InitManager's constructor must run
//      before CurrentQuest is injected), then injects every scene MonoBehaviour (inactive ones included);
//      Start: builds every IInitializable and ITickable binding in binding order, then calls Initialize by
//      BindExecutionOrder (default 0) then binding order (after the scene's Awakes, e.g. GameSpeedButton's);
//      Update: Tick, same order.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; internal set; }

        public virtual void InstallBindings() { }
    }

    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public DiContainer Container { get; private set; }
        private List<ITickable> _tickables = new List<ITickable>();

        private void Awake()
        {
            var scene = EngineLoop.AllObjects.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
            Container = new DiContainer();
            foreach (var installer in Installers)
            {
                installer.Container = Container;
                installer.InstallBindings();
            }
            Container.ResolveNonLazy();
            foreach (var behaviour in scene)
                if (behaviour) Container.Inject(behaviour);
        }

        private void Start()
        {
            var initializables = Container.ResolveAll<IInitializable>();
            _tickables = Container.ResolveAll<ITickable>();
            foreach (var initializable in initializables) initializable.Initialize();
        }

        private void Update()
        {
            foreach (var tickable in _tickables) tickable.Tick();
        }
    }
}
