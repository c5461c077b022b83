// The tutorial's job, through the example's scene and commands; the bus is set down in each stop
// where a player would drive it there.
using System.Collections.Generic;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    public class GuideTests
    {
        [Fact]
        public void TheTutorialWalksThroughStopsRivalAndPoliceToItsResultAndEndsForGood()
        {
            // No prefs are given, so the game sees a new player and the tutorial runs.
            GameRun.Start();
            GameRun.Run("wait 1", "click playBtn", "wait 1");
            // No stop exists until the player's first press and release below.
            Assert.Empty(GameObject.FindGameObjectsWithTag("Shop"));
            GameRun.Run("press 375 600", "release", "wait 2.6");
            // A time scale of 0 means the game is frozen while the tutorial message waits for a
            // click.
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("msgTxt \"图标会显示载客点的位置与乘客数\"", GameRun.Run("screen"));
            Vector3 camera = GameRun.Find("map/Camera").transform.position;
            GameRun.Run("click NewGuide", "wait 1");
            GameObject stop = GameObject.FindWithTag("Shop");
            // On the click the map camera moves over the new stop, offset by -0.54 on x, and 3.1 s
            // later it must be back where it was, with time running again.
            Assert.Equal(stop.transform.position.x - 0.54f, GameRun.Find("map/Camera").transform.position.x, 3);
            GameRun.Run("wait 3.1");
            Assert.True(Vector3.Distance(camera, GameRun.Find("map/Camera").transform.position) < 0.01f);
            Assert.Equal(1, Time.timeScale);

            // The stop's arrow stands in a corner slot until the emptied stop is removed.
            FairyGUI.GComponent arrow = stop.GetComponent<PeopleNum>().objArrow.arrow;
            Assert.Contains(arrow, ObjArrowManager.GetInstance().topLeftArr);
            GameRun.Place(GameRun.Me, stop.transform.position);
            GameRun.Run("wait 5.5");
            Assert.DoesNotContain(arrow, ObjArrowManager.GetInstance().topLeftArr);
            // 5.5 s parked at the stop must fill the bus with 100 passengers and clear that stop's
            // arrow from the corner list.
            Assert.Equal(100, GameRun.Passengers(GameRun.Me));
            GameObject second = GameObject.FindWithTag("Shop");
            Assert.NotEqual(stop.transform.position, second.transform.position);
            // No rival exists until the bus reaches the second stop.
            Assert.Empty(GameRun.Rivals);
            GameRun.Place(GameRun.Me, second.transform.position);
            Assert.Contains("msgTxt \"出现同行了,小心他抢走我们的乘客！\"", GameRun.Run("wait 1.7", "screen"));
            Assert.Single(GameRun.Rivals);
            Assert.Contains("NewGuide [c1=3]", GameRun.Run("click NewGuide", "wait 0.6", "screen"));
            GameRun.Run("click NewGuide", "wait 1.6");
            Assert.Equal(1, Time.timeScale);

            // The rival rams the bus out of the stop now and then; a player drives back in.
            for (int i = 0; i < 15 && GameObject.FindWithTag("Shop") != null; i++)
            {
                GameRun.Place(GameRun.Me, second.transform.position);
                GameRun.Run("wait 0.5");
            }
            Assert.Null(GameObject.FindWithTag("Shop"));
            Assert.Contains("effect shows jingchalaile2(Clone)", GameRun.Run("screen"));
            Assert.Contains("msgTxt \"当心啦！警车出动啦,被他们抓到会有惩罚的！\"", GameRun.Run("wait 4", "screen"));
            Assert.Single(GameObject.FindGameObjectsWithTag("Cop"));
            Assert.Contains("NewGuide [c1=4]", GameRun.Run("click NewGuide", "wait 0.6", "screen"));
            string countdown = GameRun.Run("click NewGuide", "wait 2.1", "screen");
            Assert.Contains("msgTxt \"倒计时结束之前,载客越多名次就越高！\"", countdown);
            // The countdown shows only three seconds left, so the 15 s wait below runs to the
            // result.
            Assert.Contains("TimeTf \"00:03\"", countdown);
            // The camera now follows the bus at a fixed offset from it.
            Assert.True(Vector3.Distance(GameRun.Me.transform.position + new Vector3(-0.525f, 3.74f, 3.295f), GameRun.Find("map/Camera").transform.position) < 0.01f);

            int mine = (int)GameRun.Passengers(GameRun.Me);
            string result = GameRun.Run("click NewGuide", "wait 15", "screen");
            Assert.Contains("nameTf \"勤劳的司机\"\n        num \"" + mine + "\"", result);
            Assert.Contains("nameTf \"IP,IQ,IC卡,通通告诉我密码\"", result);
            Assert.Contains("effect shows 2jisuanhua(Clone)", result);
            // Exp is the integer share of passengers over 10, for example 100 passengers give
            // "10".
            Assert.Equal((mine / 10).ToString(), GameRun.Pref("exp"));
            // The tutorial counts as finished only once the player goes home; until then
            // isNewGuide is not written at all.
            Assert.Null(GameRun.Pref("isNewGuide"));
            string home = GameRun.Run("click backHome", "wait 1", "screen");
            Assert.Equal("0", GameRun.Pref("isNewGuide"));
            Assert.DoesNotContain("NewGuide", home);
            // With the tutorial done, pressing play must open the gift screen instead of the
            // tutorial.
            Assert.Contains("FightGiftUI", GameRun.Run("click playBtn", "wait 0.5", "screen"));
        }

        [Theory]
        [InlineData(0, 0, 15, "Lv.0新手上路", "1/50")]
        [InlineData(3, 1199, 20, "Lv.4究极路霸", "1/9999")]
        public void TheTutorialsResultSendsOneOrbAPointOfExpAndLevelsUpPastTheLastLevel(int level, int saved, int score, string shown, string exp)
        {
            // A round ended early, with no passengers, stands in for the tutorial's.
            GameRun.StartRound("levels\t" + level, "exp\t" + saved);
            GameRun.Run("wait 3.1");
            // The count is forced to 2 so the round runs out during the next 3 s wait.
            GameRun.Fight.count = 2;
            GameRun.Run("wait 3");
            GameRun.Me.GetComponent<PeopleNum>().num = score;
            // The player's bus is put both in the list of ranked buses and as the bus whose result
            // is shown.
            UIManager.GetInstance().showGuideResult(new List<GameObject>(GameRun.Rivals) { GameRun.Me }, GameRun.Me);
            string result = GameRun.Run("wait 8", "screen");
            Assert.Contains("level \"" + shown + "\"", result);
            // Both rows expect exp to read 1 over that level's cap: the first keeps level 0 with 1
            // of 50, and the second goes up from 3 with 1199 saved to level 4 showing 1 of 9999.
            Assert.Contains("exp \"" + exp + "\"", result);
            Assert.Contains("num \"" + score + "\"", result);
        }
    }
}
