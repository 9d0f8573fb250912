/*
 * Signal payloads for a cloud's life events. Each carries the cloud that raised it, and the enter
 * and exit signals also carry the hurricane object it touched. Cloud fires the created signal on
 * spawn, enter and exit on collisions with Hurricane-tagged objects, and drained and destroyed
 * once its temperature reaches zero.
 */
using UnityEngine;

namespace Assets.Scripts.Clouds
{
    public class CloudSignal
    {
        public Cloud CloudController { get; }

        public CloudSignal(Cloud cloudController)
        {
            CloudController = cloudController;
        }
    }

    public class CloudCreatedSignal : CloudSignal
    {
        public CloudCreatedSignal(Cloud cloud) : base(cloud) { }
    }

    public class CloudDrainedSignal : CloudSignal
    {
        public CloudDrainedSignal(Cloud cloud) : base(cloud) { }
    }

    public class CloudDestroyedSignal : CloudSignal
    {
        public CloudDestroyedSignal(Cloud cloud) : base(cloud) { }
    }

    public class CloudEnterSignal : CloudSignal
    {
        public CloudEnterSignal(GameObject hurricane,Cloud cloud) : base(cloud)
        {
            Hurricane = hurricane;
        }

        public GameObject Hurricane { get; }
    }

    public class CloudExitSignal : CloudSignal
    {
        public CloudExitSignal(GameObject hurricane, Cloud cloud) : base(cloud)
        {
            Hurricane = hurricane;
        }

        public GameObject Hurricane { get; }
    }
}
