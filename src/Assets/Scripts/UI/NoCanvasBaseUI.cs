/*
 * Offers the same overridable toggle and hide behaviour as BaseUI, without any canvas or camera
 * setup on Awake.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class NoCanvasBaseUI : MonoBehaviour
    {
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
