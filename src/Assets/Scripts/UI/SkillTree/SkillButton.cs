/*
 * Node in the skill tree. In Awake it caches its image, its enclosing SkillPanel, every active
 * SkillButton, and the panel's "Lines" container, then labels itself with the skill name. In Start
 * it draws a line to each button holding one of its up to two prerequisite skills and picks a
 * coloured or grey icon by ownership. A click broadcasts SkillButtonSignal and moves the single
 * selection box onto this button. A PurchaseSkillSignal for its skill refreshes the icon.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Skills;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Zenject;

namespace Assets.Scripts.UI.SkillTree
{
    public class SkillButton : MonoBehaviour
    {
        [Tooltip("Use the icon, name and description from the skill to define the UI icon")]
        public BaseSkill Skill;

        /// <summary>
        /// Input is the side of this button where its prerequisite lines attach. Output is the side
        /// other buttons use when this button is their prerequisite.
        /// </summary>
        public LineDirection Input;
        public LineDirection Output;

        /// <summary>
        /// Filled in Awake from FindObjectsOfType, which returns only active objects. A
        /// prerequisite button that is inactive at that moment gets no line.
        /// </summary>
        private List<SkillButton> _allSkillButtons = new List<SkillButton>();
        private PlayerDataManager _playerDataManager;
        private SkillLine.Factory _lineFactory;
        private SelectedSkillIcon.Factory _selectedSkillIconFactory;
        private SkillPanel _parentSkillPanel;
        private GameObject _lineParent;
        private Image _image;
        private SignalBus _signalBus;
        
        [Inject]
        private void Init(PlayerDataManager playerDataManager, SkillLine.Factory lineFactory, SelectedSkillIcon.Factory selectedSkillIconFactory, SignalBus signalBus)
        {
            _playerDataManager = playerDataManager;
            _lineFactory = lineFactory;
            _signalBus = signalBus;
            _selectedSkillIconFactory = selectedSkillIconFactory;

            // Buttons match the purchased skill by skillName, not by object reference.
            _signalBus.Subscribe<PurchaseSkillSignal>((signal =>
            {
                if (signal.Skill.skillName == Skill.skillName)
                {
                    UpdateSkillIcon();
                }
            }));
                        
            // Any existing boxes tagged SelectedSkillBox are destroyed first, so only the new box
            // remains. It is then parented to this button at unit scale and zero anchored
            // position, which places it on the button.
            this.GetComponent<Button>().onClick.AddListener(() =>
            {
                _signalBus.Fire(new SkillButtonSignal(Skill));
                GameObject.FindGameObjectsWithTag("SelectedSkillBox").ToList().ForEach(Destroy);
                var selectedSkillBox = _selectedSkillIconFactory.Create();
                var rectTransform = selectedSkillBox.GetComponent<RectTransform>();
                selectedSkillBox.transform.SetParent(gameObject.transform);
                selectedSkillBox.transform.localScale = Vector3.one;
                rectTransform.anchoredPosition3D = Vector3.zero;
            });
        }

        public void Awake()
        {
            _image = GetComponent<Image>();
            _parentSkillPanel = gameObject.GetComponentInParent<SkillPanel>();
            _allSkillButtons = FindObjectsOfType<SkillButton>().ToList();
            // Single throws unless the panel contains exactly one RectTransform named "Lines".
            _lineParent = _parentSkillPanel.GetComponentsInChildren<RectTransform>().Single(p => p.name == "Lines").gameObject;
            GetComponentInChildren<Text>().text = Skill.skillName;
        }

        private void Start()
        {
            CreateLineToDependencies();
            UpdateSkillIcon();
        }

        private void UpdateSkillIcon()
        {
            // icon is shown when the player owns the skill, icongs otherwise.
            _image.sprite = _playerDataManager.HasSkill(Skill) ? Skill.icon : Skill.icongs;
        }

        private void CreateLineToDependencies()
        {
            // A skill with no prerequisites draws no lines.
            if (Skill.dependsOn == null && Skill.dependsOn2 == null) return;

            var potentiallyLinkedSkills = new List<SkillButton>();
            foreach (var allSkillButton in _allSkillButtons)
            {
                // Prerequisites are matched by the Unity object name of the skill asset, not by
                // skillName.
                if (Skill.dependsOn != null && allSkillButton.Skill.name == Skill.dependsOn.name)
                {
                    potentiallyLinkedSkills.Add(allSkillButton);
                }

                if (Skill.dependsOn2 != null && allSkillButton.Skill.name == Skill.dependsOn2.name)
                {
                    potentiallyLinkedSkills.Add(allSkillButton);
                }
            }

            foreach (var rectSkill in potentiallyLinkedSkills)
            {
                var points = new List<Vector2>();
                var thisTransform = GetComponent<RectTransform>();
                var thatTransform = rectSkill.GetComponent<RectTransform>();

                // Endpoints start at each button's anchored position and are pushed to the chosen
                // side by rect.max. With a centred pivot and width 100, rect.max.x is 50, so East
                // moves the point 50 units right, onto the edge.
                var inPosition = thisTransform.anchoredPosition;
                var outPosition = thatTransform.anchoredPosition;

                switch (Input)
                {
                    case LineDirection.East:
                        inPosition.x += thisTransform.rect.max.x;
                        break;
                    case LineDirection.West:
                        inPosition.x -= thisTransform.rect.max.x;
                        break;
                    case LineDirection.North:
                        inPosition.y += thisTransform.rect.max.y;
                        break;
                    case LineDirection.South:
                        inPosition.y -= thisTransform.rect.max.y;
                        break;
                }

                switch (rectSkill.Output)
                {
                    case LineDirection.East:
                        outPosition.x += thatTransform.rect.max.x;
                        break;
                    case LineDirection.West:
                        outPosition.x -= thatTransform.rect.max.x;
                        break;
                    case LineDirection.North:
                        outPosition.y += thatTransform.rect.max.y;
                        break;
                    case LineDirection.South:
                        outPosition.y -= thatTransform.rect.max.y;
                        break;
                }


                // The first point is this button's end and the second is the prerequisite's end.
                points.Add(inPosition);
                points.Add(outPosition);

                var line = _lineFactory.Create().gameObject;
                // worldPositionStays false keeps the line's local values, so the points are read
                // in the Lines container's local space.
                line.gameObject.transform.SetParent(_lineParent.transform, false);
                line.GetComponent<RectTransform>().sizeDelta = new Vector2(1, 1);
                line.GetComponent<UILineRenderer>().Points = points.ToArray();
                var skillLine = line.GetComponent<SkillLine>();
                // The line records the prerequisite skill. It turns green as soon as that skill is
                // owned, both here and in SkillDescription's line refresh.
                skillLine.Skill = rectSkill.Skill;
                if (_playerDataManager.HasSkill(rectSkill.Skill))
                {
                    skillLine.SetLineColor(Color.green);
                }
            }
        }
    }
}
