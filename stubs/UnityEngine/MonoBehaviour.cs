// Stand-in for the Unity engine (UnityEngine): plain .NET replacement so the game runs without Unity.
// MonoBehaviour life cycle, messages called by name, coroutines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;

        // Called when the object is (or becomes) active in the hierarchy.
        internal void Activate()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                Host.pendingStart.Add(this);
                Messages.Call(this, "Awake");
            }
            if (enabled && !enableSent && !destroyed && gameObject.activeInHierarchy)
            {
                enableSent = true;
                Messages.Call(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            StopAllCoroutines();
            if (!enableSent) return;
            enableSent = false;
            Messages.Call(this, "OnDisable");
        }

        internal void EnabledChanged()
        {
            if (enabled) Activate();
            else if (enableSent) { enableSent = false; Messages.Call(this, "OnDisable"); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Host.coroutines) if (co.owner == this && co.routine == routine) co.done = true;
        }

        /// <summary>
        /// Unity stops by name only the routines started by name (StartCoroutine(string)), which
        /// nothing here does: a routine started from an iterator runs on.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Host.coroutines) if (co.owner == this) co.done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        private int resumeFrame;
        private float resumeTime;
        private Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready => !done && Time.frameCount >= resumeFrame && Time.time >= resumeTime && (waitFor == null || waitFor.done);

        // Runs the routine to its next yield and records what it waits for.
        internal void Step()
        {
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            resumeFrame = Time.frameCount + 1;
            resumeTime = 0;
            waitFor = null;
            switch (routine.Current)
            {
                case WaitForSeconds w: resumeTime = Time.time + w.seconds; break;
                case Coroutine c: waitFor = c; break;
                case IEnumerator nested: waitFor = owner.StartCoroutine(nested); break;
            }
        }
    }

    /// <summary>Finds message methods (Awake, Update, OnTriggerEnter...) by name on a class hierarchy, private ones too.</summary>
    internal static class Messages
    {
        private static readonly ConcurrentDictionary<(Type, string), MethodInfo> cache = new();

        internal static MethodInfo Find(Type type, string name) => cache.GetOrAdd((type, name), key =>
        {
            for (var t = key.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == key.Item2 && m.GetParameters().Length <= 1 && !m.IsAbstract && !m.ContainsGenericParameters) return m;
            return null;
        });

        /// <summary>Calls the message if the class has it; exceptions are logged as Unity does.</summary>
        internal static void Call(Object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
