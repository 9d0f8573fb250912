/*
 * Creates the shop UI from its prefab once at injection and toggles it once at once, then toggles
 * that same instance on each click of this object's button.
 */
using Assets.Scripts.Signals;
using Zenject;
using Assets.Scripts.UI;
using UnityEngine.UI;
using UnityEngine;
using Assets.Scripts.IAP;

namespace Assets.Scripts.MainMenu
{
    public class StoreButtonController : MonoBehaviour
    {
        private BaseUI _shopUI;
        [Inject]
        public void Init(UIPrefabFactory factory)
        {
            _shopUI = factory.Create("Prefabs/UI/ShopUI");
            _shopUI.Toggle();

            GetComponent<Button>().onClick.AddListener(() =>
            {
                _shopUI.Toggle();
            });
        }
    }
}
