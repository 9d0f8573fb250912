/*
 * Runs Work on a dedicated thread in lock-step with Tick calls from its owner. Each Tick made
 * after the previous pass has finished first runs Complete on the caller's thread, then signals
 * the event to wake the worker for one more Work pass. ThreadTaskComplete starts true, so the
 * first Tick runs Complete before any Work has happened.
 */
using System.Threading;
using Assets.Scripts.Map;
using UnityEngine.Profiling;

namespace Assets.Scripts.Workers
{
    public class BaseWorker
    {
        public BaseWorker()
        {
            ThreadSyncEvent = new AutoResetEvent(false);
            ThreadWorker = new Thread(DoWorkLoop);
            ThreadTaskComplete = true;
        }

        protected Thread ThreadWorker;
        protected AutoResetEvent ThreadSyncEvent;
        protected volatile bool ThreadTaskComplete;

        public void Tick()
        {
            // A Tick that arrives while Work is still running returns without doing anything.
            if (!ThreadTaskComplete) return;
            Complete();
            ThreadTaskComplete = false;
            ThreadSyncEvent.Set();
        }

        public void Start()
        {
            StartWork();
            ThreadWorker.Start();
        }

        public void Stop()
        {
            if (ThreadWorker.IsAlive)
                ThreadWorker.Abort();
        }

        protected virtual void StartWork() { }
        protected virtual void Complete() { }

        protected virtual void Work() { }

        private void DoWorkLoop()
        {
            while (true)
            {
                ThreadSyncEvent.WaitOne();
                Work();
                ThreadTaskComplete = true;
            }
        }
    }
}
