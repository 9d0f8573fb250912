/*
 * Pooled map icon for a player area. Each frame it shrinks as the camera zooms out, updates its
 * screen position, and fills two images with the area's prepared and evacuated percentages. The
 * pool binds and shows the icon on spawn and hides it on despawn.
 */
using Assets.Scripts.PlayerGame;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Map
{
    public class WarnedAreaIcon : IconUI
    {
        public Image EvacuatedImage;
        public Image PreparedImage;

        public string Id;

        public PlayerArea Area;
        private Camera _cam;

        private void Start()
        {
            _cam = Camera.main;
        }

        private void Update()
        {
            // Scale is 1 minus the zoom ratio. With an orthographic size of half of Consts.maxZoom
            // the icon is at 0.5 scale, and at maxZoom it shrinks to 0.
            var scale = 1 - _cam.orthographicSize / Consts.maxZoom;
            GetComponent<RectTransform>().localScale = new Vector3(1 * scale, 1 * scale, 1 * scale);

            UpdatePosition();
            
            // Area must already be set by Reinitialize, otherwise this line throws.
            PreparedImage.fillAmount = Area.AreaDamageTotal.PreparedPercentage;
            EvacuatedImage.fillAmount = Area.AreaDamageTotal.EvacuatedPercentage;
        }
        
        public class Pool : MemoryPool<PlayerArea, WarnedAreaIcon>
        {
            protected override void OnCreated(WarnedAreaIcon item)
            {
            }

            protected override void OnDestroyed(WarnedAreaIcon item)
            {
            }

            protected override void OnSpawned(WarnedAreaIcon item)
            {
            }

            protected override void OnDespawned(WarnedAreaIcon item)
            {
                item.gameObject.SetActive(false);
            }

            /// <summary>
            /// Runs on every spawn, including reuse of a despawned icon. SetActive(true) undoes the
            /// hide done in OnDespawned. The GameObject name and Id both take the area's Name.
            /// </summary>
            protected override void Reinitialize(PlayerArea area, WarnedAreaIcon item)
            {
                item.gameObject.SetActive(true);
                item.Area = area;
                item.name = area.Name;
                item.Id = area.Name;
                item.SetWorldPosition(area.Position);
            }
        }
    }
}
