// The rules the round rests on, in a running round: the passenger exchange on a ram, the police
// catch, stops coming back, sizes, zones, difficulty after a result and the arrows' corner slots.
using System.Linq;
using FairyGUI;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    /// <summary>
    /// Each test starts a round with GameRun.StartRound, puts buses in position with GameRun.Place
    /// and advances time with "wait".
    /// </summary>
    public class RoundRulesTests
    {
        /// <summary>
        /// Columns: whether the player rams, the fight buff, whether the attacker is chased by
        /// police, the victim's size, the passengers moved, and the victim's knock-back speed. From
        /// 100 passengers, a plain ram moves 10 and buff 4 on the player's ram moves 15. A rival
        /// ramming the player under buff 5 moves only 5, and a police-chased attacker moves 20. A
        /// Mid victim loses 10 but is knocked at 0.3 instead of 1.5.
        /// </summary>
        [Theory]
        [InlineData(true, 0, false, "Small", 10, 1.5f)]
        [InlineData(true, 4, false, "Small", 15, 1.5f)]
        [InlineData(false, 5, false, "Small", 5, 1.5f)]
        [InlineData(true, 0, true, "Small", 20, 1.5f)]
        [InlineData(true, 0, false, "Mid", 10, 0.3f)]
        public void ARamMovesPassengersByBuffAndPolicePhaseAndKnocksTheOtherBack(bool playerRams, int buff, bool chasedByPolice,
            string victimSize, float moved, float knock)
        {
            GameRun.StartRound();
            InitGame.fightBuff = buff;
            // A rival out of the lead, whose exhaust shows no boost until it rams.
            GameObject rival = GameRun.Rivals.First(bus => bus.GetComponent<CarController>().rank != 0);
            GameObject attacker = playerRams ? GameRun.Me : rival;
            GameObject victim = playerRams ? rival : GameRun.Me;
            attacker.GetComponent<CarController>().setCopTarget(chasedByPolice);
            victim.GetComponent<CarController>().ChangeSkinModel(victimSize);
            victim.GetComponent<PeopleNum>().num = 100;
            GameRun.Place(attacker, Vector3.zero, 2);
            // The victim sits 0.55 ahead on z, so the two buses touch within the 0.02 second wait.
            GameRun.Place(victim, new Vector3(0, 0, 0.55f));
            GameObject boost = attacker.transform.Find("Small/weiqi/shengjiyan").gameObject;
            Assert.False(boost.activeSelf);
            GameRun.Run("wait 0.02");
            // The attacker's exhaust boost switches on at the moment of the ram.
            Assert.True(boost.activeSelf);
            Assert.Equal(moved, GameRun.Passengers(attacker));
            Assert.Equal(100 - moved, GameRun.Passengers(victim));
            // The knock speed is compared to three decimals. After the hit the victim is
            // protected.
            Assert.Equal(knock, victim.GetComponent<Rigidbody>().velocity.magnitude, 3);
            Assert.True(victim.GetComponent<CarController>().isProtect);
        }

        /// <summary>
        /// From 100 passengers, a catch leaves 50 with buff 0 and 75 with buff 5.
        /// </summary>
        [Theory]
        [InlineData(0, 50)]
        [InlineData(5, 75)]
        public void APoliceCarCatchingItsTargetTakesPassengersRespawnsTheBusLeavesAStopAndWaits(int buff, float left)
        {
            GameRun.StartRound();
            // By 3.1 seconds the round is under way and a police car can be found by its tag.
            GameRun.Run("wait 3.1");
            InitGame.fightBuff = buff;
            GameObject cop = GameObject.FindGameObjectsWithTag("Cop")[0];
            cop.GetComponent<CarAI>().ChangeTarget(GameRun.Me);
            GameRun.Me.GetComponent<PeopleNum>().num = 100;
            GameRun.Place(GameRun.Me, new Vector3(-2, 0, -5));
            GameRun.Place(cop, new Vector3(-2, 0, -5.55f), 2);
            // A catch switches FightUI's c1 to 1 within 0.02 seconds.
            Assert.Contains("FightUI [c1=1]", GameRun.Run("wait 0.02", "screen"));
            Assert.Equal(left, GameRun.Passengers(GameRun.Me));
            // Within 1.6 seconds of the catch, the bus respawns at a Point. A stop holding 50 is
            // left at the catch spot in both rows, and the police car returns to CopPoint and
            // rests. The rest is over within 5.1 further seconds.
            GameRun.Run("wait 1.6");
            Assert.Contains(GameObject.FindGameObjectsWithTag("Point"), point => point.transform.position == GameRun.Me.transform.position);
            Assert.Contains(GameObject.FindGameObjectsWithTag("Shop"), stop => stop.transform.position == new Vector3(-2, 0, -5) && GameRun.Passengers(stop) == 50);
            Assert.Equal(GameObject.FindWithTag("CopPoint").transform.position, cop.transform.position);
            Assert.True(cop.GetComponent<CarController>().isCd);
            GameRun.Run("wait 5.1");
            Assert.False(cop.GetComponent<CarController>().isCd);
        }

        [Fact]
        public void APoliceCarLeavesAProtectedBusAloneAndItsRestEndsWithTheRound()
        {
            GameRun.StartRound();
            GameRun.Run("wait 3.1");
            GameObject cop = GameObject.FindGameObjectsWithTag("Cop")[0];
            cop.GetComponent<CarAI>().ChangeTarget(GameRun.Me);
            GameRun.Me.GetComponent<PeopleNum>().num = 100;
            // isCopProtect alone keeps the police off: no passengers are taken and the bus is not
            // pushed. isProtect is cleared so that only the police protection is in play.
            GameRun.Me.GetComponent<CarController>().isCopProtect = true;
            GameRun.Me.GetComponent<CarController>().isProtect = false;
            GameRun.Place(GameRun.Me, new Vector3(-2, 0, -5));
            GameRun.Place(cop, new Vector3(-2, 0, -5.55f), 2);
            GameRun.Run("wait 0.02");
            Assert.Equal(100, GameRun.Passengers(GameRun.Me));
            Assert.Equal(0, GameRun.Me.GetComponent<Rigidbody>().velocity.magnitude, 3);

            // Caught, then home while both police cars rest.
            GameRun.Me.GetComponent<CarController>().isCopProtect = false;
            // With the protection removed, the same placement now makes a catch. Going home during
            // the resulting rest must still reach LoginUI.
            GameRun.Place(cop, new Vector3(-2, 0, -5.55f), 2);
            GameRun.Run("wait 1.6");
            Assert.True(cop.GetComponent<CarController>().isCd);
            Assert.Contains("LoginUI", GameRun.Run("click pauseBtn", "click homeBtn", "wait 5", "screen"));
        }

        [Fact]
        public void AnEmptiedStopComesBackAtAFreePointExceptInTheLastMinute()
        {
            GameRun.StartRound();
            GameRun.Run("wait 3.1");
            GameObject stop = GameObject.FindGameObjectsWithTag("Shop")[0];
            Vector3 emptied = stop.transform.position;
            // A stop with one passenger is emptied by a bus placed on it. Within 0.2 seconds four
            // stops stand again, none of them at the emptied spot and no two at the same spot.
            stop.GetComponent<PeopleNum>().num = 1;
            GameRun.Place(GameRun.Me, emptied);
            GameRun.Run("wait 0.2");
            Vector3[] stops = GameObject.FindGameObjectsWithTag("Shop").Select(s => s.transform.position).ToArray();
            Assert.Equal(4, stops.Length);
            Assert.DoesNotContain(emptied, stops);
            Assert.Equal(4, stops.Distinct().Count());

            // A count of 50 puts the round inside its last minute. An emptied stop is then not
            // replaced, which leaves three.
            GameRun.Fight.count = 50;
            stop = GameObject.FindGameObjectsWithTag("Shop")[0];
            stop.GetComponent<PeopleNum>().num = 1;
            GameRun.Place(GameRun.Me, stop.transform.position);
            GameRun.Run("wait 0.2");
            Assert.Equal(3, GameObject.FindGameObjectsWithTag("Shop").Length);
        }

        [Fact]
        public void PickupBonusesSizesTheBoostStripWaterAndOverturningActOnABus()
        {
            GameRun.StartRound();
            GameRun.Run("wait 3.1");
            // With fightBuff 1 and per1 at 50, a pickup must give a positive multiple of 1.5
            // passengers.
            InitGame.fightBuff = 1;
            InitGame.per1 = 50;
            GameRun.Place(GameRun.Me, GameObject.FindGameObjectsWithTag("Shop")[0].transform.position);
            GameRun.Run("wait 0.3");
            float taken = GameRun.Passengers(GameRun.Me);
            Assert.True(taken > 0 && taken % 1.5f == 0, "took " + taken);

            // Size follows passengers within a second: 150 gives Mid and 300 gives Big.
            GameRun.Me.GetComponent<PeopleNum>().num = 150;
            GameRun.Run("wait 1");
            Assert.Equal("Mid", GameRun.Me.GetComponent<CarController>().skinName);
            GameRun.Me.GetComponent<PeopleNum>().num = 300;
            GameRun.Run("wait 1");
            Assert.Equal("Big", GameRun.Me.GetComponent<CarController>().skinName);

            // Entering the Speed strip lifts the bus above speed 4 within 0.05 seconds.
            GameRun.Place(GameRun.Me, GameObject.FindWithTag("Speed").transform.position - new Vector3(0, 0.25f, 0), 1);
            GameRun.Run("wait 0.05");
            Assert.True(GameRun.Me.GetComponent<Rigidbody>().velocity.magnitude > 4);

            // Water costs exactly 10 passengers and sends the bus back to a Point.
            GameRun.Place(GameRun.Me, GameObject.FindWithTag("Water").transform.position - new Vector3(0, 0.25f, 0));
            float before = GameRun.Passengers(GameRun.Me);
            GameRun.Run("wait 0.05");
            Assert.Equal(before - 10, GameRun.Passengers(GameRun.Me));
            Assert.Contains(GameObject.FindGameObjectsWithTag("Point"), point => point.transform.position == GameRun.Me.transform.position);

            GameRun.Place(GameRun.Me, new Vector3(0, 0, 6));
            // Upside down (z rotation 180), the bus stays where it is through 2.3 seconds. By 2.5
            // seconds it has respawned at a Point, upright.
            GameRun.Me.transform.eulerAngles = new Vector3(0, 0, 180);
            GameRun.Run("wait 2.3");
            Assert.Equal(new Vector3(0, 0, 6), GameRun.Me.transform.position);
            GameRun.Run("wait 0.2");
            Assert.Contains(GameObject.FindGameObjectsWithTag("Point"), point => point.transform.position == GameRun.Me.transform.position);
            Assert.Equal(Vector3.up, GameRun.Me.transform.up);
        }

        [Fact]
        public void AnEmoteOfTheLeadDoesNotBlockTheNextOne()
        {
            GameRun.StartRound();
            // A count of 60 and 1000 passengers make the player the lead, and within 1.5 seconds
            // its emoji shows state 3. After dropping to 0 passengers, state 4 must still show
            // within 7 seconds.
            GameRun.Fight.count = 60;
            GameRun.Me.GetComponent<PeopleNum>().num = 1000;
            Controller emoji = GameRun.Me.GetComponent<PeopleNum>().objArrow.arrow.GetChild("emoji").asCom.GetController("c1");
            GameRun.Run("wait 1.5");
            Assert.Equal(3, emoji.selectedIndex);
            GameRun.Me.GetComponent<PeopleNum>().num = 0;
            GameRun.Run("wait 7");
            Assert.Equal(4, emoji.selectedIndex);
        }

        [Fact]
        public void DifficultyRisesOnTopTwoFinishesAndFallsAfterASecondLowFinishInARow()
        {
            GameRun.StartRound();
            var buses = GameRun.Rivals.ToList();
            // Finish inserts the player at index place among the rivals, where 0 means first. It
            // shows the result and returns isHard.
            int Finish(int place)
            {
                var order = buses.ToList();
                order.Insert(place, GameRun.Me);
                UIManager.GetInstance().showResult(order, GameRun.Me);
                return UserManager.GetInstance().isHard;
            }
            // The calls run left to right, so each one sees the level the earlier ones set. First
            // and second places raise the level to 1 and then 2, and a further first stays at 2.
            // Fourth place keeps 2, fifth drops it to 1 and sixth to 0. Third then keeps 0, and
            // second raises it to 1.
            Assert.Equal(new[] { 1, 2, 2, 2, 1, 0, 0, 1 }, new[] { Finish(0), Finish(1), Finish(0), Finish(3), Finish(4), Finish(5), Finish(2), Finish(1) });
        }

        [Fact]
        public void OffScreenArrowsTakeTheCornerSlotsInTurnAndFreeThemOnLeaving()
        {
            GameRun.Start();
            // Four fresh arrows at (300,300) all aim at (10,10), which is off screen. They take
            // the slots in turn: (43,49), (43,149), (143,86), and the fourth lands on (43,49)
            // again.
            var arrows = Enumerable.Range(0, 4).Select(i => new GComponent()).ToList();
            foreach (var arrow in arrows)
            {
                arrow.SetXY(300, 300);
                ObjArrowManager.GetInstance().ResetPoint(arrow, 10, 10);
            }
            GameRun.Run("wait 0.5");
            Assert.Equal(new[] { (43f, 49f), (43f, 149f), (143f, 86f), (43f, 49f) }, arrows.Select(a => (a.x, a.y)));
            // Arrow 0 aimed on screen at (300,400) simply sits there and gives up its slot, so
            // arrow 1 asking again gets (43,49). Arrow 3 aimed at (740,1330) is pulled in to
            // (705,1284).
            ObjArrowManager.GetInstance().ResetPoint(arrows[0], 300, 400);
            ObjArrowManager.GetInstance().ResetPoint(arrows[1], 10, 10);
            ObjArrowManager.GetInstance().ResetPoint(arrows[3], 740, 1330);
            GameRun.Run("wait 0.5");
            Assert.Equal(new[] { (300f, 400f), (43f, 49f), (705f, 1284f) }, new[] { arrows[0], arrows[1], arrows[3] }.Select(a => (a.x, a.y)));
        }
    }
}
