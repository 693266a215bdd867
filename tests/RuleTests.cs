/*
 * xUnit rule tests for a game session. Each test launches a fresh session, usually with the
 * tutorial already finished, and sets state directly on GameData. It then drives the session with
 * tap and wait commands through Do and session.Execute, and checks the resulting money, age, job,
 * rent, tutorial step, toasts, popups and sound reports. The helpers Toasts and Shown read the
 * live scene through Session.Resolve. Every test ends by requiring Engine.Errors to be empty, so
 * any error the engine logs fails the test even when the state checks pass.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Fresh;

namespace Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Collects the label text of each Toast under the toasts container, in hierarchy order.
        /// GetComponentsInChildren without includeInactive skips inactive toasts, so the list holds
        /// only toasts that are showing.
        /// </summary>
        static List<string> Toasts()
        {
            return Session.Resolve("Canvas/Container/Toasts").GetComponentsInChildren<Toast>().Select(t => t.TextLabel.text).ToList();
        }

        /// <summary>
        /// Uses activeSelf, the object's own flag, so the result is true even when a parent of the
        /// object is hidden.
        /// </summary>
        static bool Shown(string path)
        {
            return Session.Resolve(path).activeSelf;
        }

        [Fact]
        public void DayStepAccruesInterestAndPaysItOutOnlyOnRoundPayoutDays()
        {
            // With a fresh session, each job tap pays 5, so cash goes from 25 to 30. A bank
            // balance of 1200 adds 1 of pending interest per step.
            var session = Fresh.LaunchAfterTutorial();
            GameData.Character.Score = 0;
            GameData.Finance.BankBalance = 1200f;
            GameData.Character.Age = 29;

            Do(session, "tap JobButton");
            Assert.Equal(1f, GameData.Finance.PendingBankInterest, 3);
            Assert.Equal(30f, GameData.Finance.CashBalance);
            Assert.Equal(30, GameData.Character.Age);

            // The second step adds another 1 of interest and pays out the 2 pending, along with
            // the 5 wage. Cash is 30 + 5 + 2 = 37, and the toast reports $2.00. The payout happens
            // on the step that takes age to 31, not on the one that took it to 30.
            Do(session, "tap JobButton");
            Assert.Equal(0f, GameData.Finance.PendingBankInterest);
            Assert.Equal(37f, GameData.Finance.CashBalance, 3);
            Assert.Equal(12, GameData.Character.Score);
            Assert.Contains("You received $2.00 of bank interest.", Toasts());
            Assert.Equal(31, GameData.Character.Age);

            // The later check that no toast mentions interest relies on the earlier interest toast
            // being gone after this wait.
            session.Execute("wait 3");
            GameData.Finance.BankBalance = 0f;
            GameData.Finance.PendingBankInterest = 0.4f;
            // The step to age 61 is not a payout day. The 0.4 pending stays, and only the wage is
            // added: 37 + 5 = 42.
            GameData.Character.Age = 60;
            Do(session, "tap JobButton");
            Assert.Equal(0.4f, GameData.Finance.PendingBankInterest, 3);
            Assert.Equal(42f, GameData.Finance.CashBalance, 3);
            Assert.DoesNotContain(Toasts(), t => t.Contains("interest"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DayStepCountsRentDownAndOnItsLastDayLeavesTheJobToTheRenewalPopup()
        {
            // Rent of 2 days runs out on the second tap. wash_dishes needs the rented room, and
            // sing needs only reading.
            var session = Fresh.LaunchAfterTutorial();
            GameData.Education.Unlock("reading");
            GameData.Accomodation.StartRent("shared_room", 2);
            GameData.Job.SetCurrent("wash_dishes");
            session.Execute("wait 3");
            GameData.Finance.CashBalance = 200f;

            Do(session, "tap JobButton");
            Assert.Equal(1, GameData.Accomodation.RentRemaining("shared_room"));
            Assert.False(Shown("RenewRentPopup"));

            Do(session, "tap JobButton");
            // On the last rent day the popup opens and the rent ends. The job is still
            // wash_dishes, so no demotion happens during the step itself.
            Assert.True(Shown("RenewRentPopup"));
            Assert.Contains("Shared room", Text("RenewRentPopup/Content/BodyText"));
            Assert.False(GameData.Accomodation.IsRenting("shared_room"));
            Assert.Equal("wash_dishes", GameData.Job.GetCurrent());
            Assert.Equal(2, GameData.Character.Age);

            // Closing the popup applies the job check. Without the room, the best job left is
            // sing.
            Do(session, "tap RenewRentPopup/Content/CloseButton");
            Assert.Equal("sing", GameData.Job.GetCurrent());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void JobRequirementsCoverEducationTransportAndAccommodationLevel()
        {
            // Each requirement kind is added one at a time. Each job flips to satisfied only when
            // its last missing item is added. office_clerk stays false with college and motorbike
            // until the house is unlocked.
            Fresh.LaunchAfterTutorial();
            Assert.True(GameData.Job.AreRequirementsSatisfied("pop_bubbles"));
            Assert.False(GameData.Job.AreRequirementsSatisfied("sing"));
            GameData.Education.Unlock("reading");
            Assert.True(GameData.Job.AreRequirementsSatisfied("sing"));

            Assert.False(GameData.Job.AreRequirementsSatisfied("deliver_newspapers"));
            GameData.Transport.Unlock("bicycle");
            Assert.True(GameData.Job.AreRequirementsSatisfied("deliver_newspapers"));

            Assert.False(GameData.Job.AreRequirementsSatisfied("wash_dishes"));
            GameData.Accomodation.StartRent("shared_room", 30);
            Assert.True(GameData.Job.AreRequirementsSatisfied("wash_dishes"));

            GameData.Education.Unlock("college");
            GameData.Transport.Unlock("motorbike");
            Assert.False(GameData.Job.AreRequirementsSatisfied("office_clerk"));
            GameData.Accomodation.Unlock("house");
            Assert.True(GameData.Job.AreRequirementsSatisfied("office_clerk"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DayStepDemotesToTheBestSatisfiedJobButNeverPromotes()
        {
            // Reading and bicycle satisfy better jobs than pop_bubbles, yet the step keeps
            // pop_bubbles and shows no job toast.
            var session = Fresh.LaunchAfterTutorial();
            GameData.Education.Unlock("reading");
            GameData.Transport.Unlock("bicycle");
            Do(session, "tap JobButton");
            Assert.Equal("pop_bubbles", GameData.Job.GetCurrent());
            Assert.DoesNotContain(Toasts(), t => t.StartsWith("Your job is now"));

            // The test forces cashier, whose requirements the unlocked items do not meet. The next
            // step falls back to deliver_newspapers and shows a toast. Cash goes from 30 after the
            // first step to 65 after this one.
            GameData.Job.SetCurrent("cashier");
            session.Execute("wait 3");
            Do(session, "tap JobButton");
            Assert.Equal("deliver_newspapers", GameData.Job.GetCurrent());
            Assert.Contains("Your job is now Newspaper delivery.", Toasts());
            Assert.Equal(65f, GameData.Finance.CashBalance);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WorkIsRefusedForHealthBeforeFoodAndChangesNothing()
        {
            // Both levels are at zero, but only the health message appears, and it is the only
            // toast. No work sound plays, and cash and age keep their starting values of 25 and 0.
            var session = Fresh.LaunchAfterTutorial();
            GameData.Character.HealthLevel = 0;
            GameData.Character.FoodLevel = 0;
            var reports = Do(session, "tap JobButton");
            Assert.Contains("sound: error", reports);
            Assert.DoesNotContain("sound: work", reports);
            Assert.Equal(new[] { "You are too tired to work. Get some rest!" }, Toasts());
            Assert.Equal(25f, GameData.Finance.CashBalance);
            Assert.Equal(0, GameData.Character.Age);

            // With health restored, the food check refuses the tap. The refused tap leaves health
            // at 50.
            GameData.Character.HealthLevel = 50;
            reports = Do(session, "tap JobButton");
            Assert.Contains("sound: error", reports);
            Assert.Contains("You are too hungry to work. Eat something!", Toasts());
            Assert.Equal(25f, GameData.Finance.CashBalance);
            Assert.Equal(50, GameData.Character.HealthLevel);
            Assert.Equal(0, GameData.Character.Age);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TransportChecksEducationBeforeCashAndPlacesAreNotPaidTwice()
        {
            var session = Fresh.LaunchAfterTutorial();
            // With zero cash, the missing education is reported first. The cash message appears
            // only after driving_school is unlocked, and the motorbike stays locked.
            GameData.Finance.CashBalance = 0f;
            Do(session, "tap TransportTab");
            var reports = Do(session, "tap TransportItem(Clone)[1]");
            Assert.Contains("sound: error", reports);
            Assert.Contains(Toasts(), t => t.StartsWith("You still need:") && t.Contains("Driving school (education)"));
            session.Execute("wait 3");
            GameData.Education.Unlock("driving_school");
            Do(session, "tap TransportItem(Clone)[1]");
            Assert.Contains("Not enough cash!", Toasts());
            Assert.False(GameData.Transport.IsUnlocked("motorbike"));

            GameData.Finance.CashBalance = 40000f;
            Do(session, "tap AccomodationTab");
            // The shared room costs 150 and starts 30 days of rent. A second tap while renting is
            // refused with an error sound, and neither cash nor remaining days change.
            Do(session, "tap AccomodationItem(Clone)[1]");
            Assert.Equal(39850f, GameData.Finance.CashBalance);
            reports = Do(session, "tap AccomodationItem(Clone)[1]");
            Assert.Contains("sound: error", reports);
            Assert.Contains("The rent is already paid.", Toasts());
            Assert.Equal(39850f, GameData.Finance.CashBalance);
            Assert.Equal(30, GameData.Accomodation.RentRemaining("shared_room"));

            // Once the house is unlocked, tapping it again produces no reports and charges
            // nothing.
            Do(session, "tap AccomodationItem(Clone)[3]");
            Assert.True(GameData.Accomodation.IsUnlocked("house"));
            GameData.Finance.CashBalance = 40000f;
            reports = Do(session, "tap AccomodationItem(Clone)[3]");
            Assert.Empty(reports);
            Assert.Equal(40000f, GameData.Finance.CashBalance);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TutorialLetsOnlyTheStepsOwnTapsThrough()
        {
            // Reset before Launch so the tutorial starts at step 0 rather than being skipped.
            Fresh.Reset();
            var session = Fresh.Launch();
            Assert.Equal(0, TutorialController.StepNo);
            for (int i = 0; i < 3; i++) Do(session, "tap TutorialPanel/NextButton");
            Assert.Equal(3, TutorialController.StepNo);
            // All five job taps go through, since cash reaches 25 + 5 × 5 = 50 below. The step
            // still advances only once, to 4.
            for (int i = 0; i < 5; i++) Do(session, "tap JobButton");
            Assert.Equal(4, TutorialController.StepNo);

            Do(session, "tap HealthButton");
            // The tutorial blocks health item 1: health stays 0 and cash stays 50. Two taps on
            // item 0 move the step to 5.
            Do(session, "tap HealthItemList/HealthItem(Clone)[1]");
            Assert.Equal(0, GameData.Character.HealthLevel);
            Assert.Equal(50f, GameData.Finance.CashBalance);
            Do(session, "tap HealthItemList/HealthItem(Clone)[0]");
            Do(session, "tap HealthItemList/HealthItem(Clone)[0]");
            Assert.Equal(5, TutorialController.StepNo);

            Do(session, "tap FoodButton");
            // The tutorial blocks food item 1, so food stays at 25. Item 0 moves the step to 6.
            Do(session, "tap FoodItemList/FoodItem(Clone)[1]");
            Assert.Equal(25, GameData.Character.FoodLevel);
            Do(session, "tap FoodItemList/FoodItem(Clone)[0]");
            Assert.Equal(6, TutorialController.StepNo);

            for (int i = 0; i < 3; i++) Do(session, "tap JobButton");
            Do(session, "tap JobTab");
            Assert.Equal(8, TutorialController.StepNo);
            // At step 8, a tap on job item 0 is swallowed with no reports. The tap on item 1 is
            // let through, gets the error sound, and still advances the step to 9.
            Assert.Empty(Do(session, "tap JobItem(Clone)[0]"));
            Assert.Equal(8, TutorialController.StepNo);
            Assert.Contains("sound: error", Do(session, "tap JobItem(Clone)[1]"));
            Assert.Equal(9, TutorialController.StepNo);

            Do(session, "tap EducationTab");
            // The tutorial swallows education item 1. Item 0 unlocks reading and moves the step to
            // 11.
            Assert.Empty(Do(session, "tap EducationItem(Clone)[1]"));
            Do(session, "tap EducationItem(Clone)[0]");
            Assert.True(GameData.Education.IsUnlocked("reading"));
            Assert.Equal(11, TutorialController.StepNo);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SaveAndReloadKeepsEverySection()
        {
            var session = Fresh.LaunchAfterTutorial();
            // The prefs file path is kept so the reload reads the same file back.
            var file = PlayerPrefs.FilePath;
            GameData.Education.Unlock("reading");
            GameData.Transport.Unlock("bicycle");
            GameData.Accomodation.Unlock("house");
            GameData.Accomodation.StartRent("shared_room", 30);
            GameData.Job.SetCurrent("sing");
            // Setting sing and then deliver_newspapers makes sing a previous job. cashier was
            // never set, so it must not show up as one.
            GameData.Job.SetCurrent("deliver_newspapers");
            GameData.Finance.BankBalance = 1200f;
            GameData.Character.Age = 5;
            // One step turns age 5 into 6 and rent 30 into 29, and it leaves 1 of interest
            // pending. Health is set after the step so the saved value is exactly 70.
            Do(session, "tap JobButton");
            GameData.Character.HealthLevel = 70;
            PlayerPrefs.Save();
            // Cash, score and food come from the step's own rules, so they are captured after it
            // rather than written as constants.
            var saved = new { cash = GameData.Finance.CashBalance, score = GameData.Character.Score, food = GameData.Character.FoodLevel };

            Fresh.Reset(file);
            Fresh.Launch();
            Assert.True(GameData.Education.IsUnlocked("reading"));
            Assert.True(GameData.Transport.IsUnlocked("bicycle"));
            Assert.True(GameData.Accomodation.IsUnlocked("house"));
            Assert.Equal(29, GameData.Accomodation.RentRemaining("shared_room"));
            Assert.Equal("deliver_newspapers", GameData.Job.GetCurrent());
            Assert.True(GameData.Job.HadJobPreviously("sing"));
            Assert.False(GameData.Job.HadJobPreviously("cashier"));
            Assert.Equal(6, GameData.Character.Age);
            Assert.Equal(70, GameData.Character.HealthLevel);
            Assert.Equal(saved.food, GameData.Character.FoodLevel);
            Assert.Equal(saved.score, GameData.Character.Score);
            Assert.Equal(saved.cash, GameData.Finance.CashBalance);
            Assert.Equal(1200f, GameData.Finance.BankBalance);
            Assert.Equal(1f, GameData.Finance.PendingBankInterest, 3);

            // Writes the accommodation section directly. The load drops a rent entry with 0 days
            // left and keeps the one with 5.
            PlayerPrefs.SetString("accomodation", "{\"unlocked_items\":[{\"id\":\"parents\"}],\"rent_state\":{\"shared_room\":{\"remainingDays\":0},\"apartment\":{\"remainingDays\":5}}}");
            PlayerPrefs.Save();
            Fresh.Reset(file);
            Fresh.Launch();
            Assert.DoesNotContain("shared_room", GameData.Accomodation.RentStateDict.Keys);
            Assert.Equal(5, GameData.Accomodation.RentRemaining("apartment"));
            Assert.Empty(Engine.Errors);
        }
    }
}
