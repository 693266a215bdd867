/*
 * Assembles the main scene's object tree in code and hands it to the engine as six root objects.
 * Build creates the roots, nests the UI under Canvas/Container/ContentPanel through Make, and
 * connects buttons to script methods by name through Wire. Make gives every UI object a
 * RectTransform. Repeated shapes (popups, tabs, list rows, tutorial steps, finance items) come
 * from the small helpers below Build. List rows and toasts are built without a parent, so they sit
 * outside every root. Inspector references are assigned only after the objects they point at
 * exist, so the order of steps inside Build matters.
 */
using System;
using System.Linq;
using SmartLocalization.Editor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the game's main scene in code, as the engine would load it: the objects, names and
    /// components the scripts find or hold, the inspector fields, the buttons' onClick calls and the
    /// prefabs (kept out of the scene). The root order is the execution order: the game object with
    /// GameData and InitOnce and the sound manager wake first, GameLogic starts last.
    /// </summary>
    public static class MainScene
    {
        public const string Name = "Main";

        /// <summary>
        /// Clip names for the sound manager; one AudioSource is added per name in array order, so
        /// the sources on _SoundManager follow this order.
        /// </summary>
        static readonly string[] Sounds = { "click", "error", "work", "food", "health", "unlock", "rent", "finance", "appear", "new_job", "jump", "coin_fall" };

        public static void Load()
        {
            Engine.Load(Name, Build());
        }

        /// <summary>
        /// Returns the roots in the order the engine is to run them; every other object hangs under
        /// one of them or is a prefab held only by a script field.
        /// </summary>
        public static GameObject[] Build()
        {
            var game = new GameObject("Game");
            game.AddComponent<GameData>();
            game.AddComponent<StaticGameData>();
            var analytics = game.AddComponent<GoogleAnalyticsV4>();
            // InitOnce is handed the analytics component on the same object, so both must live on
            // Game.
            game.AddComponent<InitOnce>().GoogleAnalytics = analytics;
            game.AddComponent<SceneLoad>();

            var soundManager = new GameObject("_SoundManager");
            soundManager.AddComponent<SoundManager>();
            // Each name gets its own AudioSource, so _SoundManager ends up with one source per
            // entry of Sounds.
            foreach (var sound in Sounds) soundManager.AddComponent<AudioSource>().clip = new AudioClip(sound);

            // Built with plain new GameObject rather than Make, so the event system has no
            // RectTransform; CoinParticles and GameLogic are built the same way.
            var eventSystem = new GameObject("EventSystem", typeof(EventSystem), typeof(EventSystemThreshold));

            var canvas = Make("Canvas", null, typeof(CanvasScaler), typeof(CanvasAspectMatch));
            // The UI is laid out against a 1080 wide by 1920 tall reference size.
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            var container = Make("Container", canvas);
            var content = Make("ContentPanel", container);

            // Modal popups (Canvas/Container/Popups), built first so the panel can point at them.
            var popups = Make("Popups", null, typeof(Image));
            // Alpha is zero, so the Popups backdrop image is present but fully transparent.
            popups.GetComponent<Image>().color = new Color(0.39607844f, 0.70980394f, 0.76862746f, 0f);
            // Each modal popup starts inactive; ModalPopup adds a CanvasGroup after the listed
            // scripts.
            var newJob = ModalPopup("NewJobPopup", popups, typeof(NewJobPopup));
            Make("CongratsParticles", newJob, typeof(ParticleSystem));
            // Nesting runs NewJobPopup/Content/JobPanel/Container, and JobIcon and JobText sit
            // inside that innermost Container.
            var jobPanel = Make("Container", Make("JobPanel", Make("Content", newJob)));
            Make("JobIcon", jobPanel, typeof(Image));
            Make("JobText", jobPanel, typeof(Text));

            var renew = ModalPopup("RenewRentPopup", popups, typeof(RentRenewalPopup));
            var renewContent = Make("Content", renew);
            Make("BodyText", renewContent, typeof(Text));
            var renewPopup = renew.GetComponent<RentRenewalPopup>();
            // Listeners run in the order added, so the renew button calls CtaTapped before Hide.
            Wire(Make("RenewButton", renewContent), renewPopup, "CtaTapped", "Hide");
            Wire(Make("CloseButton", renewContent), renewPopup, "Hide");

            // GameLogic is created before the won popup because PlayAgain and Review need its
            // component as a call target; it is returned as the last root.
            var gameLogic = new GameObject("GameLogic", typeof(GameLogic));
            var won = ModalPopup("GameOverWonPopup", popups, typeof(GameWonPopup));
            var wonContent = Make("Content", won);
            Make("CompletionTimeText", wonContent, typeof(Text));
            var playAgain = Make("PlayAgainButton", wonContent);
            Wire(playAgain, gameLogic.GetComponent<GameLogic>(), "Reset");
            // One button, two listeners: Reset on GameLogic first, then Hide on the popup.
            Wire(playAgain, won.GetComponent<GameWonPopup>(), "Hide");
            Wire(Make("ReviewButton", wonContent), gameLogic.GetComponent<GameLogic>(), "OpenReviewPage");

            // This popup carries both the generic Popup, which the currency indicator shows and
            // the close button hides, and CurrencyJobPopup, which owns the two panels and the
            // video button.
            var currencyJob = ModalPopup("CurrencyJobPopup", popups, typeof(Popup), typeof(CurrencyJobPopup));
            var currencyContent = Make("Content", currencyJob);
            var currencyJobPopup = currencyJob.GetComponent<CurrencyJobPopup>();
            currencyJobPopup.NoJobPanel = Make("NoJobPanel", currencyContent);
            currencyJobPopup.WatchVideoPanel = Make("WatchVideoPanel", currencyContent);
            Wire(Make("WatchVideoButton", currencyJobPopup.WatchVideoPanel), currencyJobPopup, "WatchVideoTapped");
            Wire(Make("CloseButton", currencyContent), currencyJob.GetComponent<Popup>(), "Hide");

            // Indicators.
            Make("AgeIndicator", content, typeof(Text), typeof(AgeIndicator));
            var ageProgress = Make("AgeProgressIndicator", content, typeof(AgeProgressIndicator));
            Make("Fill", Make("ProgressBar", ageProgress), typeof(Image));
            // The tap target is the indicator object itself; Wire adds a Button to it.
            Wire(ageProgress, ageProgress.GetComponent<AgeProgressIndicator>(), "Tapped");
            var currency = Make("CurrencyIndicator", content, typeof(CurrencyIndicator));
            // Amount texts get a "$" prefix on their ValueAnimator; finance items do the same.
            Make("Amount", currency, typeof(Text), typeof(ValueAnimator)).GetComponent<ValueAnimator>().Prefix = "$";
            Wire(currency, currencyJob.GetComponent<Popup>(), "Show");
            Make("ScoreIndicator", content, typeof(Text), typeof(ScoreIndicator));
            Make("CurrentJobIndicator", content, typeof(Text), typeof(CurrentJobIndicator));
            var accomodation = Make("CurrentAccomodationIndicator", content, typeof(CurrentAccomodationIndicator));
            var accomodationIndicator = accomodation.GetComponent<CurrentAccomodationIndicator>();
            accomodationIndicator.AccomodationName = Make("AccomodationName", accomodation, typeof(Text)).GetComponent<Text>();
            accomodationIndicator.RemainingRentContainer = Make("RemainingRentContainer", accomodation);
            Make("Value", accomodationIndicator.RemainingRentContainer, typeof(Text));
            Make("AccomodationIcon", content, typeof(Image), typeof(AccomodationIcon));
            // Health and food indicators share one shape; their "Fill" images are the ones Session
            // reports as fill percentages.
            LevelIndicator("HealthIndicator", content, typeof(HealthIndicator));
            LevelIndicator("FoodIndicator", content, typeof(FoodIndicator));

            var character = Make("Character", content, typeof(SkeletonGraphic), typeof(SpineCharacterController));
            character.transform.localPosition = new Vector3(0, 2, 0);
            Wire(character, character.GetComponent<SpineCharacterController>(), "Tapped");

            // Tab menus (health and food) and tabs.
            var tabMenuContainer = Make("TabMenuContainer", content);
            // Both tab menus start inactive under TabMenuContainer, and each list gets a prefab
            // row built outside the scene.
            var healthPopup = TabPopup("HealthPopup", tabMenuContainer);
            Make("HealthItemList", healthPopup, typeof(HealthItemList)).GetComponent<HealthItemList>().HealthItemPrefab = HealthItemPrefab();
            var foodPopup = TabPopup("FoodPopup", tabMenuContainer);
            Make("FoodItemList", foodPopup, typeof(FoodItemList)).GetComponent<FoodItemList>().FoodItemPrefab = FoodItemPrefab();

            // JobButton gets its Button up front, so Wire at the end of this block reuses it
            // rather than adding a second one.
            var jobButton = Make("JobButton", content, typeof(Image), typeof(Button));
            jobButton.transform.localPosition = new Vector3(0, -3, 0);
            var jobButtonContent = Make("Content", jobButton);
            Make("Image", jobButtonContent, typeof(Image));
            Make("Text", jobButtonContent, typeof(Text));
            // The script is added after the Content children exist, and it is given both tab
            // menus.
            var jobButtonScript = jobButton.AddComponent<JobButton>();
            jobButtonScript.HealthPopup = healthPopup.GetComponent<TabPopup>();
            jobButtonScript.FoodPopup = foodPopup.GetComponent<TabPopup>();
            Wire(jobButton, jobButtonScript, "Tapped");
            var healthButton = MenuButton("HealthButton", content, healthPopup);
            var foodButton = MenuButton("FoodButton", content, foodPopup);

            var tabContainer = Make("TabContainer", content);
            // A second object named "Popups", this one under ContentPanel, holds the tab popups;
            // only the full path or a longer suffix tells it apart from the modal Popups.
            var tabPopups = Make("Popups", content, typeof(Image));
            tabPopups.GetComponent<Image>().color = new Color(0.39607844f, 0.70980394f, 0.76862746f, 0f);
            var jobPopup = ListPopup("JobPopup", tabPopups, typeof(JobItemList));
            // GetComponentInList reaches the list script on ScrollView/Content, which only
            // ListPopup creates.
            jobPopup.GetComponentInList<JobItemList>().JobItemPrefab = RowPrefab<JobItem>("JobItem", "Salary");
            var educationPopup = ListPopup("EducationPopup", tabPopups, typeof(EducationItemList));
            educationPopup.GetComponentInList<EducationItemList>().EducationItemPrefab = RowPrefab<EducationItem>("EducationItem", "Cost");
            var transportPopup = ListPopup("TransportPopup", tabPopups, typeof(TransportItemList));
            transportPopup.GetComponentInList<TransportItemList>().TransportItemPrefab = RowPrefab<TransportItem>("TransportItem", "Cost");
            var accomodationPopup = ListPopup("AccomodationPopup", tabPopups, typeof(AccomodationItemList));
            var accomodationRow = RowPrefab<AccomodationItem>("AccomodationItem", "Cost");
            // Only the accomodation row gets a RentProgress/Fill bar, added under its Content
            // before the row is handed to the list.
            Make("Fill", Make("RentProgress", accomodationRow.transform.FindChild("Content").gameObject), typeof(Image));
            accomodationPopup.GetComponentInList<AccomodationItemList>().AccomodationItemPrefab = accomodationRow;
            var financePopup = FinancePopup(tabPopups);
            // Tabs appear in TabContainer in this order; the job and education tabs are kept
            // because the tutorial steps point at them.
            var jobTab = Tab("JobTab", tabContainer, jobPopup);
            var educationTab = Tab("EducationTab", tabContainer, educationPopup);
            Tab("TransportTab", tabContainer, transportPopup);
            Tab("AccomodationTab", tabContainer, accomodationPopup);
            Tab("FinanceTab", tabContainer, financePopup);

            // Tutorial.
            var tutorialPanel = Make("TutorialPanel", content, typeof(Image));
            var tutorial = tutorialPanel.AddComponent<TutorialController>();
            // NextButton is created before the steps, so it is TutorialPanel's first child; the
            // steps follow in array order, all inactive.
            var nextButton = Make("NextButton", tutorialPanel);
            Wire(nextButton, tutorial, "NextTapped");
            // Callout steps get no hand or callout children; the rest get a hand image plus a
            // Callout text.
            var items = new TutorialItem[]
            {
                TutorialStep<CalloutTutorialItem>("CalloutTutorialItem1", tutorialPanel, null),
                TutorialStep<CalloutTutorialItem>("CalloutTutorialItem2", tutorialPanel, null),
                TutorialStep<CalloutTutorialItem>("CalloutTutorialItem3", tutorialPanel, null),
                TutorialStep<WorkTutorialItem>("WorkTutorialItem", tutorialPanel, "Hand"),
                TutorialStep<HealthTutorialItem>("HealthTutorialItem", tutorialPanel, "Hand"),
                TutorialStep<FoodTutorialItem>("FoodTutorialItem", tutorialPanel, "Hand"),
                TutorialStep<MoreWorkTutorialItem>("MoreWorkTutorialItem", tutorialPanel, "Hand"),
                OpenTabStep("OpenJobTabTutorialItem", tutorialPanel, jobTab, jobPopup),
                TapListStep("TapJobTutorialItem", tutorialPanel, jobPopup),
                OpenTabStep("OpenEducationTabTutorialItem", tutorialPanel, educationTab, educationPopup),
                TapListStep("TapEducationTutorialItem", tutorialPanel, educationPopup),
                OpenTabStep("OpenJobTabAgainTutorialItem", tutorialPanel, jobTab, jobPopup),
                TapListStep("TapJobAgainTutorialItem", tutorialPanel, jobPopup),
            };
            // These casts rely on array positions 4 and 5 holding the health and food steps;
            // reordering the array makes the casts fail.
            var healthStep = (HealthTutorialItem)items[4];
            healthStep.HealthButton = healthButton.GetComponent<Button>();
            healthStep.HealthPopup = healthPopup.GetComponent<TabPopup>();
            var foodStep = (FoodTutorialItem)items[5];
            foodStep.FoodButton = foodButton.GetComponent<Button>();
            foodStep.FoodPopup = foodPopup.GetComponent<TabPopup>();

            var leaderboard = Make("LeaderboardButton", content, typeof(CanvasGroup), typeof(Leaderboards));
            Wire(leaderboard, leaderboard.GetComponent<Leaderboards>(), "ShowLeaderboard");

            // The tutorial's references are set last, once every button, the tab container and the
            // leaderboard exist.
            tutorial.JobButton = jobButton.GetComponent<Button>();
            tutorial.HealthButton = healthButton.GetComponent<Button>();
            tutorial.FoodButton = foodButton.GetComponent<Button>();
            tutorial.TabContainer = tabContainer;
            tutorial.TutorialItems = items;
            tutorial.LeaderboardButton = leaderboard.GetComponent<CanvasGroup>();
            tutorial.NextButton = nextButton.GetComponent<Button>();

            var appNext = Make("AppNext", content, typeof(CanvasGroup));
            appNext.AddComponent<AppNext>().HealthPopup = healthPopup.GetComponent<TabPopup>();
            // Nesting runs AppNext/SecondContainer/Button, and that inner Button calls Tapped on
            // the AppNext script.
            var appNextButton = Make("Button", Make("SecondContainer", appNext, typeof(CanvasGroup)));
            Wire(appNextButton, appNext.GetComponent<AppNext>(), "Tapped");

            // Attached only now, so Popups becomes Container's second child, after ContentPanel,
            // and Toasts the third.
            popups.transform.SetParent(container.transform, false);
            var toasts = Make("Toasts", container, typeof(ToastController));
            toasts.GetComponent<ToastController>().ToastPrefab = ToastPrefab();

            // A root without a RectTransform; it is handed the job button and the character
            // objects rather than components.
            var coins = new GameObject("CoinParticles", typeof(ParticleSystem), typeof(CoinParticleAdjuster), typeof(ParticleFallSound));
            coins.GetComponent<CoinParticleAdjuster>().JobButton = jobButton;
            coins.GetComponent<CoinParticleAdjuster>().Character = character;

            // Prefabs are not listed here, so they never become roots and never appear in
            // Session's paths or snapshots.
            return new[] { game, soundManager, eventSystem, canvas, coins, gameLogic };
        }

        static GameObject Make(string name, GameObject parent, params Type[] components)
        {
            // RectTransform always comes first, followed by the requested components in the order
            // given.
            var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            // SetParent with false keeps the local position, rotation and scale as set rather than
            // the world ones.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>Adds a Button (if missing) whose onClick calls these public methods of the target.</summary>
        static void Wire(GameObject go, UnityEngine.Object target, params string[] methods)
        {
            // Reuses an existing Button, so several Wire calls on one object stack their listeners
            // on a single onClick.
            var button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
            // Each method name becomes one persistent listener on the target; the listeners fire
            // in this order.
            foreach (var method in methods) button.onClick.AddPersistentListener(target, method);
        }

        /// <summary>
        /// Precondition: the popup was built by ListPopup, since the lookup path ScrollView/Content
        /// is fixed.
        /// </summary>
        static T GetComponentInList<T>(this GameObject popup) where T : Component
        {
            return popup.transform.FindChild("ScrollView/Content").GetComponent<T>();
        }

        static GameObject ModalPopup(string name, GameObject parent, params Type[] components)
        {
            // CanvasGroup is appended after the given scripts, so it is the last component added.
            var popup = Make(name, parent, components.Concat(new[] { typeof(CanvasGroup) }).ToArray());
            popup.SetActive(false);
            return popup;
        }

        static GameObject TabPopup(string name, GameObject parent, params Type[] components)
        {
            // TabPopup and CanvasGroup come before any extra components; the close button lives
            // under CloseButtonContainer and calls Close.
            var popup = Make(name, parent, new[] { typeof(TabPopup), typeof(CanvasGroup) }.Concat(components).ToArray());
            Wire(Make("CloseButton", Make("CloseButtonContainer", popup)), popup.GetComponent<TabPopup>(), "Close");
            popup.SetActive(false);
            return popup;
        }

        static GameObject ListPopup(string name, GameObject parent, Type listType)
        {
            var popup = TabPopup(name, parent);
            // The ScrollRect's content is the list object itself, so the list script and its rows
            // share one RectTransform.
            var scrollView = Make("ScrollView", popup, typeof(ScrollRect));
            var list = Make("Content", scrollView, listType);
            // The cast holds because Make gives every object a RectTransform.
            scrollView.GetComponent<ScrollRect>().content = (RectTransform)list.transform;
            return popup;
        }

        static GameObject Tab(string name, GameObject parent, GameObject popup)
        {
            // Same shape as MenuButton, but with TabNavigation; both call Toggle on their
            // navigation script.
            var tab = Make(name, parent, typeof(Image), typeof(TabNavigation));
            tab.GetComponent<TabNavigation>().TabPopup = popup.GetComponent<TabPopup>();
            Wire(tab, tab.GetComponent<TabNavigation>(), "Toggle");
            return tab;
        }

        static GameObject MenuButton(string name, GameObject parent, GameObject popup)
        {
            var button = Make(name, parent, typeof(Image), typeof(TabMenuNavigation));
            button.GetComponent<TabMenuNavigation>().TabPopup = popup.GetComponent<TabPopup>();
            Wire(button, button.GetComponent<TabMenuNavigation>(), "Toggle");
            return button;
        }

        static void LevelIndicator(string name, GameObject parent, Type script)
        {
            var indicator = Make(name, parent);
            var indicatorContent = Make("Content", indicator);
            Make("Fill", indicatorContent, typeof(Image));
            Make("Icon", indicatorContent, typeof(Image));
            // The script is added after Fill and Icon exist.
            indicator.AddComponent(script);
        }

        /// <summary>
        /// The finance tab popup holds a Content with a heading text plus a deposit item and a
        /// withdrawal item, and the FinancePopup script holds both items.
        /// </summary>
        static GameObject FinancePopup(GameObject parent)
        {
            var popup = TabPopup("FinancePopup", parent);
            var financeContent = Make("Content", popup);
            Make("InterestHeadingValue", financeContent, typeof(Text));
            var finance = popup.AddComponent<FinancePopup>();
            finance.DepositItem = FinanceItem<DepositItem>("DepositItem", financeContent);
            finance.WithdrawalItem = FinanceItem<WithdrawalItem>("WithdrawalItem", financeContent);
            return popup;
        }

        static T FinanceItem<T>(string name, GameObject parent) where T : FinanceItem
        {
            // Each item nests InputPanel/InputField, then CancelButton, then a CtaButton with its
            // Text, then a "$" Amount; the script is added after the input panel.
            var item = Make(name, parent, typeof(LayoutElement));
            Make("InputField", Make("InputPanel", item, typeof(CanvasGroup)), typeof(InputField));
            var script = item.AddComponent<T>();
            Wire(Make("CancelButton", item, typeof(CanvasGroup)), script, "CancelTapped");
            var cta = Make("CtaButton", item);
            Make("Text", cta, typeof(Text));
            Wire(cta, script, "CtaTapped");
            Make("Amount", item, typeof(Text), typeof(ValueAnimator)).GetComponent<ValueAnimator>().Prefix = "$";
            return script;
        }

        static T TutorialStep<T>(string name, GameObject parent, string handName) where T : TutorialItem
        {
            // Every step has a CanvasGroup; steps with a hand name also get that image and a
            // Callout text.
            var step = Make(name, parent, typeof(CanvasGroup));
            if (handName != null)
            {
                Make(handName, step, typeof(Image), typeof(CanvasGroup));
                Make("Callout", step, typeof(CanvasGroup), typeof(Text));
            }
            // Steps start inactive, and the script is added while the object is inactive.
            step.SetActive(false);
            return step.AddComponent<T>();
        }

        static TutorialItem OpenTabStep(string name, GameObject parent, GameObject tab, GameObject popup)
        {
            // Every open-tab step, including the education one, names its hand "JobHand".
            var step = TutorialStep<OpenTabTutorialItem>(name, parent, "JobHand");
            step.Tab = tab.GetComponent<TabNavigation>();
            step.Popup = popup.GetComponent<TabPopup>();
            return step;
        }

        static TutorialItem TapListStep(string name, GameObject parent, GameObject popup)
        {
            var step = TutorialStep<TapListItemTutorialItem>(name, parent, "Hand");
            // Needs a popup from ListPopup, whose ScrollView holds the ScrollRect.
            step.ScrollRect = popup.transform.FindChild("ScrollView").GetComponent<ScrollRect>();
            step.Popup = popup.GetComponent<TabPopup>();
            return step;
        }

        // ---- prefabs: never part of the scene, copied by the lists' Instantiate ----

        static T RowPrefab<T>(string name, string valueName) where T : Component
        {
            // Rows have no parent; each row nests Content with an icon, a localized DisplayName, a
            // value text named by valueName and a CheckmarkContainer/Checkmark.
            var row = Make(name, null);
            var rowContent = Make("Content", row, typeof(Image));
            Make("Icon", rowContent, typeof(Image));
            Make("DisplayName", rowContent, typeof(Text), typeof(LocalizedText));
            Make(valueName, rowContent, typeof(Text));
            Make("Checkmark", Make("CheckmarkContainer", rowContent, typeof(Image)), typeof(Image));
            var script = row.AddComponent<T>();
            // The whole row is the tap target and calls Tapped on its row script.
            Wire(row, script, "Tapped");
            return script;
        }

        static T LevelRowPrefab<T>(string name, string infoName) where T : Component
        {
            // Flatter than RowPrefab: there is no Content level, and the value text sits under the
            // named info container.
            var row = Make(name, null);
            Make("Image", Make("IconContainer", row), typeof(Image));
            Make("DisplayName", row, typeof(Text), typeof(LocalizedText));
            Make("Cost", row, typeof(Text));
            Make("Value", Make(infoName, row), typeof(Text));
            var script = row.AddComponent<T>();
            // Food and health rows call Consume when tapped rather than Tapped.
            Wire(row, script, "Consume");
            return script;
        }

        static FoodItem FoodItemPrefab() { return LevelRowPrefab<FoodItem>("FoodItem", "FoodInfoContainer"); }

        static HealthItem HealthItemPrefab() { return LevelRowPrefab<HealthItem>("HealthItem", "HealthInfoContainer"); }

        static Toast ToastPrefab()
        {
            // The toast prefab is a CanvasGroup root whose script is handed its Text child.
            var toast = Make("Toast", null, typeof(CanvasGroup));
            var script = toast.AddComponent<Toast>();
            script.TextLabel = Make("Text", toast, typeof(Text)).GetComponent<Text>();
            return script;
        }
    }
}
