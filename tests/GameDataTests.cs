/*
 * Checks GameData's character and finance values on fresh starts: Score is expected to follow cash
 * until it is written, levels to be clamped, change events to fire only when a value really
 * changes, and GameData.Reset to bring every section back to a new save's values. Fresh gives each
 * test a clean process and save file, because tests share static state and run one at a time.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameDataTests
    {
        [Fact]
        public void ScoreFollowsCashUntilWrittenAndLevelsAreClamped()
        {
            Fresh.Reset();
            GameData.Finance.CashBalance = 40.6f;
            // 40.6 in cash reads back as a score of 41, so the score is the rounded cash while
            // none has been written.
            Assert.Equal(41, GameData.Character.Score);
            GameData.Character.Score = 7;
            GameData.Finance.CashBalance = 1000f;
            // Once written, the score stays 7 although cash rose to 1000.
            Assert.Equal(7, GameData.Character.Score);

            int events = 0;
            GameData.Character.HealthLevelChanged += (s, e) => events++;
            GameData.Character.HealthLevel = 150;
            GameData.Character.HealthLevel = 100;
            GameData.Character.FoodLevel = -5;
            Assert.Equal(100, GameData.Character.HealthLevel);
            Assert.Equal(0, GameData.Character.FoodLevel);
            // 150 is stored as 100, so writing 100 again changes nothing and only the first write
            // counts.
            Assert.Equal(1, events);
        }

        [Fact]
        public void BalancesRaiseEventsOnlyOnChangeAndResetRestoresANewSave()
        {
            Fresh.LaunchAfterTutorial();
            int cash = 0, bank = 0, food = 0, age = 0;
            GameData.Finance.CashBalanceChanged += (s, e) => cash++;
            GameData.Finance.BankBalanceChanged += (s, e) => bank++;
            GameData.Character.FoodLevelChanged += (s, e) => food++;
            GameData.Character.AgeChanged += (s, e) => age++;
            GameData.Finance.CashBalance = 25f;
            GameData.Finance.BankBalance = 0f;
            GameData.Character.FoodLevel = 50;
            GameData.Character.Age = 0;
            // Cash 25, bank 0 and food 50 repeat what the launched save already holds and raise
            // nothing; the one Age event shows age was not 0 after launch.
            Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { cash, bank, food, age });
            GameData.Finance.CashBalance = 900f;
            GameData.Finance.BankBalance = 80f;
            GameData.Character.FoodLevel = 10;
            Assert.Equal(new[] { 1, 1, 1 }, new[] { cash, bank, food });

            GameData.Character.Age = 40;
            GameData.Character.HealthLevel = 90;
            GameData.Finance.PendingBankInterest = 3f;
            GameData.Education.Unlock("reading");
            GameData.Transport.Unlock("bicycle");
            GameData.Accomodation.Unlock("house");
            GameData.Accomodation.StartRent("shared_room", 30);
            GameData.Job.SetCurrent("sing");
            GameData.Job.SetCurrent("pop_bubbles");
            // Every value changed above is expected back at a new save's value.
            GameData.Reset();
            GameData.Job.LoadData();
            Assert.Equal(0, GameData.Character.Score);
            Assert.Equal(0, GameData.Character.Age);
            Assert.Equal(25, GameData.Character.HealthLevel);
            Assert.Equal(50, GameData.Character.FoodLevel);
            Assert.Equal(25f, GameData.Finance.CashBalance);
            Assert.Equal(0f, GameData.Finance.BankBalance);
            Assert.Equal(0f, GameData.Finance.PendingBankInterest);
            Assert.Empty(GameData.Education.UnlockedList);
            Assert.Empty(GameData.Transport.UnlockedList);
            Assert.Equal(new[] { "parents" }, GameData.Accomodation.UnlockedList);
            Assert.Empty(GameData.Accomodation.RentStateDict);
            Assert.Equal("pop_bubbles", GameData.Job.GetCurrent());
            Assert.False(GameData.Job.HadJobPreviously("sing"));
            // Nothing in the run may have reported an error through the engine.
            Assert.Empty(Engine.Errors);
        }
    }
}
