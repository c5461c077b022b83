// The scene components outside the round, each placed on objects as a scene would and run for
// some frames through the example's loop.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.CrazyBus.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CrazyBus.Tests
{
    public class ComponentTests
    {
        /// <summary>
        /// Sets the position before adding the component, so the component is attached to an object
        /// that is already in place; the new component is returned for the test to configure.
        /// </summary>
        static T Add<T>(string name, Vector3 position) where T : Component
        {
            var go = new GameObject(name);
            go.transform.position = position;
            return go.AddComponent<T>();
        }

        [Fact]
        public void CarDrivesAt89AlongItsFacingAndItsWheelMeshesTakeTheCollidersPoses()
        {
            // Reset seeds Random with 1 and clears the singletons and prefs, so each test starts
            // from the same state and random choices repeat from run to run.
            GameRun.Reset();
            var car = Add<Car>("car", Vector3.zero);
            car.gameObject.AddComponent<Rigidbody>();
            // A yaw of 90 degrees makes the car face +x, so the asserts below expect its speed and
            // travel on x alone.
            car.transform.eulerAngles = new Vector3(0, 90, 0);
            // Each collider gets its own place, (i, 1, 2), so a mesh that copied the wrong
            // collider's pose would fail its own check.
            car.m_WheelColliders = Enumerable.Range(0, 4).Select(i => Add<WheelCollider>("collider" + i, new Vector3(i, 1, 2))).ToArray();
            // Only collider 2 is tilted, so at least one wheel's rotation differs from identity
            // and the rotation check cannot pass by the meshes simply keeping their defaults.
            car.m_WheelColliders[2].transform.eulerAngles = new Vector3(30, 0, 0);
            car.m_WheelMeshes = Enumerable.Range(0, 4).Select(i => new GameObject("mesh" + i)).ToArray();
            GameRun.Run("wait 1");
            Assert.True(Vector3.Distance(new Vector3(89.408f, 0, 0), car.GetComponent<Rigidbody>().velocity) < 0.01f);
            // The lower bound is 98% of the distance one second at full speed would cover, so the
            // car must reach that speed almost at once; the upper bound leaves only a hair above
            // it.
            Assert.InRange(car.transform.position.x, 89.408f * 0.98f, 89.409f);
            for (int i = 0; i < 4; i++)
            {
                // Assert.Equal goes through Vector3.Equals, which compares the floats exactly, not
                // through the tolerant == operator.
                Assert.Equal(car.m_WheelColliders[i].transform.position, car.m_WheelMeshes[i].transform.position);
                Assert.Equal(car.m_WheelColliders[i].transform.rotation, car.m_WheelMeshes[i].transform.rotation);
            }
        }

        [Fact]
        public void CopStandsUntilGivenATargetThenTurnsTowardItAndMovesPointFourAFrame()
        {
            GameRun.Reset();
            var cop = Add<Cop>("cop", Vector3.zero);
            // Half a second with no target must leave the cop exactly where it was placed.
            GameRun.Run("wait 0.5");
            Assert.Equal(Vector3.zero, cop.transform.position);
            cop.SetTarget(new GameObject("target") { transform = { position = new Vector3(10, 0, 0) } });
            GameRun.Run("wait 0.1");
            // 2.4 is six steps of 0.4, so the example's loop runs six frames in 0.1 s, which is 60
            // frames a second.
            Assert.Equal(2.4f, cop.transform.position.magnitude, 2);
            // The target is 90 degrees off the cop's starting facing, so an angle of 5 to 7
            // degrees means it turns a little each frame rather than snapping to face the target.
            Assert.InRange(Vector3.Angle(Vector3.forward, cop.transform.forward), 5f, 7f);
        }

        [Fact]
        public void MoveScriptDrivesTowardTheDragOverGroundOnlyAndSlowsOnRelease()
        {
            GameRun.Reset();
            // A box 20 wide and 1 high, centred 0.5 below the origin, gives a ground whose top
            // lies at y 0 and which spans x and z from -10 to 10.
            Add<BoxCollider>("ground", new Vector3(0, -0.5f, 0)).size = new Vector3(20, 1, 20);
            // Heavy, as its down force is meant for a body that the ground holds up.
            var mover = Add<Rigidbody>("mover", new Vector3(0, 1, 0)).gameObject.AddComponent<MoveScript>();
            mover.GetComponent<Rigidbody>().mass = 100;
            // This body sits at x 100, beyond the ground's edge, so it checks that the drag drives
            // nothing that has no ground under it.
            var stranded = Add<Rigidbody>("stranded", new Vector3(100, 1, 0)).gameObject.AddComponent<MoveScript>();
            // The press (frame 1) and the release (frame 25) come on frames with no physics step.
            GameRun.Run("press 375 600", "wait 0.02", "move 300 600", "wait 0.3");
            Vector3 velocity = mover.GetComponent<Rigidbody>().velocity;
            // A drag from x 375 to 300 goes to the left, so the mover must turn toward -x, move
            // that way and exceed 5 in speed.
            Assert.True(mover.transform.forward.x < -0.05f && velocity.x < 0 && velocity.magnitude > 5, "velocity " + velocity);
            Assert.Equal(0, stranded.GetComponent<Rigidbody>().velocity.magnitude, 3);
            // The speed recorded before this command is the baseline; after release it must only
            // be lower.
            GameRun.Run("wait 0.05", "release", "wait 0.1");
            Assert.True(mover.GetComponent<Rigidbody>().velocity.magnitude < velocity.magnitude);
        }

        [Fact]
        public void RandomAnimationsPlayAfterRandomDelaysUnderTwoAndOneSeconds()
        {
            GameRun.Reset();
            var onCall = Add<Animation>("human", Vector3.zero);
            // One animation is started by an explicit playAni call and the other by its
            // component's own start, so both ways of starting are covered.
            onCall.gameObject.AddComponent<RandomPlayAni>().playAni();
            var onStart = Add<Animation>("human2", Vector3.zero);
            onStart.gameObject.AddComponent<RandomPlayAniOnStart>();
            GameRun.Run("wait 1");
            // One second is enough for the on-start delay, which the test name puts under one
            // second, but the call-started one may still be waiting.
            Assert.Equal(1, onStart.playCount);
            GameRun.Run("wait 1");
            Assert.Equal(1, onCall.playCount);
            // rePlay must schedule a fresh delayed play, which shows up as a second play within
            // the next second.
            onStart.GetComponent<RandomPlayAniOnStart>().rePlay();
            GameRun.Run("wait 1");
            Assert.Equal(2, onStart.playCount);
        }

        [Fact]
        public void SimpleRotationTurnsBySpeedAndAutoRotateSpinsAndCyclesSizesUntilReset()
        {
            GameRun.Reset();
            var turning = Add<SimpleRotation>("turning", Vector3.zero);
            GameRun.Run("wait 1");
            // 10 degrees after one second is the default turning speed the test expects.
            Assert.Equal(10, turning.transform.eulerAngles.y, 1);

            GameObject showcase = ResLoadManager.getRes("Prefab/Car5Skin");
            var rotate = showcase.AddComponent<AutoRotate>();
            rotate.rotate = true;
            // activeSelf reads the part's own flag, so the parent's state does not affect the
            // result.
            bool Shown(string part) => showcase.transform.Find(part).gameObject.activeSelf;
            GameRun.Run("wait 1");
            // The showcase has to spin at 60 degrees a second once rotate is set.
            Assert.Equal(60, showcase.transform.eulerAngles.y, 1);
            GameRun.Run("wait 1.5");
            // Each later check comes 2 s after the previous one, so each must find the next size
            // in the cycle shown on its own.
            Assert.True(Shown("zcar") && !Shown("scar") && !Shown("bcar"));
            GameRun.Run("wait 2");
            Assert.True(Shown("bcar") && !Shown("zcar"));
            GameRun.Run("wait 2");
            Assert.True(Shown("scar") && !Shown("bcar"));
            GameRun.Run("wait 2");
            // resetCar must bring back the small car alone and stop the spin, so the angle taken
            // next must not change over the following 2 s.
            rotate.resetCar();
            Assert.True(Shown("scar") && !Shown("zcar") && !Shown("bcar"));
            float angle = showcase.transform.eulerAngles.y;
            GameRun.Run("wait 2");
            Assert.Equal(angle, showcase.transform.eulerAngles.y);
        }

        [Fact]
        public void FpsShowsFramesPerSecondOverHalfSecondsOfRealTime()
        {
            // Start rather than Reset, as the label only shows up on the screen the built scene
            // prints.
            GameRun.Start();
            new GameObject("fps").AddComponent<FPS>();
            // After 0.1 s no half-second period has passed yet, so the label still reads zero.
            Assert.Contains("label:  0.00", GameRun.Run("wait 0.1", "screen"));
            // Halving the time scale must not change the reading: 60.00 matches the loop's 60
            // frames a real second, so the count is kept in unscaled time.
            Time.timeScale = 0.5f;
            Assert.Contains("label:  60.00", GameRun.Run("wait 1", "screen"));
        }

        [Fact]
        public void EffectDestroysItsObjectAfterItsLongestParticleButNotWhenOneLoops()
        {
            GameRun.Reset();
            var effect = new GameObject("effect");
            var child = new GameObject("sparks");
            child.transform.SetParent(effect.transform, false);
            var sparks = child.AddComponent<ParticleSystem>();
            sparks.startDelay = 0.5f;
            sparks.duration = 2;
            sparks.startLifetime = 1;
            // The glow's own duration and lifetime add up to 1.5 s at most, so an object still
            // alive at 2.4 s shows the child system's longer settings are taken into account.
            var glow = effect.AddComponent<ParticleSystem>();
            glow.duration = 1;
            glow.startLifetime = 0.5f;
            effect.AddComponent<Effect>();
            GameRun.Run("wait 2.4");
            // Object converts to false once destroyed, so these two asserts check that the object
            // is alive and then gone.
            Assert.True(effect);
            GameRun.Run("wait 0.2");
            Assert.False(effect);

            var looping = new GameObject("looping");
            // A looping system has no end, so the object must outlive three seconds.
            looping.AddComponent<ParticleSystem>().loop = true;
            looping.AddComponent<Effect>();
            GameRun.Run("wait 3");
            Assert.True(looping);
        }

        [Fact]
        public void TheSoundToggleClicksFlipsAndMutesOrUnmutesAllSound()
        {
            GameRun.Start();
            var manager = Add<ToggleSoundManager>("toggle", Vector3.zero);
            manager.clic = manager.gameObject.AddComponent<AudioSource>();
            manager.clic.clip = new AudioClip { name = "click" };
            manager.toggle = manager.gameObject.AddComponent<Toggle>();
            manager.toggle.isOn = true;
            // The toggle drives the scene's AudioManager, which is why the test uses Start and not
            // Reset.
            manager.audioListener = AudioManager.instance;
            manager.GamePadMuteUnMuteSound();
            Assert.False(manager.toggle.isOn);
            // Each press plays the click clip once; the count is only checked after the first
            // press.
            Assert.Single(manager.clic.played);
            Assert.Contains("music volume 0, effects volume 0", GameRun.Run("screen"));
            manager.GamePadMuteUnMuteSound();
            Assert.True(manager.toggle.isOn);
            Assert.Contains("music volume 1, effects volume 1", GameRun.Run("screen"));
        }

        [Fact]
        public void CarControllerPausesKeepingItsSpeedAndReactivatesOnlyWhenNoOtherCarOverlaps()
        {
            GameRun.StartRound();
            var car = GameRun.Me.GetComponent<CarController>();
            car.rb.velocity = new Vector3(1, 0, 0);
            car.Pause();
            Assert.True(car.rb.isKinematic && car.audio_.isPaused && car.objSkid_Sound.isPaused && car.obj_CarImpact_Sound.isPaused);
            GameRun.Run("wait 0.2");
            // The velocity is cleared while paused so the second Pause, which resumes, must put
            // back the speed saved when the car was paused rather than keep the zero.
            car.rb.velocity = Vector3.zero;
            car.Pause();
            Assert.False(car.rb.isKinematic || car.audio_.isPaused || car.objSkid_Sound.isPaused || car.obj_CarImpact_Sound.isPaused);
            Assert.Equal(new Vector3(1, 0, 0), car.rb.velocity);

            // A box tagged Car one unit ahead on z overlaps the car, so activation has to wait
            // until it is moved.
            var other = Add<BoxCollider>("other", GameRun.Me.transform.position + new Vector3(0, 0, 1));
            other.tag = "Car";
            car.DeactivateCar();
            Assert.True(car.rb.isKinematic);
            Assert.False(car.BodyCollider.activeSelf || car.Capsule_Front.activeSelf || car.Grp_BodyPlusBlobShadow.activeSelf || car.RayCastWheels[0].activeSelf);
            Assert.False(car.ColliderCarOnBack.GetComponent<BoxCollider>().enabled);
            car.ActivateCar();
            GameRun.Run("wait 0.2");
            // After 0.2 s the overlap is still there, so the body must stay hidden.
            Assert.False(car.BodyCollider.activeSelf);
            // Moving the blocker 5 units further clears the overlap; within 0.05 s every part must
            // come back and the body must stop being kinematic.
            other.transform.position += new Vector3(0, 0, 5);
            GameRun.Run("wait 0.05");
            Assert.True(car.BodyCollider.activeSelf && car.Capsule_Front.activeSelf && car.Grp_BodyPlusBlobShadow.activeSelf && car.RayCastWheels[0].activeSelf);
            Assert.True(car.ColliderCarOnBack.GetComponent<BoxCollider>().enabled);
            Assert.False(car.rb.isKinematic);
        }

        [Fact]
        public void ACarWithoutAnAIStartsAndShowsItsExhaustBoost()
        {
            GameRun.Reset();
            var car = (GameObject)Object.Instantiate(Resources.Load("Prefab/Car5"));
            // DestroyImmediate removes the AI at once, before the first frame runs, so the car
            // starts with no AI attached.
            Object.DestroyImmediate(car.GetComponent<CarAI>());
            GameRun.Run("wait 0.1");
            car.GetComponent<CarController>().AddSpeed();
            Assert.True(car.transform.Find("Small/weiqi/shengjiyan").gameObject.activeSelf);
        }

        [Fact]
        public void GizmosAreDrawnInTheirColoursAndTheInventoryAssetCarriesItsItems()
        {
            GameRun.Reset();
            var name = Add<gizmosName>("name", new Vector3(1, 2, 3));
            var cube = Add<gizmosCube>("cube", new Vector3(4, 5, 6));
            foreach (var script in new MonoBehaviour[] { name, cube })
            {
                // OnDrawGizmos is not public, so reflection with NonPublic is needed to call it
                // outside an editor.
                script.GetType().GetMethod("OnDrawGizmos", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(script, null);
            }
            // Gizmos.drawn keeps the calls in order: the sphere of the name marker, then the
            // cube's solid draw before its wire one.
            Assert.Equal(new[]
            {
                "sphere (1.00, 2.00, 3.00) 0.25 RGBA(1.000, 0.092, 0.016, 0.500)",
                "cube (4.00, 5.00, 6.00) RGBA(0.000, 0.900, 1.000, 0.500)",
                "wirecube (4.00, 5.00, 6.00) RGBA(0.000, 0.900, 1.000, 0.500)"
            }, Gizmos.drawn);

            var inventory = ScriptableObject.CreateInstance<InventoryGlobalPrefs>();
            // A new asset must come with an empty list, not null, so Add works right away.
            Assert.Empty(inventory.inventoryItem);
            inventory.inventoryItem.Add(new ItemGlobalPrefs { b_TestMode = true, list_playerType = new List<bool> { true, false } });
            var copy = Object.Instantiate(inventory);
            // The copy must hold its own list carrying equal items, so changing one asset's list
            // does not change the other's.
            Assert.NotSame(inventory.inventoryItem, copy.inventoryItem);
            Assert.True(copy.inventoryItem.Single().b_TestMode);
            Assert.Equal(new[] { true, false }, copy.inventoryItem.Single().list_playerType);
        }
    }
}
