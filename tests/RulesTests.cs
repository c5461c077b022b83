// The rules the jobs rest on, through the game's own classes.
using System.Collections.Generic;
using System.Linq;
using DW;
using Game.CrazyBus.Scripts;
using Xunit;

namespace CrazyBus.Tests
{
    public class RulesTests
    {
        [Fact]
        public void ListenerThatRemovesItselfWhileCalledLetsTheOthersRunAndIsGoneNextTime()
        {
            GameRun.Reset();
            // once must exist as a variable before the lambda can remove itself.
            var calls = new List<string>();
            Event_CallBack once = null;
            once = data =>
            {
                calls.Add("once " + data);
                EventManager.GetInstance.RemoveEventListener("Tick", once);
            };
            EventManager.GetInstance.AddEventListener("Tick", once);
            EventManager.GetInstance.AddEventListener("Tick", once);
            EventManager.GetInstance.AddEventListener("Tick", data => calls.Add("always " + data));
            // Although once was added twice, it runs a single time on the first dispatch. Removing
            // it mid-dispatch does not skip "always", and no copy of once remains for the second
            // dispatch.
            EventManager.GetInstance.DispatchEvent("Tick", 1);
            EventManager.GetInstance.DispatchEvent("Tick", 2);
            Assert.Equal(new[] { "once 1", "always 1", "always 2" }, calls);
        }

        [Fact]
        public void WeightedDrawFollowsItsWeights()
        {
            GameRun.Reset();
            var values = new List<int> { 1, 2, 3, 4, 5 };
            var weights = new List<int> { 25, 10, 5, 30, 0 };
            // The weights total 70, so 7000 draws expect about 2500, 1000, 500 and 3000. The
            // zero-weight value 5 must never be drawn.
            var counts = Enumerable.Range(0, 7000).Select(i => MathUtil.randomArrayByValue(values, weights))
                .GroupBy(v => v).ToDictionary(g => g.Key, g => g.Count());
            Assert.False(counts.ContainsKey(5));
            Assert.InRange(counts[1], 2300, 2700);
            Assert.InRange(counts[2], 850, 1150);
            Assert.InRange(counts[3], 380, 620);
            Assert.InRange(counts[4], 2800, 3200);
        }
    }
}
