/*
 * Collects the active CloudSpawn components found in the loaded scenes at construction and
 * forwards each Tick to them in order; AllWaterZones starts empty.
 */
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Clouds
{
    public class CloudManager
    {

        public Dictionary<int, PlayerWaterZone> AllWaterZones;

        readonly List<CloudSpawn> _cloudSpawns;

        public CloudManager(SignalBus signalBus, Cloud.Pool cloudPool)
        {
            AllWaterZones = new Dictionary<int, PlayerWaterZone>();
            // The list is filled only here, so spawns that appear later are not ticked.
            _cloudSpawns = UnityEngine.Object.FindObjectsOfType<CloudSpawn>().ToList();
        }

        public void Tick()
        {
            _cloudSpawns.ForEach(x =>
            {
                x.Tick();
            });
        }
    }
}
