/*
 * Dependency line in the skill tree. It stores the prerequisite skill that decides its colour.
 * SetLineColor writes to the UILineRenderer cached in Awake, so it must not be called before Awake
 * runs.
 */
using Assets.Scripts.Scriptable.Skills;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Zenject;

namespace Assets.Scripts.UI.SkillTree
{
    public class SkillLine : MonoBehaviour
    {
        public BaseSkill Skill;

        private UILineRenderer _lineRenderer;

        private void Awake()
        {
            _lineRenderer = GetComponent<UILineRenderer>();
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void SetLineColor(Color color)
        {
            _lineRenderer.color = color;
        }
        
        public class Factory : PlaceholderFactory<SkillLine> {}
    }
}
