/*
 * Drives the game through a headless host and checks the results: each test seeds saved
 * preferences, launches a fresh session, replays scripted taps, waits, typed input and quits
 * through Do, then inspects reported sounds, ads, analytics and achievements, scene text and
 * GameData state. The helpers at the top build the JSON and preference values that the game reads
 * on launch, so they are called inside the setup callback handed to LaunchAfterTutorial. Scene
 * objects are found by path through Session.Resolve, and labels are read through the statically
 * imported Text or the Session snapshot. Every test except the Spine timeline one ends by
 * requiring Engine.Errors to be empty, so a logged error fails a test even when its other checks
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Firebase.RemoteConfig;
using Host;
using SmartLocalization;
using Spine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.Fresh;

namespace Tests;

/// <summary>One test a job of JOBS.md, played through the host's scene by taps.</summary>
public class JobTests
{
    /// <summary>
    /// Paths resolved through At, which accepts short object paths as well as full ones such as
    /// Canvas/Container/Toasts; Board is the leaderboard id that leaderboard reports must contain.
    /// </summary>
    const string Board = "YOUR_LEADERBOARD_ID", Cash = "CurrencyIndicator/Amount", Age = "AgeIndicator", Work = "CurrentJobIndicator",
        Home = "CurrentAccomodationIndicator/AccomodationName", RentDays = "RemainingRentContainer/Value";

    /// <summary>
    /// Builds a JSON array of id objects, for example Ids("car", "limousine") gives
    /// [{"id":"car"},{"id":"limousine"}] and no arguments give []; ids are concatenated as they
    /// are, so they must be plain identifiers without quotes.
    /// </summary>
    static string Ids(params string[] ids) => "[" + string.Join(",", ids.Select(id => "{\"id\":\"" + id + "\"}")) + "]";

    /// <summary>
    /// Writes the accommodation save with parents always first in the unlocked list followed by the
    /// owned ids, for example Places("shared_room", 2) gives unlocked [{"id":"parents"}] and
    /// rent_state {"shared_room":{"remainingDays":2}}; the rented place is not added to the
    /// unlocked list, and with a null rent the state is {} and days is ignored.
    /// </summary>
    static void Places(string rent, int days, params string[] owned)
    {
        var rentState = rent == null ? "{}" : "{\"" + rent + "\":{\"remainingDays\":" + days + "}}";
        PlayerPrefs.SetString("accomodation", "{\"unlocked_items\":" + Ids(new[] { "parents" }.Concat(owned).ToArray()) + ",\"rent_state\":" + rentState + "}");
    }

    /// <summary>
    /// Sets the current job, records pop_bubbles followed by that job as previously held, and
    /// replaces the education list, which becomes [] when no education is given.
    /// </summary>
    static void Job(string job, params string[] education)
    {
        PlayerPrefs.SetString("job_current", job);
        PlayerPrefs.SetString("previous_jobs", Ids("pop_bubbles", job));
        PlayerPrefs.SetString("education_items", Ids(education));
    }

    static GameObject At(string path) => Session.Resolve(path);

    /// <summary>
    /// Assumes the object at the path carries a TabPopup, otherwise the State reads that follow
    /// fail.
    /// </summary>
    static TabPopup Tab(string path) => At(path).GetComponent<TabPopup>();

    /// <summary>
    /// Collects every Toast under the toast container in child order.
    /// </summary>
    static Toast[] Toasts() => At("Canvas/Container/Toasts").GetComponentsInChildren<Toast>();

    /// <summary>
    /// Takes the last toast in child order, so it must only be called after an action that shows
    /// one; Last throws on an empty sequence.
    /// </summary>
    static string ToastText() => Toasts().Last().TextLabel.text;

    static string[] Texts(params string[] paths) => paths.Select(Text).ToArray();

    /// <summary>
    /// Reads a health or food bar from the session snapshot, whose keys are full object paths with
    /// a " #fill" suffix; the value is a percentage string such as "25%".
    /// </summary>
    static string Fill(string bar) => Session.Snapshot()["Canvas/Container/ContentPanel/" + bar + "Indicator/Content/Fill #fill"];

    /// <summary>
    /// Seeds an end-game save: reading, university and mba, car and limousine, house and mansion
    /// besides parents with no rent, and an age of 800 days, which the win text shows as 2 years
    /// and 70 days (2 × 365 + 70).
    /// </summary>
    static void Ceo(string job)
    {
        Job(job, "reading", "university", "mba");
        PlayerPrefs.SetString("transport_items", Ids("car", "limousine"));
        Places(null, 0, "house", "mansion");
        PlayerPrefs.SetInt("char_age", 800);
    }

    [Fact]
    public void Job01_FirstLaunch()
    {
        // Starts from an empty save and launches without skipping the tutorial, so the checks
        // below see first-launch defaults.
        Fresh.Reset();
        Fresh.Launch();

        Assert.Contains("ad: banner shown at bottom", Engine.Reports);
        // The content container's bottom offset of 150 is checked alongside the banner report.
        Assert.Equal(150f, At("Canvas/Container").GetComponent<RectTransform>().offsetMin.y);
        Assert.Contains("analytics: session start", Engine.Reports);
        Assert.Contains("analytics: screen Main", Engine.Reports);
        Assert.Contains("play games: signed in", Engine.Reports);
        Assert.True(FirebaseRemoteConfig.GetValue("show_daily_app").BooleanValue);
        Assert.Equal(0, TutorialController.StepNo);
        Assert.True(At("TutorialPanel/CalloutTutorialItem1").activeSelf);
        // Starting values: $25 cash, age 0, score 0, the pop bubbles job paying $5 per tap, and no
        // rent.
        Assert.Equal(new[] { "$25", "0 years 0 days", "0", "Pop bubbles", "Living with parents", "$5" },
            Texts(Cash, Age, "ScoreIndicator", Work, Home, "JobButton/Content/Text"));
        Assert.Equal("pop_bubbles", At("JobButton/Content/Image").GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "25%", "50%" }, new[] { Fill("Health"), Fill("Food") });
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job02_WorkADay()
    {
        // Score is seeded at 0 so the +5 per working day shows as "5".
        var session = Fresh.LaunchAfterTutorial(() => PlayerPrefs.SetInt("char_score", 0));

        // One working day pays $5 (25 to 30), adds 5 to score and one day to age, and costs 5
        // health (25 to 20) and 5 food (50 to 45); the wait lets the animated cash label settle
        // before its text is read.
        var reports = Do(session, "tap JobButton", "wait 1");
        Assert.Contains("sound: work", reports);
        Assert.Contains("sound: coin_fall", reports);
        Assert.Equal(new[] { "$30", "5", "0 years 1 days" }, Texts(Cash, "ScoreIndicator", Age));
        Assert.Equal(20, GameData.Character.HealthLevel);
        Assert.Equal(45, GameData.Character.FoodLevel);

        // Four more days take health from 20 to 0 in steps of 5, leaving $50 and age 5.
        Do(session, "tap JobButton", "tap JobButton", "tap JobButton", "tap JobButton");
        Assert.Equal(0, GameData.Character.HealthLevel);
        // At zero health the tap is refused with an error sound, a toast, no pay and no day
        // passing.
        reports = Do(session, "tap JobButton");
        Assert.Contains("sound: error", reports);
        Assert.Equal("You are too tired to work. Get some rest!", ToastText());
        Assert.Equal(50f, GameData.Finance.CashBalance);
        Assert.Equal(5, GameData.Character.Age);

        // Health is restored and food emptied to reach the hunger refusal, which also leaves the
        // age at 5.
        GameData.Character.HealthLevel = 100;
        GameData.Character.FoodLevel = 0;
        reports = Do(session, "tap JobButton");
        Assert.Contains("sound: error", reports);
        Assert.Equal("You are too hungry to work. Eat something!", ToastText());
        Assert.Equal(5, GameData.Character.Age);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job03_DayStep()
    {
        var session = Fresh.LaunchAfterTutorial(() =>
        {
            // Dishwasher job with its reading requirement, a shared room with 2 days left, age 30,
            // no cash and $1200 in the bank.
            Job("wash_dishes", "reading");
            Places("shared_room", 2);
            PlayerPrefs.SetInt("char_age", 30);
            PlayerPrefs.SetFloat("cash_balance", 0f);
            PlayerPrefs.SetFloat("bank_balance", 1200f);
        });
        Assert.Equal("2 days left", Text(RentDays));

        // From the renewal test, 500 + pay − 150 = 374 gives the dishwasher $24 a day, so this
        // day's $25 is $24 pay plus $1 interest landing in cash, shown by the interest toast.
        Do(session, "tap JobButton");
        Assert.Equal("You received $1.00 of bank interest.", ToastText());
        Assert.Equal(25f, GameData.Finance.CashBalance);
        Assert.Equal(new[] { "1 days left", "0 years 31 days" }, Texts(RentDays, Age));

        // The rent expires with $25 cash, below the $150 shared-room rent, so the renewal fails:
        // the day's $24 still lands (25 to 49), the player moves back to parents, the job falls
        // back to street singer and the rent counter is hidden.
        var reports = Do(session, "tap JobButton");
        Assert.Equal("Not enough cash to renew the rent of Shared room.", ToastText());
        Assert.Contains("sound: error", reports);
        Assert.Equal(49f, GameData.Finance.CashBalance);
        Assert.Equal(new[] { "Street singer", "Living with parents" }, Texts(Work, Home));
        Assert.False(At("RemainingRentContainer").activeSelf);
        Assert.Equal("0 years 32 days", Text(Age));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job04_BuyFood()
    {
        var session = Fresh.LaunchAfterTutorial();

        // The first food item costs $5 (25 to 20), raises food from 50% to 75% and advances one
        // day.
        var reports = Do(session, "tap FoodButton", "tap FoodItem(Clone)[0]", "wait 1");
        Assert.Contains("sound: food", reports);
        Assert.Equal("$20", Text(Cash));
        Assert.Equal("75%", Fill("Food"));
        Assert.Equal("0 years 1 days", Text(Age));

        GameData.Character.FoodLevel = 100;
        // With food full the purchase is refused without charging or advancing the day.
        reports = Do(session, "tap FoodItem(Clone)[0]");
        Assert.Contains("sound: error", reports);
        Assert.Equal(20f, GameData.Finance.CashBalance);

        GameData.Character.FoodLevel = 50;
        // The third item costs more than the $20 left, so the refusal leaves food and age
        // unchanged.
        reports = Do(session, "tap FoodItem(Clone)[2]");
        Assert.Contains("sound: error", reports);
        Assert.Equal("Not enough cash!", ToastText());
        Assert.Equal(50, GameData.Character.FoodLevel);
        Assert.Equal(1, GameData.Character.Age);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job05_BuyHealth()
    {
        var session = Fresh.LaunchAfterTutorial();

        // The first health item costs $5 and raises health from 25% to 50%, also advancing one
        // day.
        var reports = Do(session, "tap HealthButton", "tap HealthItem(Clone)[0]", "wait 1");
        Assert.Contains("sound: health", reports);
        Assert.Equal("$20", Text(Cash));
        Assert.Equal("50%", Fill("Health"));
        Assert.Equal(1, GameData.Character.Age);

        // The fifth item is unaffordable at $20.
        Do(session, "tap HealthItem(Clone)[4]");
        Assert.Equal("Not enough cash!", ToastText());
        // With health full the purchase is refused, leaving cash and age unchanged.
        GameData.Character.HealthLevel = 100;
        reports = Do(session, "tap HealthItem(Clone)[0]");
        Assert.Contains("sound: error", reports);
        Assert.Equal(20f, GameData.Finance.CashBalance);
        Assert.Equal(1, GameData.Character.Age);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job06_BuyEducation()
    {
        var session = Fresh.LaunchAfterTutorial(() => PlayerPrefs.SetFloat("cash_balance", 100f));

        // The reading course costs $40 (100 to 60) and is unlocked at once.
        var reports = Do(session, "tap EducationTab", "tap EducationItem(Clone)[0]");
        Assert.Contains("sound: unlock", reports);
        Assert.Equal("Unlocked: Reading course", ToastText());
        Assert.Equal(60f, GameData.Finance.CashBalance);
        Assert.True(GameData.Education.IsUnlocked("reading"));
        // Bought items are marked by a checkmark container scaled to 1 on x; unbought ones stay at
        // 0.
        Assert.Equal(1f, At("EducationItem(Clone)[0]/Content/CheckmarkContainer").transform.localScale.x);
        Assert.Equal(0f, At("EducationItem(Clone)[1]/Content/CheckmarkContainer").transform.localScale.x);

        // High school costs more than the remaining $60, so nothing is charged or unlocked.
        reports = Do(session, "tap EducationItem(Clone)[1]");
        Assert.Contains("sound: error", reports);
        Assert.Equal("Not enough cash!", ToastText());
        Assert.False(GameData.Education.IsUnlocked("high_school"));
        Assert.Equal(60f, GameData.Finance.CashBalance);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job07_BuyTransport()
    {
        var session = Fresh.LaunchAfterTutorial(() => PlayerPrefs.SetFloat("cash_balance", 200f));

        // The motorbike needs driving school, and the refusal toast lists each missing requirement
        // in rich-text markup.
        var reports = Do(session, "tap TransportTab", "tap TransportItem(Clone)[1]");
        Assert.Contains("sound: error", reports);
        Assert.Equal("You still need:\n<color=#ffffffc8>• <size=32>Driving school (education)</size></color>", ToastText());
        Assert.Equal(200f, GameData.Finance.CashBalance);

        // The bicycle costs $150, leaving $50 of the $200.
        reports = Do(session, "tap TransportItem(Clone)[0]");
        Assert.Contains("sound: unlock", reports);
        Assert.Equal("Unlocked: Bicycle", ToastText());
        Assert.Equal(50f, GameData.Finance.CashBalance);
        Assert.Equal(1f, At("TransportItem(Clone)[0]/Content/CheckmarkContainer").transform.localScale.x);

        // Unlocking driving school directly through GameData removes the requirement, so the next
        // refusal is about cash instead.
        GameData.Education.Unlock("driving_school");
        Do(session, "tap TransportItem(Clone)[1]");
        Assert.Equal("Not enough cash!", ToastText());
        Assert.False(GameData.Transport.IsUnlocked("motorbike"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job08_Accommodation()
    {
        var session = Fresh.LaunchAfterTutorial(() => PlayerPrefs.SetFloat("cash_balance", 200f));

        // The shared room is rented rather than bought: $150 for 30 days, leaving $50.
        var reports = Do(session, "tap AccomodationTab", "tap AccomodationItem(Clone)[1]");
        Assert.Contains("sound: rent", reports);
        Assert.Equal("Rent paid for Shared room: 30 days.", ToastText());
        Assert.Equal(50f, GameData.Finance.CashBalance);
        Assert.Equal(30, GameData.Accomodation.RentRemaining("shared_room"));
        var row = At("AccomodationItem(Clone)[1]/Content");
        // A rented row is tinted, checked on its green and red channels to three decimals, and its
        // rent progress bar is shown full.
        Assert.Equal(219 / 255f, row.GetComponent<Image>().color.g, 3);
        Assert.Equal(141 / 255f, row.GetComponent<Image>().color.r, 3);
        Assert.True(At("AccomodationItem(Clone)[1]/Content/RentProgress").activeSelf);
        Assert.Equal(1f, At("AccomodationItem(Clone)[1]/Content/RentProgress/Fill").GetComponent<Image>().fillAmount);

        // A second rent while days remain is refused; the apartment at index 2 is unaffordable at
        // $50.
        reports = Do(session, "tap AccomodationItem(Clone)[1]");
        Assert.Contains("sound: error", reports);
        Assert.Equal("The rent is already paid.", ToastText());
        Do(session, "tap AccomodationItem(Clone)[2]");
        Assert.Equal("Not enough cash!", ToastText());
        Assert.Equal(50f, GameData.Finance.CashBalance);

        GameData.Finance.CashBalance = 60000f;
        // The house costs $30000 and is bought outright; the second tap on it plays no second
        // unlock sound, and the home label switches to House.
        reports = Do(session, "tap AccomodationItem(Clone)[3]", "tap AccomodationItem(Clone)[3]");
        Assert.Single(reports, "sound: unlock");
        Assert.Equal("Unlocked: House", ToastText());
        Assert.Equal(30000f, GameData.Finance.CashBalance);
        Assert.Equal("House", Text(Home));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job09_ChooseJob()
    {
        // Forces interstitials on with a zero interval through the remote config override, which
        // the finally block clears so later tests run without it.
        Environment.SetEnvironmentVariable("REMOTE_CONFIG", "{\"show_interstitials\":true,\"show_interstitials_interval\":0}");
        try
        {
            var session = Fresh.LaunchAfterTutorial(() => PlayerPrefs.SetString("education_items", Ids("reading")));
            // Polls for up to two seconds until the remote value arrives; if it never does, the
            // loop ends on time and the interstitial check below fails instead.
            var clock = Stopwatch.StartNew();
            while (!FirebaseRemoteConfig.GetValue("show_interstitials").BooleanValue && clock.ElapsedMilliseconds < 2000) System.Threading.Thread.Sleep(10);

            // The third job needs a bicycle, so it is refused and the current job stays
            // pop_bubbles.
            var reports = Do(session, "tap JobTab", "tap JobItem(Clone)[2]");
            Assert.Contains("sound: error", reports);
            Assert.Equal("You still need:\n<color=#ffffffc8>• <size=32>Bicycle (transport)</size></color>", ToastText());
            Assert.Equal("pop_bubbles", GameData.Job.GetCurrent());

            // Choosing street singer closes the job list, shows the new-job popup, unlocks its
            // achievement and sets the button pay to $10.
            reports = Do(session, "tap JobItem(Clone)[1]");
            Assert.Equal(TabPopup.PopupState.Closed, Tab("JobPopup").State);
            Assert.True(At("NewJobPopup").activeSelf);
            Assert.Equal("Street singer", Text("NewJobPopup/Content/JobPanel/Container/JobText"));
            Assert.Equal("sing", At("NewJobPopup/Content/JobPanel/Container/JobIcon").GetComponent<Image>().sprite.name);
            Assert.Contains("sound: new_job", reports);
            Assert.Contains("achievement: achievement_sing 100%", reports);
            Assert.Equal("Street singer", Text(Work));
            Assert.Equal("$10", Text("JobButton/Content/Text"));

            // The new-job popup closes by itself within two seconds, and with a zero interval the
            // interstitial shows then.
            reports = Do(session, "wait 2");
            Assert.False(At("NewJobPopup").activeSelf);
            Assert.Contains("ad: interstitial shown", reports);

            // Switching back to pop bubbles changes the job without the new-job popup or its
            // sound.
            reports = Do(session, "tap JobTab", "tap JobItem(Clone)[0]");
            Assert.Equal("Pop bubbles", Text(Work));
            Assert.False(At("NewJobPopup").activeSelf);
            Assert.DoesNotContain("sound: new_job", reports);

            // Shows the new-job popup for a job id that is not in the list; it must still close on
            // its own within three seconds without logging errors.
            PlayerPrefs.SetString("job_current", "unlisted_job");
            At("NewJobPopup").GetComponent<Popup>().Show();
            Do(session, "wait 3");
            Assert.False(At("NewJobPopup").activeSelf);
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG", null);
        }
    }

    [Fact]
    public void Job10_Win()
    {
        // The saved job is director, one step below the end, so the win has to come from choosing
        // the last job.
        var session = Fresh.LaunchAfterTutorial(() => Ceo("director"));
        Assert.False(At("GameOverWonPopup").activeSelf);

        // Choosing the eleventh job wins: the completion text shows the 800 seeded days as 2 years
        // and 70 days, and the leaderboard receives 800.
        var reports = Do(session, "tap JobTab", "tap JobItem(Clone)[10]", "wait 2");
        Assert.True(At("GameOverWonPopup").activeSelf);
        Assert.Equal("You became a company CEO in 2 years and 70 days!", Text("GameOverWonPopup/Content/CompletionTimeText"));
        Assert.Contains("leaderboard: " + Board + " score 800", reports);
        Assert.Contains("analytics: event game_over/won", reports);

        // Play again resets to the first launch values, clearing education and leaving only
        // parents unlocked.
        Do(session, "tap PlayAgainButton", "wait 1");
        Assert.False(At("GameOverWonPopup").activeSelf);
        Assert.Equal(new[] { "Pop bubbles", "$25", "0 years 0 days" }, Texts(Work, Cash, Age));
        Assert.Empty(GameData.Education.UnlockedList);
        Assert.Equal(new[] { "parents" }, GameData.Accomodation.UnlockedList);

        // A save that already holds company_ceo shows the win popup right at launch.
        Fresh.LaunchAfterTutorial(() => Ceo("company_ceo"));
        Assert.True(At("GameOverWonPopup").activeSelf);
        Assert.Equal("You became a company CEO in 2 years and 70 days!", Text("GameOverWonPopup/Content/CompletionTimeText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job11_Bank()
    {
        var session = Fresh.LaunchAfterTutorial(() => PlayerPrefs.SetFloat("cash_balance", 500f));

        Do(session, "tap FinanceTab");
        // Opening the deposit row turns its button into Confirm and fades in its input panel.
        Assert.Equal("2.5% interest every 30 days", Text("InterestHeadingValue"));
        Assert.Equal("Deposit", Text("DepositItem/CtaButton/Text"));
        Do(session, "tap DepositItem/CtaButton");
        Assert.Equal("Confirm", Text("DepositItem/CtaButton/Text"));
        Assert.Equal(1f, At("DepositItem/InputPanel").GetComponent<CanvasGroup>().alpha);

        // Depositing 200 of 500 moves it to the bank and collapses the row again.
        var reports = Do(session, "type DepositItem/InputPanel/InputField 200", "tap DepositItem/CtaButton");
        Assert.Contains("sound: finance", reports);
        Assert.Equal(200f, GameData.Finance.BankBalance);
        Assert.Equal(300f, GameData.Finance.CashBalance);
        Assert.Equal("Deposit", Text("DepositItem/CtaButton/Text"));

        // A deposit of 9999 is capped at the 300 cash on hand, giving bank 500 and cash 0.
        Do(session, "tap DepositItem/CtaButton", "type DepositItem/InputPanel/InputField 9999", "tap DepositItem/CtaButton");
        Assert.Equal(500f, GameData.Finance.BankBalance);
        Assert.Equal(0f, GameData.Finance.CashBalance);

        // Opening the withdrawal row collapses the deposit row, so only one row is expanded at a
        // time.
        Do(session, "tap DepositItem/CtaButton", "tap WithdrawalItem/CtaButton");
        Assert.Equal(FinanceItem.ItemState.Collapsed, At("DepositItem").GetComponent<FinanceItem>().State);
        // Non-numeric input moves nothing.
        Do(session, "type WithdrawalItem/InputPanel/InputField abc", "tap WithdrawalItem/CtaButton");
        Assert.Equal(500f, GameData.Finance.BankBalance);
        // Withdrawing 120 leaves 380 in the bank; the wait lets the animated cash label reach
        // $120.
        Do(session, "tap WithdrawalItem/CtaButton", "type WithdrawalItem/InputPanel/InputField 120", "tap WithdrawalItem/CtaButton", "wait 1");
        Assert.Equal(380f, GameData.Finance.BankBalance);
        Assert.Equal("$120", Text(Cash));
        Assert.Equal("$380", Text("WithdrawalItem/Amount"));

        // Reopening the finance tab collapses an expanded row.
        Do(session, "tap WithdrawalItem/CtaButton", "tap FinanceTab");
        Assert.Equal(FinanceItem.ItemState.Collapsed, At("WithdrawalItem").GetComponent<FinanceItem>().State);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job12_RentRenewal()
    {
        Action save = () =>
        {
            Job("wash_dishes", "reading");
            // One day of rent is left, so the next working day ends it.
            Places("shared_room", 1);
            PlayerPrefs.SetFloat("cash_balance", 500f);
        };
        var session = Fresh.LaunchAfterTutorial(save);
        Do(session, "tap JobButton");
        Assert.True(At("RenewRentPopup").activeSelf);
        Assert.Equal("The rent of <size=50><i>\"Shared room\"</i></size> ends today. Renew it for another 30 days?", Text("RenewRentPopup/Content/BodyText"));

        // Renewing costs $150 after the day's $24 pay: 500 + 24 − 150 = 374, with the counter back
        // at 30 days and the dishwasher job kept.
        var reports = Do(session, "tap RenewButton");
        Assert.Contains("sound: rent", reports);
        Assert.False(At("RenewRentPopup").activeSelf);
        Assert.Equal(374f, GameData.Finance.CashBalance);
        Assert.Equal("30 days left", Text(RentDays));
        Assert.Equal("Dishwasher", Text(Work));

        session = Fresh.LaunchAfterTutorial(save);
        // Closing the popup instead declines the renewal: cash keeps 500 + 24 = 524, the player
        // leaves the room and the job drops to street singer with a toast.
        Do(session, "tap JobButton", "tap RenewRentPopup/Content/CloseButton");
        Assert.False(At("RenewRentPopup").activeSelf);
        Assert.Equal(524f, GameData.Finance.CashBalance);
        Assert.Equal("Street singer", Text(Work));
        Assert.Equal("Your job is now Street singer.", ToastText());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job13_Tabs()
    {
        var session = Fresh.LaunchAfterTutorial();
        var backdrop = At("Canvas/Container/ContentPanel/Popups").GetComponent<Image>();

        // An open tab is highlighted, and the shared backdrop darkens to alpha 0.7 and catches
        // taps.
        Do(session, "tap JobTab");
        Assert.Equal(TabPopup.PopupState.Open, Tab("JobPopup").State);
        Assert.Equal(TabNavigation.HighlightColor.g, At("JobTab").GetComponent<Image>().color.g);
        Assert.Equal(0.7f, backdrop.color.a, 3);
        Assert.True(backdrop.raycastTarget);

        // Switching tabs closes the previous popup and clears its tab's highlight.
        Do(session, "tap EducationTab");
        Assert.Equal(TabPopup.PopupState.Open, Tab("EducationPopup").State);
        Assert.False(At("JobPopup").activeSelf);
        Assert.Equal(1f, At("JobTab").GetComponent<Image>().color.g);
        // Tapping the open tab closes it and clears the backdrop.
        Do(session, "tap EducationTab");
        Assert.False(At("EducationPopup").activeSelf);
        Assert.Equal(0f, backdrop.color.a, 3);
        Assert.False(backdrop.raycastTarget);
        // Three taps land without frames in between; after the wait the popup ends open, as an odd
        // number of toggles should leave it.
        Engine.Tap(At("EducationTab").GetComponent<Button>());
        Engine.Tap(At("EducationTab").GetComponent<Button>());
        Engine.Tap(At("EducationTab").GetComponent<Button>());
        Do(session, "wait 1");
        Assert.True(At("EducationPopup").activeSelf);
        Do(session, "tap EducationTab");

        // Health and food popups replace each other, and a work tap closes an open popup while
        // still working.
        Do(session, "tap HealthButton", "tap FoodButton");
        Assert.False(At("HealthPopup").activeSelf);
        Assert.Equal(TabPopup.PopupState.Open, Tab("FoodPopup").State);
        var reports = Do(session, "tap JobButton");
        Assert.False(At("FoodPopup").activeSelf);
        Assert.Contains("sound: work", reports);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job14_Tutorial()
    {
        Fresh.Reset();
        var saveFile = PlayerPrefs.FilePath;
        var session = Fresh.Launch();
        // The leaderboard button stays hidden until the tutorial ends.
        var leaderboard = At("LeaderboardButton").GetComponent<CanvasGroup>();
        Assert.Equal(0f, leaderboard.alpha);

        // At step 0 the work button does not pay.
        Do(session, "tap JobButton");
        Assert.Equal(25f, GameData.Finance.CashBalance);
        Do(session, "tap TutorialPanel/NextButton", "tap TutorialPanel/NextButton", "tap TutorialPanel/NextButton");
        Assert.Equal(3, TutorialController.StepNo);
        Assert.True(At("TutorialPanel/WorkTutorialItem").activeSelf);
        // During the tutorial, taps outside the current step open no popup.
        Do(session, "tap HealthButton", "tap JobTab");
        Assert.Equal(TabPopup.PopupState.Closed, Tab("HealthPopup").State);
        Assert.Equal(TabPopup.PopupState.Closed, Tab("JobPopup").State);

        // Five working days earn $25 (25 to 50) and bring health to 0, reaching step 4.
        Do(session, "tap JobButton", "tap JobButton", "tap JobButton", "tap JobButton", "tap JobButton");
        Assert.Equal(4, TutorialController.StepNo);
        // Health is at 0, so the work tap does not pay, and the second health item is refused,
        // keeping cash at 50.
        Do(session, "tap JobButton", "tap HealthButton", "tap HealthItem(Clone)[1]");
        Assert.Equal(0, GameData.Character.HealthLevel);
        Assert.Equal(50f, GameData.Finance.CashBalance);
        // Two $5 health items (50 to 40) reach step 5 and close the health popup.
        Do(session, "tap HealthItem(Clone)[0]", "tap HealthItem(Clone)[0]");
        Assert.Equal(5, TutorialController.StepNo);
        Assert.Equal(TabPopup.PopupState.Closed, Tab("HealthPopup").State);
        // A $5 food item (40 to 35) reaches step 6, and three $5 days (35 to 50) reach step 7.
        Do(session, "tap FoodButton", "tap FoodItem(Clone)[0]");
        Assert.Equal(6, TutorialController.StepNo);
        Do(session, "tap JobButton", "tap JobButton", "tap JobButton");
        Assert.Equal(7, TutorialController.StepNo);

        Do(session, "tap JobTab");
        Assert.Equal(8, TutorialController.StepNo);
        // Choosing the current job does not advance the step; the refused street singer choice
        // does.
        Do(session, "tap JobItem(Clone)[0]");
        Assert.Equal(8, TutorialController.StepNo);
        var reports = Do(session, "tap JobItem(Clone)[1]");
        Assert.Contains("sound: error", reports);
        Assert.Equal(9, TutorialController.StepNo);
        // Tapping an item other than reading still advances to step 10; buying the $40 reading
        // course (50 to 10) advances to 11.
        Do(session, "tap EducationTab", "tap EducationItem(Clone)[1]");
        Assert.Equal(10, TutorialController.StepNo);
        Do(session, "tap EducationItem(Clone)[0]");
        Assert.Equal(11, TutorialController.StepNo);
        // Choosing street singer ends the tutorial with $10 left.
        Do(session, "tap JobTab", "tap JobItem(Clone)[1]", "wait 1");

        Assert.False(TutorialController.IsRunning);
        Assert.False(At("TutorialPanel").activeSelf);
        Assert.Equal(1f, leaderboard.alpha);
        Assert.Equal("Street singer", Text(Work));
        Assert.Equal(10f, GameData.Finance.CashBalance);
        foreach (var button in new[] { "JobButton", "HealthButton", "FoodButton", "JobTab", "EducationTab", "TransportTab", "AccomodationTab", "FinanceTab" })
        {
            Assert.True(At(button).GetComponent<Button>().interactable, button);
        }
        Assert.Empty(Engine.Errors);

        // Relaunching from the same preferences file must not restart the tutorial.
        Fresh.Reset(saveFile);
        Fresh.Launch();
        Assert.False(At("TutorialPanel").activeSelf);
        Assert.False(TutorialController.IsRunning);
        Assert.Equal(new[] { "$10", "Street singer" }, Texts(Cash, Work));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job15_AgeProgressTap()
    {
        var session = Fresh.LaunchAfterTutorial();

        // The working span is 60 years; after one day the toast counts 59 years and 364 days,
        // which uses 365-day years.
        Do(session, "tap AgeProgressIndicator");
        Assert.Equal("60 years of work remaining", ToastText());
        Do(session, "tap JobButton", "tap AgeProgressIndicator");
        Assert.Equal("59 years and 364 days of work remaining", ToastText());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job16_CharacterTap()
    {
        var session = Fresh.LaunchAfterTutorial();
        // Jump animations play on track 2 of the character's Spine animation state.
        var state = At("Character").GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState;

        var reports = Do(session, "tap Character");
        Assert.Contains("sound: jump", reports);
        Assert.Equal("jump", state.Tracks.Items[2].Animation.Name);
        // Of these two taps only one produces a jump sound.
        reports = Do(session, "tap Character", "wait 1", "tap Character");
        Assert.Single(reports, "sound: jump");
        Assert.Equal("jump", state.Tracks.Items[2].Animation.Name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job17_Leaderboard()
    {
        var session = Fresh.LaunchAfterTutorial();

        var reports = Do(session, "tap LeaderboardButton");
        Assert.Contains("leaderboard: " + Board + " shown, no scores", reports);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job18_Review()
    {
        // The review button is checked with an end-game save.
        var session = Fresh.LaunchAfterTutorial(() => Ceo("company_ceo"));

        var reports = Do(session, "tap ReviewButton");
        Assert.Contains(reports, r => r.StartsWith("url: https://play.google.com/store/apps/details?id="));
        Assert.Contains("analytics: event click/review", reports);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job19_RewardedVideo()
    {
        var session = Fresh.LaunchAfterTutorial();

        // Tapping the cash indicator opens the popup with the watch-video panel rather than the
        // no-job one.
        Do(session, "tap CurrencyIndicator");
        Assert.True(At("CurrencyJobPopup").activeSelf);
        Assert.True(At("WatchVideoPanel").activeSelf);
        Assert.False(At("NoJobPanel").activeSelf);

        // The rewarded video adds $100, taking cash from 25 to 125.
        var reports = Do(session, "tap WatchVideoButton", "wait 1");
        Assert.Contains("ad: rewarded video watched (job)", reports);
        Assert.Equal(125f, GameData.Finance.CashBalance);
        Assert.Equal("$125", Text(Cash));
        // Closing and reopening in the same frame must leave the popup open after the wait.
        Engine.Tap(At("CurrencyJobPopup/Content/CloseButton").GetComponent<Button>());
        Engine.Tap(At("CurrencyIndicator").GetComponent<Button>());
        Do(session, "wait 1");
        Assert.True(At("CurrencyJobPopup").activeSelf);
        Do(session, "tap CurrencyJobPopup/Content/CloseButton");
        Assert.False(At("CurrencyJobPopup").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job20_DailyAppPromo()
    {
        // Binds port 0 to get a free loopback port, then releases it so the offer wall server can
        // listen there.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var url = "http://127.0.0.1:" + port + "/offerwall";
        // Keeps the previous OFFERWALL_URL so the finally block can restore it after stopping the
        // server.
        var before = Environment.GetEnvironmentVariable("OFFERWALL_URL");
        OfferWall.OfferWallServer.Start(url);
        Environment.SetEnvironmentVariable("OFFERWALL_URL", url);
        try
        {
            var session = Fresh.LaunchAfterTutorial();
            var button = At("AppNext/SecondContainer").GetComponent<CanvasGroup>();
            Assert.Equal(0f, button.alpha);

            // After eleven seconds the promo button has faded in with a sound and the server has
            // been queried.
            var reports = Do(session, "wait 11");
            Assert.Equal(1f, button.alpha);
            Assert.Contains("sound: appear", reports);
            Assert.True(OfferWall.OfferWallServer.RequestCount > 0);

            reports = Do(session, "tap AppNext/SecondContainer/Button");
            Assert.Contains("url: https://example.com/apps/pocket-greenhouse", reports);

            var panel = At("AppNext").GetComponent<CanvasGroup>();
            // An open popup dims the promo panel to 0.1, and closing it restores 1.
            Do(session, "tap HealthButton");
            Assert.Equal(0.1f, panel.alpha, 3);
            Do(session, "tap HealthButton");
            Assert.Equal(1f, panel.alpha, 3);
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            OfferWall.OfferWallServer.Stop();
            Environment.SetEnvironmentVariable("OFFERWALL_URL", before);
        }
    }

    [Fact]
    public void Job21_Analytics()
    {
        var session = Fresh.LaunchAfterTutorial(() => PlayerPrefs.SetFloat("cash_balance", 100f));

        // The quit step ends the session, so the hit list closes with session stop.
        Do(session, "tap EducationTab", "tap EducationItem(Clone)[0]", "tap JobTab", "tap JobItem(Clone)[1]", "wait 2",
           "tap FinanceTab", "tap DepositItem/CtaButton", "type DepositItem/InputPanel/InputField 10", "tap DepositItem/CtaButton", "quit");
        var hits = At("Game").GetComponent<GoogleAnalyticsV4>().Hits;
        // Hits are checked in order, only one per action: reading unlock, new job, deposit.
        Assert.Equal(new[] { "session start", "screen Main", "event education/unlock/reading", "event new_job/sing", "event finance/deposit", "session stop" }, hits);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job22_Localization()
    {
        var session = Fresh.LaunchAfterTutorial();

        Do(session, "tap AccomodationTab");
        Assert.Equal("Shared room", Text("AccomodationItem(Clone)[1]/Content/DisplayName"));
        // Costs are localized with rich-text size tags, and free places show Free.
        Assert.Equal("$150<size=28>/month</size>", Text("AccomodationItem(Clone)[1]/Content/Cost"));
        Assert.Equal("Free", Text("AccomodationItem(Clone)[0]/Content/Cost"));
        Do(session, "tap FoodButton");
        Assert.Equal("Leftovers from the bin", Text("FoodItem(Clone)[0]/DisplayName"));
        Do(session, "tap JobTab", "tap JobItem(Clone)[1]");
        Assert.Equal("Street singer", Text("JobItem(Clone)[1]/Content/DisplayName"));
        Assert.Equal("You still need:\n<color=#ffffffc8>• <size=32>Reading course (education)</size></color>", ToastText());
        // No label may still show an unresolved key marker.
        Assert.DoesNotContain(Session.Snapshot().Values, text => text.Contains("INSERT_KEY_HERE") || text.Contains("Item."));

        // Changing the language reapplies the localized text and overwrites a label changed by
        // hand.
        At("JobItem(Clone)[1]/Content/DisplayName").GetComponent<Text>().text = "changed";
        LanguageManager.Instance.ChangeLanguage(new SmartCultureInfo("en"));
        Assert.Equal("Street singer", Text("JobItem(Clone)[1]/Content/DisplayName"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job23_Indicators()
    {
        var session = Fresh.LaunchAfterTutorial(() =>
        {
            // Age 364 means one working day makes it exactly 1 year 0 days.
            PlayerPrefs.SetInt("char_age", 364);
            PlayerPrefs.SetInt("char_score", 1234);
            PlayerPrefs.SetFloat("bank_balance", 10000f);
        });
        Assert.Equal("1,234", Text("ScoreIndicator"));

        Do(session, "tap JobButton");
        // Score labels use thousands separators, 1234 + 5 = 1239.
        Assert.Equal(new[] { "1 years 0 days", "1,239" }, Texts(Age, "ScoreIndicator"));
        var fill = At("HealthIndicator/Content/Fill").GetComponent<Image>();
        // Health drops from 25% to 20% and then 15%, and the bar's color is checked at each.
        Assert.Equal(0.2f, fill.fillAmount, 3);
        Assert.Equal(0.8588235f, fill.color.g, 3);
        Do(session, "tap JobButton");
        Assert.Equal(0.15f, fill.fillAmount, 3);
        Assert.Equal(1f, fill.color.r, 3);
        Assert.Equal(0.2784314f, fill.color.g, 3);
        var icon = At("HealthIndicator/Content/Icon").transform;
        // Samples the health icon's scale six times 0.07 seconds apart; at least one sample must
        // differ from 1 by more than 0.01.
        var scales = Enumerable.Range(0, 6).Select(i => { Do(session, "wait 0.07"); return icon.localScale.x; }).ToList();
        Assert.Contains(scales, scale => Math.Abs(scale - 1f) > 0.01f);

        // Withdrawing 10000 adds to the $35 earned (25 + 5 + 5), but the label animates and only
        // shows $10,035 after the wait.
        Do(session, "tap FinanceTab", "tap WithdrawalItem/CtaButton", "type WithdrawalItem/InputPanel/InputField 10000", "tap WithdrawalItem/CtaButton");
        Assert.NotEqual("$10,035", Text(Cash));
        Do(session, "wait 1");
        Assert.Equal("$10,035", Text(Cash));

        // Renting the apartment updates the home label, rent counter and home icon.
        Do(session, "tap AccomodationTab", "tap AccomodationItem(Clone)[2]", "wait 1");
        Assert.Equal(new[] { "Apartment", "30 days left" }, Texts(Home, RentDays));
        Assert.Equal("apartment", At("AccomodationIcon").GetComponent<Image>().sprite.name);

        Do(session, "tap TransportTab", "tap EducationTab", "tap JobTab");
        var ageFill = At("AgeProgressIndicator/ProgressBar/Fill").GetComponent<Image>();
        var ageFillAtUnload = ageFill.fillAmount;
        // After unloading, every GameData setter is driven once; the age bar must keep its value
        // and no errors may be logged by listeners of destroyed objects.
        Engine.Unload();
        GameData.Character.Age++;
        Assert.Equal(ageFillAtUnload, ageFill.fillAmount);
        GameData.Character.Score++;
        GameData.Character.FoodLevel = 5;
        GameData.Character.HealthLevel = 90;
        GameData.Finance.CashBalance = 1f;
        GameData.Finance.BankBalance = 2f;
        GameData.Accomodation.Unlock("house");
        GameData.Accomodation.StartRent("shared_room", 30);
        GameData.Transport.Unlock("bicycle");
        GameData.Education.Unlock("reading");
        GameData.Job.SetCurrent("sing");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job24_Toasts()
    {
        var session = Fresh.LaunchAfterTutorial(() =>
        {
            // Same age and bank as the day-step test but with the default $5 job, so one day gives
            // 0 + 5 + 1 = 6.
            Places("shared_room", 1);
            PlayerPrefs.SetInt("char_age", 30);
            PlayerPrefs.SetFloat("cash_balance", 0f);
            PlayerPrefs.SetFloat("bank_balance", 1200f);
        });

        Do(session, "tap JobButton");
        Assert.Equal(6f, GameData.Finance.CashBalance);
        // Only the rent toast remains; the interest toast from the same day has been replaced.
        Assert.Equal(new[] { "Not enough cash to renew the rent of Shared room." }, Toasts().Select(t => t.TextLabel.text));

        Do(session, "tap AgeProgressIndicator");
        var toast = Assert.Single(Toasts());
        // Age 31 leaves 60 × 365 − 31 = 21869 days, which is 59 years and 334 days.
        Assert.Equal("59 years and 334 days of work remaining", toast.TextLabel.text);
        var label = toast.TextLabel.GetComponent<RectTransform>();
        var size = toast.GetComponent<RectTransform>().sizeDelta;
        // A toast is sized to its label's preferred size plus 60 on each axis.
        Assert.Equal(LayoutUtility.GetPreferredWidth(label) + 60f, size.x);
        Assert.Equal(LayoutUtility.GetPreferredHeight(label) + 60f, size.y);

        // The multi-line requirement toast is left-aligned and taller than the one-line toast, and
        // toasts are gone after three seconds.
        Do(session, "tap JobTab", "tap JobItem(Clone)[1]");
        toast = Assert.Single(Toasts());
        Assert.Equal(TextAnchor.UpperLeft, toast.TextLabel.alignment);
        Assert.True(toast.GetComponent<RectTransform>().sizeDelta.y > size.y);
        Do(session, "wait 3");
        Assert.Empty(Toasts());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job25_LayoutHelpers()
    {
        var session = Fresh.LaunchAfterTutorial();

        var scaler = At("Canvas").GetComponent<CanvasScaler>();
        // Each match value is checked after a short wait so the scaler update has run for the new
        // screen size.
        Assert.Equal(0.1875f, scaler.matchWidthOrHeight, 0.0001f);
        Screen.width = 1536;
        Screen.height = 2048;
        Do(session, "wait 0.1");
        Assert.Equal(0.75f, scaler.matchWidthOrHeight, 0.0001f);
        Screen.width = 900;
        Do(session, "wait 0.1");
        Assert.Equal(0f, scaler.matchWidthOrHeight);

        Assert.Equal(29, At("EventSystem").GetComponent<EventSystem>().pixelDragThreshold);

        // Coin particles sit one unit below the job button and follow it on both axes after a
        // move.
        var coins = At("CoinParticles");
        Assert.Equal(-4f, coins.transform.position.y, 3);
        // Start lifetime is bounded by 6 and then 9 times a factor between 0.112 and 0.116 for the
        // two button positions.
        Assert.InRange(coins.GetComponent<ParticleSystem>().main.startLifetime, 6 * 0.112f, 6 * 0.116f);
        At("JobButton").transform.localPosition = new Vector3(1, -6, 0);
        Do(session, "wait 0.1");
        Assert.Equal(-7f, coins.transform.position.y, 3);
        Assert.Equal(1f, coins.transform.position.x, 3);
        Assert.InRange(coins.GetComponent<ParticleSystem>().main.startLifetime, 9 * 0.112f, 9 * 0.116f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job26_SaveAndResume()
    {
        var session = Fresh.LaunchAfterTutorial(() => PlayerPrefs.SetFloat("cash_balance", 500f));
        var saveFile = PlayerPrefs.FilePath;
        Do(session, "tap EducationTab", "tap EducationItem(Clone)[0]", "tap JobTab", "tap JobItem(Clone)[1]", "wait 2",
           "tap AccomodationTab", "tap AccomodationItem(Clone)[1]", "tap JobButton");
        // Cash after the session: 500 − 40 reading − 150 rent + 10 from one street singer day =
        // 320.
        session.Execute("quit");
        Assert.Equal(320f, GameData.Finance.CashBalance);

        // The relaunch from the saved file must restore values, rent counted down one day to 29,
        // education and the earned achievement, without the tutorial.
        Fresh.Reset(saveFile);
        Fresh.Launch();
        Assert.Equal(new[] { "$320", "0 years 1 days", "Street singer", "Shared room", "29 days left" }, Texts(Cash, Age, Work, Home, RentDays));
        Assert.True(GameData.Education.IsUnlocked("reading"));
        Assert.False(At("TutorialPanel").activeSelf);
        Assert.Contains("achievement: achievement_sing 100%", Engine.Reports);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job27_SpineTimelines()
    {
        // The bone's setup pose is scale 2 by 1 and shear 10 by 0; both timelines have keys at
        // times 1 and 2.
        var data = new BoneData("arm") { scaleX = 2, scaleY = 1, shearX = 10 };
        var skeleton = new Skeleton(new BoneData("root"), data);
        var bone = skeleton.bones.Items[1];
        var scale = new ScaleTimeline(2) { boneIndex = 1 };
        scale.SetFrame(0, 1f, 1.5f, 1f);
        scale.SetFrame(1, 2f, 3f, 2f);
        var shear = new ShearTimeline(2) { boneIndex = 1 };
        shear.SetFrame(0, 1f, 5f, 0f);
        shear.SetFrame(1, 2f, 15f, 10f);

        // At time 0.5, before the first key, applying at full alpha leaves the bone as it is, so
        // the hand-set scaleX 7 survives.
        bone.scaleX = 7;
        scale.Apply(skeleton, 0, 0.5f, null, 1);
        shear.Apply(skeleton, 0, 0.5f, null, 1);
        Assert.Equal(new[] { 7f, 1f, 10f, 0f }, new[] { bone.scaleX, bone.scaleY, bone.shearX, bone.shearY });

        // At 1.25 scale is a quarter of the way from (1.5, 1) to (3, 2), giving (1.875, 1.25),
        // times the setup scale: 2 × 1.875 = 3.75 and 1 × 1.25 = 1.25; at 1.5 shear is halfway,
        // (10, 5), added to the setup: 20 and 5.
        scale.Apply(skeleton, 0, 1.25f, null, 1);
        shear.Apply(skeleton, 0, 1.5f, null, 1);
        Assert.Equal(3.75f, bone.scaleX, 4);
        Assert.Equal(1.25f, bone.scaleY, 4);
        Assert.Equal(20f, bone.shearX, 4);
        Assert.Equal(5f, bone.shearY, 4);

        // Past the last key scale holds (3, 2): 6 and 2; shear's target is 10 + 15 = 25 and 0 + 10
        // = 10, mixed at alpha 0.5 from the current 20 and 5, giving 22.5 and 7.5; the root bone
        // is left at 1.
        scale.Apply(skeleton, 0, 3f, null, 1);
        shear.Apply(skeleton, 0, 3f, null, 0.5f);
        Assert.Equal(6f, bone.scaleX, 4);
        Assert.Equal(2f, bone.scaleY, 4);
        Assert.Equal(22.5f, bone.shearX, 4);
        Assert.Equal(7.5f, bone.shearY, 4);
        Assert.Equal(1f, skeleton.bones.Items[0].scaleX);
    }
}
