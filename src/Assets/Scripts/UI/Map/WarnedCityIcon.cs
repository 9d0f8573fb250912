/*
 * Pooled map icon for a player city. Each frame it scales down as the camera zooms out and updates
 * its screen position. The pool binds the icon to a city on spawn and hides it on despawn.
 */
using Assets.Scripts.PlayerGame;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Map
{
    public class WarnedCityIcon : IconUI
    {
        public int Id;
        private Camera _cam;

        private void Start()
        {
            _cam = Camera.main;
        }

        private void Update()
        {
            // The same zoom rule as for area icons applies: scale = 1 − orthographicSize /
            // Consts.maxZoom, giving 0.5 at half zoom.
            var scale = 1 - _cam.orthographicSize / Consts.maxZoom;
            GetComponent<RectTransform>().localScale = new Vector3(1 * scale, 1 * scale, 1 * scale);
            UpdatePosition();
        }
        
        public class Pool : MemoryPool<PlayerCity, WarnedCityIcon>
        {
            protected override void OnCreated(WarnedCityIcon item)
            {
            }

            protected override void OnDestroyed(WarnedCityIcon item)
            {
            }

            protected override void OnSpawned(WarnedCityIcon item)
            {
            }

            protected override void OnDespawned(WarnedCityIcon item)
            {
                item.gameObject.SetActive(false);
            }

            /// <summary>
            /// Reactivates the icon, which OnDespawned hid, and takes the city's numeric Id and
            /// display name.
            /// </summary>
            protected override void Reinitialize(PlayerCity city, WarnedCityIcon item)
            {
                item.gameObject.SetActive(true);
                item.Id = city.Id;
                item.name = city.Name;
                item.SetWorldPosition(city.Position);
            }
        }
    }
}
