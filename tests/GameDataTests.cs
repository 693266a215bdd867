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
            Assert.Equal(41, GameData.Character.Score);
            GameData.Character.Score = 7;
            GameData.Finance.CashBalance = 1000f;
            Assert.Equal(7, GameData.Character.Score);

            int events = 0;
            GameData.Character.HealthLevelChanged += (s, e) => events++;
            GameData.Character.HealthLevel = 150;
            GameData.Character.HealthLevel = 100;
            GameData.Character.FoodLevel = -5;
            Assert.Equal(100, GameData.Character.HealthLevel);
            Assert.Equal(0, GameData.Character.FoodLevel);
            Assert.Equal(1, events);
        }
    }
}
