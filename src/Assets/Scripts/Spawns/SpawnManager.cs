/*
 * Collects every SpawnPoint and SpawnPointHistorical in the loaded scene when constructed, seeds
 * Unity's random generator from the frame count, and picks a random spawn right away. If the
 * current quest asks for a historical spawn, it also selects the one whose object name equals the
 * quest's name. Each spawn is initialised before it is returned.
 */
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.PlayerGame;

using UnityEngine;
using UnityEngine.SceneManagement;

using Zenject;

namespace Assets.Scripts.Spawns
{
    public class SpawnManager
    {
        public SpawnPoint RandomSpawn;
        public SpawnPointHistorical HistorialSpawn;
        private List<SpawnPoint> _spawns;
        private List<SpawnPointHistorical> _historicalSpawns;

        public SpawnManager()
        {
            this._spawns = UnityEngine.Object.FindObjectsOfType<SpawnPoint>().ToList();
            this._historicalSpawns = UnityEngine.Object.FindObjectsOfType<SpawnPointHistorical>().ToList();
            
            Random.InitState(Time.frameCount);
            this.RandomSpawn = this.GetRandomSpawn();

            if (PlayerGameData.CurrentQuest.historicalSpawn)
            {
                this.HistorialSpawn = GetHistoricalSpawn(PlayerGameData.CurrentQuest.name);
            }
        }

        public SpawnPoint GetRandomSpawn()
        {
            // Integer Range excludes its upper bound, so the index stays within the list. An empty
            // list makes the indexer throw.
            var random = Random.Range(0, this._spawns.Count);
            var sp = this._spawns[random];
            sp.Init();
            return sp;
        }

        public SpawnPointHistorical GetHistoricalSpawn(string name)
        {
            // Single throws when no object, or more than one object, has this name.
            var spawn = this._historicalSpawns.Single(x => x.name == name);
            spawn.Init();
            return spawn;
        }
    }
}
