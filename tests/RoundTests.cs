// The round's jobs, through the example's scene and commands: beginning a game, the gift, the
// round itself, driving, the pause menu and the result.
using System.Linq;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    /// <summary>
    /// GameRun.Start and StartRound take stored settings as name, tab, value strings. GameRun.Pref
    /// reads them back.
    /// </summary>
    public class RoundTests
    {
        [Fact]
        public void ReplayFromTheResultGoesThroughTheGiftWhileUnderTwoGames()
        {
            GameRun.Start("isNewGuide\t0");
            // jumpBtn skips the gift and opens the round. The 121.5 seconds cover the two minute
            // clock and the step to the result.
            GameRun.Run("click playBtn", "wait 0.1", "click jumpBtn", "wait 121.5");
            // With totalGame still under two, replay opens FightGiftUI instead of the result, and
            // the player bus is gone.
            string gift = GameRun.Run("click replayBtn", "wait 0.5", "screen");
            Assert.Contains("FightGiftUI", gift);
            Assert.DoesNotContain("ResultUI", gift);
            Assert.Null(GameRun.Me);
        }

        [Fact]
        public void PlayGoesToTheGiftWhileUnderTwoGamesElseStraightIntoTheRoundAndTakesTheTypedBonuses()
        {
            GameRun.Start("isNewGuide\t0");
            // The typed per values are read as numbers when play is clicked.
            string screen = GameRun.Run("type per1 50", "type per2 60", "type per3 70", "click playBtn", "wait 0.1", "screen");
            Assert.Contains("FightGiftUI", screen);
            Assert.Equal(new[] { 50f, 60f, 70f }, new[] { InitGame.per1, InitGame.per2, InitGame.per3 });
            // From totalGame 2 on, play goes straight to FightUI.
            GameRun.Start("isNewGuide\t0", "totalGame\t2");
            screen = GameRun.Run("click playBtn", "wait 0.1", "screen");
            Assert.Contains("FightUI", screen);
            Assert.DoesNotContain("FightGiftUI", screen);

            GameRun.Start("isNewGuide\t0");
            // A non-numeric per1 and an oversized per2 each fall back, giving 10 and 15.
            screen = GameRun.Run("type per1 abc", "type per2 99999999999", "click playBtn", "wait 0.1", "screen");
            Assert.Contains("FightGiftUI", screen);
            Assert.Equal(new[] { 10f, 15f }, new[] { InitGame.per1, InitGame.per2 });
        }

        [Fact]
        public void TheGiftSpinsLandsOnItsCardAndStartsTheRoundWithThatBuffOrWithNone()
        {
            GameRun.Start("isNewGuide\t0");
            // btn2 starts the spin: FightGiftUI goes to state 1, and exactly one of icon1 to icon5
            // is lit at a time.
            string spinning = GameRun.Run("click playBtn", "wait 0.1", "click btn2", "wait 1", "screen");
            Assert.Contains("FightGiftUI [c1=1]", spinning);
            Assert.Single(Enumerable.Range(1, 5), i => spinning.Contains("icon" + i + " [c1=1]"));
            string won = GameRun.Run("wait 6", "screen");
            Assert.Contains("FightGiftUI [c1=2]", won);
            // After useBtn the round opens with a fightBuff from 1 to 5. Its icon state is buff
            // minus 1, both on the won card and in the round.
            string round = GameRun.Run("click useBtn", "wait 0.1", "screen");
            int buff = InitGame.fightBuff;
            Assert.InRange(buff, 1, 5);
            Assert.Contains("    icon [c1=" + (buff - 1) + "]", won);
            Assert.Contains("    icon [c1=" + (buff - 1) + "]", round);
            Assert.Contains("TimeTf \"02:00\"", round);

            GameRun.Start("isNewGuide\t0");
            // Skipping with jumpBtn starts the round with fightBuff 0.
            Assert.Contains("FightUI", GameRun.Run("click playBtn", "wait 0.1", "click jumpBtn", "wait 0.1", "screen"));
            Assert.Equal(0, InitGame.fightBuff);
        }

        [Fact]
        public void TheRoundCountsDownWithStopsPickupsRanksPoliceAndTicksToTheResult()
        {
            GameRun.StartRound();
            Assert.Contains("TimeTf \"02:00\"", GameRun.Run("screen"));
            Assert.Equal(5, GameRun.Rivals.Length);
            // Each rival is named by the fixed prefix followed by three digits.
            Assert.All(GameRun.Rivals, bus => Assert.Matches("^玩家\\d{3}$", bus.GetComponent<PeopleNum>().nameStr));
            // No stops exist at 2.8 seconds, and four exist by 3.0, each scaled 1, 0.7 or 0.5.
            GameRun.Run("wait 2.8");
            Assert.Empty(GameObject.FindGameObjectsWithTag("Shop"));
            GameRun.Run("wait 0.2");
            GameObject[] stops = GameObject.FindGameObjectsWithTag("Shop");
            Assert.Equal(4, stops.Length);
            Assert.All(stops, stop => Assert.Contains(stop.transform.localScale.x, new[] { 1f, 0.7f, 0.5f }));

            // The stop farthest from the player is chosen, and the bus is put straight onto it.
            GameObject stop = stops.OrderBy(s => Vector3.Distance(s.transform.position, GameRun.Me.transform.position)).Last();
            float waiting = GameRun.Passengers(stop);
            GameRun.Me.transform.position = stop.transform.position;
            GameRun.Run("wait 0.5");
            // No stop lists the same car twice in TargetCar.
            Assert.All(stops, s => Assert.Equal(s.GetComponent<Shop>().TargetCar.Distinct().Count(), s.GetComponent<Shop>().TargetCar.Count));
            Assert.InRange(GameRun.Passengers(GameRun.Me), 5, 10);
            // The stop loses at least what the player gained, since other buses may also have
            // taken passengers from it.
            Assert.True(waiting - GameRun.Passengers(stop) >= GameRun.Passengers(GameRun.Me));

            // Whoever holds the most passengers wears the crown and is named in item1.
            GameObject leader = GameRun.Rivals.Append(GameRun.Me).OrderByDescending(GameRun.Passengers).First();
            Assert.True(leader.transform.Find("huangguan02").gameObject.activeSelf);
            Assert.Equal(leader.GetComponent<PeopleNum>().nameStr, ((FairyGUI.GComponent)GameRun.View("item1")).GetChild("nameTf").text);

            Assert.DoesNotContain(AudioManager.instance.sound.played, clip => clip.name == "copTick");
            // At 60.5 seconds in (3.5 plus 57), the police effect shows and copTick has played.
            Assert.Contains("effect shows jingchalaile2(Clone)", GameRun.Run("wait 57", "screen"));
            Assert.Contains(AudioManager.instance.sound.played, clip => clip.name == "copTick");
            GameRun.Run("wait 1");
            // Starting from the player, the fold keeps any rival with at least as many passengers,
            // so ties go to the later rival. A police car must be chasing that bus or resting.
            GameObject chased = GameRun.Rivals.Aggregate(GameRun.Me, (best, bus) => GameRun.Passengers(bus) >= GameRun.Passengers(best) ? bus : best);
            GameObject[] cops = GameObject.FindGameObjectsWithTag("Cop");
            Assert.Equal(2, cops.Length);
            Assert.All(cops, cop => Assert.True(cop.GetComponent<CarAI>().enabled));
            Assert.Contains(cops, cop => cop.GetComponent<CarAI>().Target == chased || cop.GetComponent<CarController>().isCd);

            Assert.DoesNotContain(AudioManager.instance.sound.played, clip => clip.name == "timeTick");
            // At 111.5 seconds in, the clock reads 00:09 and timeTick has played. The result
            // follows within 10 more seconds.
            string end = GameRun.Run("wait 50", "screen");
            Assert.Contains("TimeTf \"00:09\"", end);
            Assert.Contains(AudioManager.instance.sound.played, clip => clip.name == "timeTick");
            Assert.Contains("ResultUI", GameRun.Run("wait 10", "screen"));
        }

        [Fact]
        public void TheBusFollowsADragWhileTheTouchIsHeldAndSlowsOnRelease()
        {
            GameRun.StartRound();
            Vector3 start = GameRun.Me.transform.position;
            GameRun.Run("wait 0.5");
            // Without input the bus stays put.
            Assert.True(Vector3.Distance(start, GameRun.Me.transform.position) < 0.001f);
            // The camera looks down along -z, so dragging left and up on the screen points to +x, -z.
            GameRun.Run("press 375 600", "move 300 650", "move 250 700", "wait 1");
            Vector3 moved = GameRun.Me.transform.position - start;
            Assert.True(moved.x > 1, "moved " + moved);
            Assert.True(GameRun.Me.transform.forward.x > 0.5f && GameRun.Me.transform.forward.z < 0);
            GameRun.Run("release", "wait 1");
            // After release, the bus is below speed 0.05 within a second.
            Assert.True(GameRun.Me.GetComponent<Rigidbody>().velocity.magnitude < 0.05f);

            // One frame in six has no physics step: a press or a release on it still counts.
            var car = GameRun.Me.GetComponent<CarController>();
            // At 60 frames a second, this steps one frame at a time until the frame count is a
            // multiple of 6. That lands the next press on a frame without a physics step.
            while ((int)System.Math.Round(Time.time * 60) % 6 != 0)
            {
                GameRun.Run("wait 0.0167");
            }
            Vector3 steer = car.Direction;
            // Pressing without dragging leaves Direction unchanged.
            GameRun.Run("press 600 200", "wait 0.5");
            Assert.Equal(steer, car.Direction);
            // Four frames later a drag sets a new Direction, which the release must keep.
            GameRun.Run("wait 0.0667", "move 300 650");
            steer = car.Direction;
            GameRun.Run("release", "wait 0.5");
            Assert.Equal(steer, car.Direction);
        }

        [Fact]
        public void ThePauseMenuSetsSoundAndVibrationAndGoesHome()
        {
            GameRun.StartRound();
            Assert.Contains("setView [c1=1]", GameRun.Run("click pauseBtn", "screen"));
            Assert.Contains("music volume 0, effects volume 0", GameRun.Run("click soundBtn", "screen"));
            GameRun.Run("click ShakeBtn");
            // ShakeBtn stores isShake as 0 and turns AudioManager's vibration off.
            Assert.Equal("0", GameRun.Pref("isShake"));
            Assert.False(AudioManager.instance.isShake);
            // homeBtn returns to LoginUI and removes every bus.
            string home = GameRun.Run("click homeBtn", "wait 0.1", "screen");
            Assert.Contains("LoginUI", home);
            Assert.DoesNotContain("FightUI", home);
            Assert.Null(GameRun.Me);
            Assert.Empty(GameRun.Rivals);
        }

        [Fact]
        public void TheResultRanksTheBusesCountsTheScoreTurnsExpIntoLevelsAndCountsTheGame()
        {
            // Starting from exp 45 and four games, the player is given 1000 passengers at 119
            // seconds. The result is checked 3 seconds later.
            GameRun.StartRound("exp\t45", "totalGame\t4");
            GameRun.Run("wait 119");
            GameRun.Me.GetComponent<PeopleNum>().num = 1000;
            string result = GameRun.Run("wait 3", "screen");
            Assert.Contains("ResultUI", result);
            Assert.Contains("NewSkinTip", result);
            // The game count rises to 5, and 1000 is stored as the best.
            Assert.Equal("5", GameRun.Pref("totalGame"));
            Assert.Equal("1000", GameRun.Pref("maxPeople"));
            // The skins record is compared from its fifth character on.
            Assert.Equal("2,5|3,1000|4,1000|5,1|6,1", GameRun.Pref("skins").Substring(4));
            var rows = (FairyGUI.GComponent)GameRun.View("rankList");
            // Six rows appear, with the player's name at the top and 6 on the last row.
            Assert.Equal(6, rows.numChildren);
            Assert.Equal(GameRun.Me.GetComponent<PeopleNum>().nameStr, rows.GetChildAt(0).asCom.GetChild("nameTf").text);
            Assert.Equal("6", rows.GetChildAt(5).asCom.GetChild("numTf").text);
            Assert.Equal("1", GameRun.Pref("levels"));
            // Exp goes 45 to 95, which at this point has already reached level 1.
            Assert.Equal("95", GameRun.Pref("exp"));
            // After 20 seconds the counting shows 1000 passengers and exp 95 of 120, and point
            // holds 1000.
            string counted = GameRun.Run("wait 20", "screen");
            Assert.DoesNotContain("NewSkinTip", counted);
            Assert.Contains("num \"1000\"", counted);
            Assert.Contains("level \"Lv.1操作娴熟\"", counted);
            Assert.Contains("exp \"95/120\"", counted);
            Assert.Equal("1000", GameRun.Pref("point"));
            string home = GameRun.Run("click backHome", "wait 0.5", "screen");
            Assert.Null(GameRun.Me);
            Assert.Contains("expTxt \"95/120\"", home);
            // Back home, the bar reads 95/120 and the level icon shows state 1.
            Assert.Contains("icon [c1=1]", home);

            // Past the last level the result's own level-ups go on to level 4, and its end still comes.
            GameRun.StartRound("levels\t3", "exp\t1199");
            GameRun.Run("wait 3.1");
            GameRun.Fight.count = 2;
            GameRun.Me.GetComponent<PeopleNum>().num = 100;
            string last = GameRun.Run("wait 10", "screen");
            Assert.Contains("level \"Lv.4究极路霸\"", last);
            Assert.Contains("/9999\"", last);
            Assert.Contains("backHome", last);
            Assert.Equal(((int)GameRun.Passengers(GameRun.Me)).ToString(), GameRun.Pref("point"));
        }
    }
}
