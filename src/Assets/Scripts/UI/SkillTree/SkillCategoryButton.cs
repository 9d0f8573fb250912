/*
 * Shows the View object while this object's Toggle is on and hides it while it is off. SkillType
 * is not read here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SkillTree
{
    public class SkillCategoryButton : MonoBehaviour
    {
        public SkillPanel.SkillPanelType SkillType;
        public GameObject View;
    
        private void Awake()
        {
            this.GetComponent<Toggle>().onValueChanged.AddListener((value =>
            {
                View.SetActive(value);
            }));
        }
    }
}
