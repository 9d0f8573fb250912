/*
 * Drives the main menu by building the scenario picker and one quest panel per scenario, parking
 * them off-screen, and sliding them in and out as the player pages. Page moves come from button
 * calls or signals, and each move records an incoming and an outgoing rect that Update then steps
 * toward its target every frame. The realistic and global warming page lists share one CurrentPage
 * index, and PlayerGameData.GameScenario decides which list is read, so the scenario has to be set
 * before paging. The play signals write the scenario and quest into PlayerGameData and start
 * loading the "main" scene, with the loading bar showing progress. If PlayerGameData already holds
 * a freeplay scenario or a current quest, Init opens straight on the picker or on that quest's
 * page.
 */
using Assets.Scripts.MainMenu.ScenarioQuestUI;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.MainMenu
{
	public class MainMenuController : MonoBehaviour
	{
		[Inject]
		public void Init(SignalBus signalBus, UIPrefabFactory uiPrefabFactory, QuestUI.Factory questUiFactory)
		{
			this._uiPrefabFactory = uiPrefabFactory;
			this._questUiFactory = questUiFactory;
			this._realisticQuestUI = this._questUiFactory.Create(GameScenario.Realistic);
			this._globalWarmingQuestUI = this._questUiFactory.Create(GameScenario.GlobalWarming);
			this.menuRect = this.menuUI.GetComponent<RectTransform>();
			this.realisticQuestRect = this._realisticQuestUI.Parent.GetComponent<RectTransform>();
			this.globalWarmingQuestRect = this._globalWarmingQuestUI.Parent.GetComponent<RectTransform>();
			this._skillTreeUI = this._uiPrefabFactory.Create("Prefabs/UI/SkillTreeUI");
			this._skillTreeUI.Hide();
			this._scenarioUI = this._uiPrefabFactory.Create("Prefabs/UI/ScenarioUI");
			this.scenarioRect = this._scenarioUI.Parent;
			// Offsetting by its own width puts the panel just past the right edge, so it stays
			// hidden until a move slides it to zero; for example, width 1080 gives x = 1080.
			this.scenarioRect.anchoredPosition = new Vector2(this.scenarioRect.rect.width, 0f);
			this._realisticQuestUI.Parent.anchoredPosition = new Vector2(this._realisticQuestUI.Parent.rect.width, 0f);
			this._globalWarmingQuestUI.Parent.anchoredPosition = new Vector2(this._globalWarmingQuestUI.Parent.rect.width, 0f);
			this._tutorialUI = this._uiPrefabFactory.Create("Prefabs/UI/TutorialUI");
			this._tutorialUI.Hide();
			// Indexed by CurrentPage: entry 0 moves from the menu to the scenario picker, and
			// entry 1 moves from the picker to the realistic quest panel.
			this.QuestPages = new List<MenuPage>
			{
				new MenuPage
				{
					To = this.scenarioRect,
					From = this.menuRect
				},
				new MenuPage
				{
					To = this.realisticQuestRect,
					From = this.scenarioRect
				}
			};
			// Same as QuestPages except that entry 1 leads to the global warming quest panel.
			this.GlobalWarmingQuestPages = new List<MenuPage>
			{
				new MenuPage
				{
					To = this.scenarioRect,
					From = this.menuRect
				},
				new MenuPage
				{
					To = this.globalWarmingQuestRect,
					From = this.scenarioRect
				}
			};
			signalBus.Subscribe<ChooseScenarioSignal>(delegate(ChooseScenarioSignal signal)
			{
				// The scenario is stored before NextPage so that GetCurrentPage reads the matching
				// page list.
				PlayerGameData.GameScenario = signal.Scenario;
				this.NextPage();
			});
			signalBus.Subscribe<PlayScenarioSignal>(delegate(PlayScenarioSignal signal)
			{
				PlayerGameData.GameScenario = signal.Scenario;
				// A quest left from earlier play is cleared, because Init treats a non-null
				// CurrentQuest as a quest to return to.
				PlayerGameData.CurrentQuest = null;
				this.StartGame();
			});
			signalBus.Subscribe<PlayScenarioQuestSignal>(delegate(PlayScenarioQuestSignal signal)
			{
				PlayerGameData.GameScenario = signal.Scenario;
				PlayerGameData.CurrentQuest = signal.Quest;
				this.StartGame();
			});
			signalBus.Subscribe<PageBackSignal>(delegate(PageBackSignal signal)
			{
				this.PreviousPage();
			});
			// A freeplay scenario reopens on the picker, with the menu parked left and the picker
			// at zero; CurrentPage 1 makes Back play entry 0 in reverse, back to the menu.
			if (PlayerGameData.CurrentGameScenarioIsFreeplay())
			{
				this.menuRect.anchoredPosition = new Vector2(-this.menuRect.rect.width, 0f);
				this.scenarioRect.anchoredPosition = new Vector2(0f, 0f);
				this.CurrentPage = 1;
				return;
			}
			// Quest is a Unity object, so this test is true only while a quest asset is assigned
			// and not destroyed.
			if (PlayerGameData.CurrentQuest)
			{
				this.FinishedQuest();
			}
		}

		private void Start()
		{
			// A value of -1 is SleepTimeout.NeverSleep, which keeps the screen from dimming on the
			// menu.
			Screen.sleepTimeout = -1;
			this.loadingBar.gameObject.SetActive(false);
			Advertisement.Banner.Hide(true);
		}

		private void Update()
		{
			// async stays null until StartGame, so the bar moves only while the scene loads.
			if (this.@async != null)
			{
				this.loadingBar.value = this.@async.progress;
			}
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.quitDialog.SetActive(true);
			}
			this.UpdateAnimatedUI();
		}

		/// <summary>
		/// Moves the incoming rect to x = 0, and the outgoing rect one outgoing-width left when
		/// going forward or right when in reverse, both at 5000 units per second. At 60 fps that is
		/// about 83 units per frame, so a 1080-wide slide takes about 13 frames. Once the incoming
		/// rect is within 0.01 of zero, all animation state clears.
		/// </summary>
		private void UpdateAnimatedUI()
		{
			if (this.animateUI && this.animatedRect != null && this.animatedRectOut != null)
			{
				float width = this.animatedRectOut.rect.width;
				Vector2 inTarget = new Vector2(0f, 0f);
				Vector2 outTarget = new Vector2(width, 0f);
				if (this.animateUIReverse)
				{
					outTarget = new Vector2(width, 0f);
				}
				else
				{
					outTarget = new Vector2(-width, 0f);
				}
				this.animatedRect.anchoredPosition = Vector2.MoveTowards(this.animatedRect.anchoredPosition, inTarget, 5000f * Time.deltaTime);
				this.animatedRectOut.anchoredPosition = Vector2.MoveTowards(this.animatedRectOut.anchoredPosition, outTarget, 5000f * Time.deltaTime);
				Vector2 distance = this.animatedRect.anchoredPosition - inTarget;
				if (distance.magnitude <= 0.01f)
				{
					this.animateUI = false;
					this.animateUIReverse = false;
					this.animatedRect = null;
					this.animatedRectOut = null;
				}
			}
		}

		/// <summary>
		/// Sets positions at once, without animation: the menu and picker are parked left, the
		/// scenario's quest panel sits at zero, and CurrentPage is 2 so that Back returns to the
		/// picker. Any scenario other than GlobalWarming uses the realistic panel. CurrentQuest
		/// must be non-null, which Init checks before calling this.
		/// </summary>
		public void FinishedQuest()
		{
			if (PlayerGameData.GameScenario == GameScenario.GlobalWarming)
			{
				this.menuRect.anchoredPosition = new Vector2(-this.menuRect.rect.width, 0f);
				this.scenarioRect.anchoredPosition = new Vector2(-this.scenarioRect.rect.width, 0f);
				this.globalWarmingQuestRect.anchoredPosition = new Vector2(0f, 0f);
				this.CurrentPage = 2;
				this._globalWarmingQuestUI.ShowPage(PlayerGameData.CurrentQuest.pageNumber);
				return;
			}
			this.menuRect.anchoredPosition = new Vector2(-this.menuRect.rect.width, 0f);
			this.scenarioRect.anchoredPosition = new Vector2(-this.scenarioRect.rect.width, 0f);
			this.realisticQuestRect.anchoredPosition = new Vector2(0f, 0f);
			this.CurrentPage = 2;
			this._realisticQuestUI.ShowPage(PlayerGameData.CurrentQuest.pageNumber);
		}

		/// <summary>
		/// The menu and every panel are hidden before the async load begins, and only the loading
		/// bar stays visible.
		/// </summary>
		public void StartGame()
		{
			this.menuUI.SetActive(false);
			this._globalWarmingQuestUI.Hide();
			this._realisticQuestUI.Hide();
			this._scenarioUI.Hide();
			this.loadingBar.gameObject.SetActive(true);
			this.@async = SceneManager.LoadSceneAsync("main");
		}

		public void QuitGame()
		{
			Application.Quit();
		}

		public void CancelQuit()
		{
			this.quitDialog.SetActive(false);
		}

		public void QuestMode()
		{
			this.NextPage();
		}

		/// <summary>
		/// Plays the current entry forward, with To sliding in and From sliding out, and then
		/// advances. The index is clamped to 0..QuestPages.Count, and both lists hold two entries.
		/// For example, from 0 the picker slides in, the menu slides out, and CurrentPage becomes
		/// 1.
		/// </summary>
		public void NextPage()
		{
			MenuPage currentPage = this.GetCurrentPage();
			this.AnimateUI(currentPage.To, currentPage.From, false);
			this.CurrentPage++;
			this.CurrentPage = Mathf.Clamp(this.CurrentPage, 0, this.QuestPages.Count);
		}

		/// <summary>
		/// Steps back first and then plays the entry at the new index in reverse. For example,
		/// going from 2 to 1 brings the picker back in from the left while the quest panel leaves
		/// to the right.
		/// </summary>
		public void PreviousPage()
		{
			this.CurrentPage--;
			this.CurrentPage = Mathf.Clamp(this.CurrentPage, 0, this.QuestPages.Count);
			MenuPage currentPage = this.GetCurrentPage();
			this.AnimateUI(currentPage.From, currentPage.To, true);
		}

		private MenuPage GetCurrentPage()
		{
			// Every scenario except GlobalWarming, including the freeplay ones, reads QuestPages.
			if (PlayerGameData.GameScenario != GameScenario.GlobalWarming)
			{
				return this.QuestPages[this.CurrentPage];
			}
			return this.GlobalWarmingQuestPages[this.CurrentPage];
		}

		/// <summary>
		/// Replaces any move in progress, and UpdateAnimatedUI picks up the new pair on the next
		/// frame.
		/// </summary>
		private void AnimateUI(RectTransform inRect, RectTransform outRect, bool reverse)
		{
			this.animateUIReverse = reverse;
			this.animatedRect = inRect;
			this.animatedRectOut = outRect;
			this.animateUI = true;
		}

		private UIPrefabFactory _uiPrefabFactory;

		private QuestUI.Factory _questUiFactory;

		[Header("Main Menu Elements")]
		public Slider loadingBar;

		public GameObject quitDialog;

		public GameObject menuUI;

		private AsyncOperation @async;

		private bool animateUI;

		private bool animateUIReverse;

		private RectTransform animatedRectOut;

		private RectTransform animatedRect;

		private RectTransform menuRect;

		private RectTransform scenarioRect;

		private RectTransform realisticQuestRect;

		private RectTransform globalWarmingQuestRect;

		private List<MenuPage> QuestPages;

		private List<MenuPage> GlobalWarmingQuestPages;

		/// <summary>
		/// Index into whichever page list the scenario selects; 0 means the main menu is showing.
		/// </summary>
		private int CurrentPage;

		private BaseUI _skillTreeUI;

		private QuestUI _realisticQuestUI;

		private QuestUI _globalWarmingQuestUI;

		private BaseUI _scenarioUI;

		private BaseUI _tutorialUI;
	}
}
