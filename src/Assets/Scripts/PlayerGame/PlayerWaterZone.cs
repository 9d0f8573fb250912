/*
 * Plain record of a water zone's id, world position and temperature.
 */
using UnityEngine;

namespace Assets.Scripts.PlayerGame
{
    public class PlayerWaterZone
    {
        public int id;
        public Vector3 position = Vector3.zero;
        public float temperature;
    }
}
