/*
 * A scene marker whose Init captures its world position, a velocity of 0.4 along its right axis,
 * and its local rotation angle in degrees. The rotation axis is discarded.
 */
using UnityEngine;

using Assets.Scripts.PlayerGame;

namespace Assets.Scripts.Spawns
{
    public class SpawnPoint : MonoBehaviour
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Angle;

        public void Init()
        {
            this.Position =  this.transform.position; 
            this.Velocity = this.transform.right * .4f;
            
            this.transform.localRotation.ToAngleAxis(out this.Angle, out var vec);
        }
    }
}
