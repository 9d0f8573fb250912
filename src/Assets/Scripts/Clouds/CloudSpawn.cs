/*
 * Owns the clouds spawned at one scene position. One cloud is taken from the pool when injection
 * completes, and another each time 60 seconds of accumulated time steps pass. Each Tick advances
 * every live cloud and then drops from the list those whose Temperature has reached zero.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Game;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Clouds
{
    public class CloudSpawn : MonoBehaviour
    {
        private SignalBus _signalBus;

        private Cloud.Pool _cloudFactory;

        float _spawnTimer = 0;
        float _spawnIntervalSeconds = 60f;

        List<Cloud> _clouds = new List<Cloud>();
        List<Cloud> _deadClouds = new List<Cloud>();

        [Inject]
        public void Init(SignalBus signalBus, Cloud.Pool cloudFactory)
        {
            _signalBus = signalBus;
            _cloudFactory = cloudFactory;

            Spawn();
        }

        public void Tick()
        {
            _spawnTimer += Consts.timeStep;

            if(_spawnTimer >= _spawnIntervalSeconds)
            {
                Spawn();
            }

            _clouds.ForEach(x =>
            {
                x.Tick();

                if(x.Temperature <= 0) {
                    _deadClouds.Add(x);
                }
            });

            // Removal runs in a second pass because a List must not be modified during its own
            // ForEach.
            _deadClouds.ForEach(x =>
            {
                _clouds.Remove(x);
            });

            _deadClouds.Clear();
        }

        void Spawn()
        {
            Cloud cloud = _cloudFactory.Spawn(gameObject.transform.position);

            _clouds.Add(cloud);

            _spawnTimer = 0;
        }
    }
}
