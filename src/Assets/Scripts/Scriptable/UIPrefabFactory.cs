/*
 * Zenject prefab factory that instantiates a given prefab and returns its BaseUI component.
 */
using Assets.Scripts.UI;
using UnityEngine;
using Zenject;

namespace Assets.Scripts
{
    public class UIPrefabFactory : PrefabFactory<BaseUI>
    {
        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
