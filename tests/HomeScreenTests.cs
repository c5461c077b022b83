// The home screen's jobs, through the example's scene and commands.
using System;
using Game.CrazyBus.Scripts;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    /// <summary>
    /// Each test starts the home scene with GameRun.Start and drives it through text commands
    /// passed to GameRun.Run. Run returns everything those commands print, including what "screen"
    /// dumps, as one string that the assertions search.
    /// </summary>
    public class HomeScreenTests
    {
        [Fact]
        public void StartShowsTheHomeScreenPlaysItsMusicSlidesTheBusInAndCountsTheDay()
        {
            GameRun.Start();
            Animator bus = GameRun.Find("Car5Login(Clone)").GetComponent<Animator>();
            // The slide-in trigger must not have fired by 0.9 seconds and must have fired exactly
            // once by 1.1 seconds, so it is set between those two moments.
            GameRun.Run("wait 0.9");
            Assert.Empty(bus.triggers);
            string screen = GameRun.Run("wait 0.2", "screen");
            Assert.Equal(new[] { "New Trigger" }, bus.triggers);
            Assert.Contains("nameTf \"勤劳的司机\"", screen);
            // An indented "red" line appears while the name is the default. The second test shows
            // it disappears once a name is typed.
            Assert.Contains("    red\n", screen);
            Assert.Contains("icon [c1=0]", screen);
            Assert.Contains("expTxt \"0/50\"", screen);
            Assert.Contains("expBar value=0", screen);
            Assert.Contains("music: bgm1, music volume 1", screen);
            // After this first start, the login title reached in the skin list by scrolling to 5
            // reads 1 of 3.
            Assert.Contains("title \"登录3天\\n1/3\"", GameRun.Run("click skinUI", "scroll List 5", "screen"));
        }

        [Fact]
        public void ATypedNameReplacesTheDefaultAndLastsAndAnEmptyOneBringsTheDefaultBack()
        {
            GameRun.Start();
            string screen = GameRun.Run("type nameTf Bob", "screen");
            Assert.Contains("nameTf \"Bob\"", screen);
            Assert.DoesNotContain("    red\n", screen);
            // Restart keeps the stored name, so "Bob" is read back. Typing into nameTf with no
            // text then restores the default name.
            GameRun.Restart();
            Assert.Contains("nameTf \"Bob\"", GameRun.Run("screen"));
            Assert.Contains("nameTf \"勤劳的司机\"", GameRun.Run("type nameTf", "screen"));
        }

        [Fact]
        public void SettingsMuteLastsAcrossARestartAndVibrationBuzzesWhenTurnedOn()
        {
            GameRun.Start();
            Assert.Contains("setView [c1=1]", GameRun.Run("click setBtn", "screen"));
            Assert.Contains("music volume 0, effects volume 0", GameRun.Run("click soundBtn", "screen"));
            // Vibration starts on, so the first ShakeBtn click turns it off and prints no buzz.
            // The second click turns it back on and buzzes with 300.
            Assert.DoesNotContain("ShockPhoneTime", GameRun.Run("click ShakeBtn"));
            Assert.Contains("ShockPhoneTime 300", GameRun.Run("click ShakeBtn"));
            Assert.Contains("setView [c1=0]", GameRun.Run("click setBtn", "screen"));
            // The mute survives the restart: soundBtn comes back selected and both volumes stay at
            // 0.
            GameRun.Restart();
            string screen = GameRun.Run("click setBtn", "screen");
            Assert.Contains("soundBtn selected", screen);
            Assert.Contains("music volume 0, effects volume 0", screen);
        }

        [Fact]
        public void ALockedSkinCannotBeEquippedAndAnUnlockedOneIsWornByTheHomeBus()
        {
            GameRun.Start();
            string screen = GameRun.Run("click skinUI", "screen");
            Assert.Contains("title \"公交车\"", screen);
            Assert.Contains("btn [c1=1]", screen);
            // The second entry, reached by "scroll List 1", is locked, which shows as btn state 2.
            // A click on it makes Run throw ArgumentException.
            Assert.Contains("btn [c1=2]", GameRun.Run("scroll List 1", "screen"));
            Assert.Throws<ArgumentException>(() => GameRun.Run("click btn"));
            // The skin_video_success event unlocks the shown entry, so its btn state returns to 1.
            EventManager.GetInstance.DispatchEvent("skin_video_success");
            Assert.Contains("btn [c1=1]", GameRun.Run("screen"));
            // Equipping closes SkinUI within 0.1 seconds and stores index 1 under currentSkin. The
            // home bus body then wears the blue material.
            Assert.DoesNotContain("SkinUI", GameRun.Run("click btn", "wait 0.1", "screen"));
            Assert.Equal("1", GameRun.Pref("currentSkin"));
            var body = GameRun.Find("Car5Login(Clone)").transform.Find("Dummy004/Dummy002/zcar002");
            Assert.Equal("Zcar01_blue", body.GetComponent<SkinnedMeshRenderer>().material.name);
        }

        [Fact]
        public void BackPausesAndAsksCancelResumesAndSureEndsTheProgram()
        {
            GameRun.Start();
            // Escape opens ExitUI and sets timeScale to 0. Both cancelBtn and closeBtn restore it
            // to 1, and sureBtn sets QuitRequested.
            Assert.Contains("  ExitUI\n", GameRun.Run("key Escape", "screen"));
            Assert.Equal(0, Time.timeScale);
            Assert.DoesNotContain("ExitUI", GameRun.Run("click cancelBtn", "screen"));
            Assert.Equal(1, Time.timeScale);
            GameRun.Run("key Escape", "click closeBtn");
            Assert.Equal(1, Time.timeScale);
            GameRun.Run("key Escape", "click sureBtn");
            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
