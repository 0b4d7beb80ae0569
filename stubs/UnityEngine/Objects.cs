// A stand-in for the Unity engine, not the engine: objects, components and the transform hierarchy,
// written from what the game's scripts and the host call. It leaves out the renderer, the physics
// simulation, sound output, serialisation and the editor.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Copies the object and its children into the scene, each component a new instance with
        /// the original's field values; Awake runs on the copy at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Copy(parent, original.name + "(Clone)");
            EngineHost.Awaken(copy);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public string tag = "Untagged";

        /// <summary>
        /// A new object is a root of the scene being built or played.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            EngineHost.Roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                EngineHost.Awaken(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Gives each public List field that is still null an empty list, as the serializer does.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            foreach (var field in typeof(T).GetFields())
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            Attach(component);
            return component;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>
        /// Takes a name, or a path such as "Room1/Core"; sees active scene objects only.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject found in EngineHost.SceneObjects(true).Where(o => o.name == path[0]))
            {
                Transform current = found.transform;
                for (int i = 1; current != null && i < path.Length; i++)
                {
                    current = current.Find(path[i]);
                }
                if (current != null && current.gameObject.activeInHierarchy)
                {
                    return current.gameObject;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return EngineHost.SceneObjects(true).Where(o => o.tag == tag).ToArray();
        }

        private void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        internal GameObject Copy(Transform parent, string copyName)
        {
            var copy = new GameObject(copyName) { tag = tag, active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1))
            {
                // Components are shallow copies, so a copied script's fields still point at the
                // original's objects. Unity instead redirects references to objects inside the
                // copied hierarchy to their copies.
                copy.Attach(component.Clone());
            }
            copy.transform.Attach(parent);
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                child.Copy(copy.transform, child.name);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too here, unlike Unity's GetComponentInChildren
            // without arguments, which returns components on active objects only.
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).GetComponentInChildren<T>();
            }
            return found;
        }

        internal virtual Component Clone()
        {
            var copy = (Component)MemberwiseClone();
            copy.owner = null;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override Component Clone()
        {
            var copy = (MonoBehaviour)base.Clone();
            copy.awoken = false;
            copy.started = false;
            return copy;
        }
    }

    /// <summary>
    /// A plain 2D hierarchy: position is the parent's position plus localPosition; rotation and
    /// scale are kept but not composed.
    /// </summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 right
        {
            get { return rotation * new Vector3(1, 0, 0); }
            set { rotation = Quaternion.Euler(0, 0, (float)(Math.Atan2(value.y, value.x) * 180 / Math.PI)); }
        }

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            Attach(parent);
            position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string name)
        {
            // Only a direct child's name matches here, whereas Unity's Transform.Find also accepts
            // a path such as a/b.
            return children.FirstOrDefault(c => c.name == name);
        }

        internal void Attach(Transform parent)
        {
            if (parentTransform == null)
            {
                EngineHost.Roots.Remove(gameObject);
            }
            else
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent == null)
            {
                EngineHost.Roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
        }
    }
}
