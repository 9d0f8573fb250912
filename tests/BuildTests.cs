/*
 * Builds the menu scene's container by hand, in the order SceneContext needs: an inactive root,
 * SceneContext then the installer added to it, then activation so Awake installs and injects. It
 * then drives skill buying only through signals on the container's SignalBus. Results are checked
 * on the container's PlayerDataManager and on a second one built afresh.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Managers;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Skills;
using UnityEngine;
using Xunit;
using Zenject;

namespace HurricaneOutbreak.Tests
{
    public class BuildTests : Game
    {
        [Fact]
        public void PurchaseSkillSignalBuysAndSavesWhenPointsSuffice()
        {
            var root = new GameObject("SceneContext");
            root.SetActive(false);
            var context = root.AddComponent<SceneContext>();
            context.Installers.Add(root.AddComponent<MenuInstaller>());
            root.SetActive(true);
            var bus = context.Container.Resolve<SignalBus>();
            var data = context.Container.Resolve<PlayerDataManager>();
            // The most expensive skill is taken so that one point less cannot buy it; e.g. with
            // cost 3 the first grant gives 2, the purchase is refused and 2 remain, then +1 makes
            // 3 and buying leaves 0.
            var skill = Resources.LoadAll<BaseSkill>("Skills").OrderByDescending(s => s.cost).First();

            bus.Fire(new SkillPointIncreaseSignal(skill.cost - 1));
            bus.Fire(new PurchaseSkillSignal(skill));
            Assert.False(data.HasSkill(skill));
            Assert.Equal(skill.cost - 1, data.SkillPoints);

            bus.Fire(new SkillPointIncreaseSignal(1));
            bus.Fire(new PurchaseSkillSignal(skill));
            Assert.True(data.HasSkill(skill));
            Assert.Equal(0, data.SkillPoints);
            // A manager that is not the container's must also report the skill, which the test
            // takes to mean the purchase was saved.
            Assert.True(new PlayerDataManager(bus).HasSkill(skill));
        }
    }
}
