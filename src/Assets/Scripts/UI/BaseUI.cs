/*
 * Base behaviour for canvas-based UI panels: on Awake it points a canvas at the main camera and
 * caches the first child's RectTransform, then offers overridable toggle and hide.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class BaseUI : MonoBehaviour
    {
        public RectTransform Parent;

        private void Awake()
        {
            var canvas = GetComponent<Canvas>();
            // Falls back to the nearest canvas on an ancestor when this object has none of its
            // own.
            if (canvas == null)
                canvas = gameObject.GetComponentInParent<Canvas>();
            canvas.worldCamera = Camera.main;
            Parent = gameObject.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
        }

        private void Start()
        {

        }

        private void Update()
        {

        }

        public virtual void Toggle()
        {
            gameObject.SetActive(!gameObject.activeSelf);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
