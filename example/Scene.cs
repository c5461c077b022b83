// The host's part of the engine for the game's one scene: builds the objects InitGame's fields
// expect (the round's map with its points, zones and camera, the home screen's set, the shadow,
// the audio and the Back-key handler), then adds InitGame. No engine scene is read: this is it.
using System.Reflection;
using Game.CrazyBus.Scripts;
using UnityEngine;

namespace CrazyBus.Example
{
    /// <summary>
    /// Build makes the whole scene in one call, before Program runs its first frame. InitGame is
    /// added last, so every object it is given already exists.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Eight map points on the ground plane, tagged "Point" by Build.
        /// </summary>
        static readonly Vector3[] Points =
        {
            new Vector3(-3, 0, -3), new Vector3(-3, 0, 0), new Vector3(-3, 0, 3), new Vector3(1, 0, -4.5f),
            new Vector3(1, 0, 4.5f), new Vector3(5, 0, -3), new Vector3(5, 0, 0), new Vector3(5, 0, 3)
        };

        /// <summary>
        /// Seven shop points inside the ring of map points, tagged "ShopPoint".
        /// </summary>
        static readonly Vector3[] ShopPoints =
        {
            new Vector3(-1.5f, 0, -1.5f), new Vector3(-1.5f, 0, 1.5f), new Vector3(1, 0, -2.5f),
            new Vector3(1, 0, 2.5f), new Vector3(3.5f, 0, -1.5f), new Vector3(3.5f, 0, 1.5f), new Vector3(1, 0, 0)
        };

        /// <summary>
        /// The position is local to the parent, since SetParent keeps no world position.
        /// </summary>
        static GameObject Child(GameObject parent, string name, Vector3 position, string tag = "Untagged")
        {
            var go = new GameObject(name);
            go.tag = tag;
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = position;
            return go;
        }

        static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = isTrigger;
            return box;
        }

        public static void Build()
        {
            var map = new GameObject("map");
            // A box 1 high centred at y -0.5 puts the ground's top at y 0, level with the points.
            // It spans x -9 to 11 and z -10 to 10, so every point is on it.
            Box(Child(map, "Ground", new Vector3(1, -0.5f, 0)), new Vector3(20, 1, 20), false);
            GameObject cameraParent = Child(map, "Camera", new Vector3(0, 3.74f, 3.3f));
            GameObject mainCamera = Child(cameraParent, "Main Camera", Vector3.zero);
            mainCamera.AddComponent<Camera>();
            // Looks down at the car from the offset InitGame keeps between them.
            mainCamera.transform.localRotation = Quaternion.LookRotation(new Vector3(0.525f, -3.74f, -3.295f));
            for (int i = 0; i < Points.Length; i++)
            {
                Child(map, "Point", Points[i], "Point");
            }
            for (int i = 0; i < ShopPoints.Length; i++)
            {
                Child(map, "ShopPoint", ShopPoints[i], "ShopPoint");
            }
            Child(map, "CopPoint", new Vector3(-3, 0, -7), "CopPoint");
            Child(map, "CopPoint2", new Vector3(5, 0, 7), "CopPoint2");
            // The zones are on Ignore Raycast, so the wheels' rays pass through them to the ground.
            GameObject speed = Child(map, "Speed", new Vector3(1, 0.25f, -7), "Speed");
            speed.layer = 2;
            // The trigger covers y 0 to 0.5 just above the ground, so a car drives into it rather
            // than onto it.
            Box(speed, new Vector3(1.5f, 0.5f, 1), true);
            GameObject water = Child(map, "Water", new Vector3(1, 0.25f, 8.5f), "Water");
            water.layer = 2;
            Box(water, new Vector3(3, 0.5f, 1), true);

            // map2 is given to InitGame empty.
            var map2 = new GameObject("map2");

            var shadow = new GameObject("shadow");
            shadow.AddComponent<ShadowProjector>();
            // Inactive from the start.
            shadow.SetActive(false);

            var shouye = new GameObject("shouye");
            Child(shouye, "Camera", new Vector3(0, 1, -3)).AddComponent<Camera>();
            // Five figures named "01" to "05", at x -2 to 2.
            for (int i = 1; i <= 5; i++)
            {
                GameObject human = Child(Child(shouye, "0" + i, new Vector3(i - 3, 0, 1)), "human", Vector3.zero);
                human.AddComponent<Animation>();
                human.AddComponent<RandomPlayAniOnStart>();
            }

            var audio = new GameObject("AudioManager");
            var manager = audio.AddComponent<AudioManager>();
            manager.audio = audio.AddComponent<AudioSource>();
            manager.sound = audio.AddComponent<AudioSource>();
            // Every public AudioClip field gets a clip named after the field.
            foreach (FieldInfo field in typeof(AudioManager).GetFields())
            {
                if (field.FieldType == typeof(AudioClip))
                {
                    field.SetValue(manager, new AudioClip { name = field.Name });
                }
            }

            new GameObject("Exit").AddComponent<Exit>();

            var init = new GameObject("InitGame").AddComponent<InitGame>();
            init.map = map;
            init.map2 = map2;
            init.shadow = shadow;
            init.shouye = shouye;
            // These fields are set right after AddComponent, before any frame runs.
            init.cameraParent = cameraParent;
        }
    }
}
