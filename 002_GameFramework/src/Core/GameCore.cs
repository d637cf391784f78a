/*
 * Registers the scene's objects and resolves them by type. Add binds [Bind] fields and, after
 * Activate, calls OnAwake at once, while Activate wakes whatever was added before it. Get creates
 * missing ICreateOnRequest types, loading DataSession types rather than constructing them.
 * GetService matches modules by their declared service interface instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameFramework.Core
{
    /// <summary>
    /// The scene's objects in the order added. Get looks for the exact type first, then for the
    /// first assignable object, and creates an ICreateOnRequest type when there is none.
    /// </summary>
    public class GameCore : IGameCore
    {
        private readonly List<object> _objects = new List<object>();
        /// <summary>
        /// Set once by Activate; Clear does not reset it.
        /// </summary>
        private bool _activated;

        public T Add<T>() where T : class, new()
        {
            return (T) Add(Create(typeof(T)));
        }

        /// <summary>
        /// Binds the object's [Bind] fields; once the core is activated, an IAwake gets OnAwake
        /// here at once.
        /// </summary>
        public object Add(object obj)
        {
            // Adding an object already held returns it unchanged, without binding or waking it
            // again.
            if (obj == null || _objects.Contains(obj))
                return obj;

            _objects.Add(obj);
            Bind(obj);

            if (_activated && obj is IAwake awake)
                awake.OnAwake();

            return obj;
        }

        public T Get<T>()
        {
            return (T) Get(typeof(T));
        }

        public object Get(Type t)
        {
            var obj = Find(t);
            // Only ICreateOnRequest types are created on a miss, through Add so they are bound
            // and, once activated, awoken; others give null.
            if (obj == null && typeof(ICreateOnRequest).IsAssignableFrom(t))
                obj = Add(Create(t));
            return obj;
        }

        public T GetService<T>()
        {
            foreach (var obj in _objects)
            {
                // Matches the module's declared ServiceInterface, not its own type; the first
                // match wins.
                if (obj is IGameModule module && module.ServiceInterface == typeof(T))
                    return (T) obj;
            }
            return default(T);
        }

        public void Remove(object obj)
        {
            _objects.Remove(obj);
        }

        public bool Contains(object obj)
        {
            return _objects.Contains(obj);
        }

        public bool Contains(Type t)
        {
            return Find(t) != null;
        }

        public void Clear()
        {
            _objects.Clear();
        }

        /// <summary>
        /// Every IAwake added so far gets OnAwake, in the order added; objects added meanwhile get
        /// it once, when added.
        /// </summary>
        public void Activate()
        {
            if (_activated)
                return;

            _activated = true;
            // A snapshot, since OnAwake may add or remove objects; those added meanwhile were
            // woken in Add, as _activated is already set.
            foreach (var obj in _objects.ToArray())
            {
                // Skips objects that an earlier OnAwake in this pass removed.
                if (obj is IAwake awake && _objects.Contains(obj))
                    awake.OnAwake();
            }
        }

        public void SaveSessions()
        {
            foreach (var data in _objects.OfType<DataSession>().ToArray())
                SaveSession(data);
        }

        public void SaveSession(DataSession data)
        {
            data.Save();
        }

        internal IEnumerable<object> LiveComponents()
        {
            return _objects.Where(obj => obj is Component component && component != null).ToArray();
        }

        private object Find(Type t)
        {
            foreach (var obj in _objects)
            {
                // An exact type beats an assignable one added earlier: with Derived added before
                // Base, Get(Base) returns Base, not Derived.
                if (obj.GetType() == t)
                    return obj;
            }
            foreach (var obj in _objects)
            {
                if (t.IsInstanceOfType(obj))
                    return obj;
            }
            return null;
        }

        private static object Create(Type t)
        {
            // Other types need a public parameterless constructor for Activator.CreateInstance.
            return typeof(DataSession).IsAssignableFrom(t) ? DataSession.Load(t) : Activator.CreateInstance(t);
        }

        private static void Bind(object obj)
        {
            if (!(obj is MonoBehaviour behaviour))
                return;

            foreach (var field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var bind = field.GetCustomAttribute<BindAttribute>();
                // Overwrites the field with the first component of its type on the object or its
                // children, inactive included, or null.
                if (bind != null && bind.Type == BindAttribute.BindType.Children)
                    field.SetValue(obj, behaviour.GetComponentInChildren(field.FieldType, true));
            }
        }
    }
}
