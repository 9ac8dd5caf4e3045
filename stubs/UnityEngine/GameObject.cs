// Stand-in for Unity's GameObject (UnityEngine is not available here): components, tag, active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool dontDestroyOnLoad;
        Transform _transform;

        public GameObject() : this("New Game Object") { }

        // typeof(RectTransform) among the components makes the transform a RectTransform.
        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components ?? Type.EmptyTypes, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components ?? Type.EmptyTypes)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            _transform = rectTransform ? new RectTransform() : new Transform();
            Engine.objects.Add(this);
            Attach(_transform);
        }

        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares text. Unity throws
        /// when a tag that is not defined in its tag manager is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public Transform transform => _transform;
        public GameObject gameObject => this;

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (_transform.parent is null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy)
            {
                if (was) Engine.DeactivateTree(this);
                else Engine.ActivateTree(this);
            }
        }

        /// <summary>
        /// Any T is accepted here, and a type that matches nothing gives default. Unity throws an
        /// ArgumentException when T is neither a Component nor an interface.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type.");
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && !Engine.building && activeInHierarchy) Engine.Activate(mb);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
        }

        void ReplaceTransform(RectTransform rt)
        {
            Transform old = _transform;
            rt.gameObjectField = this;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.parentField = old.parentField;
            if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = rt;
            foreach (Transform ch in old.children) { ch.parentField = rt; rt.children.Add(ch); }
            components[components.IndexOf(old)] = rt;
            old.destroyed = true;
            _transform = rt;
        }
    }
}
