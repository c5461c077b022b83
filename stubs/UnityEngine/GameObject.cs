// Stand-in for UnityEngine.GameObject (no Unity here): components, tags, layers, activity, and
// the scene's look-ups by name, path and tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        Transform ownTransform;

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool enterScene)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            if (enterScene)
            {
                EnterScene();
            }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            if (value && inScene && activeInHierarchy)
            {
                AwakeTree();
            }
        }

        /// <summary>Puts a new tree in the scene: Awake runs at once on its active components.</summary>
        internal void EnterScene()
        {
            foreach (var go in SelfAndDescendants())
            {
                go.inScene = true;
            }
            EngineLoop.SceneChanged();
            if (transform.parent == null)
            {
                EngineLoop.roots.Add(this);
            }
            if (activeInHierarchy)
            {
                AwakeTree();
            }
        }

        void AwakeTree()
        {
            foreach (var go in SelfAndDescendants().ToList())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    behaviour.AwakeOnce();
                }
            }
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
            {
                foreach (var go in child.gameObject.SelfAndDescendants())
                {
                    yield return go;
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            EngineLoop.SceneChanged();
            if (inScene && activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.AwakeOnce();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                list.AddRange(go.components.OfType<T>());
            }
            return list.ToArray();
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (var component in components)
            {
                component.destroyed = true;
            }
            destroyed = true;
            transform.DetachFromParent();
            EngineLoop.roots.Remove(this);
            EngineLoop.SceneChanged();
        }

        static IEnumerable<GameObject> ActiveSceneObjects()
        {
            return EngineLoop.SceneObjects().Where(go => !go.destroyed && go.activeInHierarchy);
        }

        /// <summary>An active scene object by name, or by a path from a root ("map/Camera/Main Camera").</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                foreach (var root in EngineLoop.roots.ToList())
                {
                    if (root.name == path.Substring(0, slash) && root.activeInHierarchy)
                    {
                        Transform found = root.transform.Find(path.Substring(slash + 1));
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            return ActiveSceneObjects().FirstOrDefault(go => go.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return ActiveSceneObjects().FirstOrDefault(go => go.tag == tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return ActiveSceneObjects().Where(go => go.tag == tag).ToArray();
        }
    }
}
