/*
 * An empty behaviour whose nested Zenject factory lets containers create instances.
 */
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.SkillTree
{
    public class SelectedSkillIcon : MonoBehaviour
    {
        public class Factory : PlaceholderFactory<SelectedSkillIcon> { }
    }
}
