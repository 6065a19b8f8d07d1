// Stand-in for UnityEngine.MonoBehaviour, coroutines and their yield instructions, and the script
// attributes the game uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.Coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines.ToArray()) co.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Time, Realtime, EndOfFrame, Fixed, Other }

        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal float m_Until;
        internal int m_Frame;
        internal Coroutine m_Other;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        internal bool Ready(Wait phase)
        {
            if (m_Done) return false;
            switch (m_Wait)
            {
                case Wait.Frame: return phase == Wait.Frame && Time.frameCount > m_Frame;
                case Wait.Time: return phase == Wait.Frame && Time.frameCount > m_Frame && Time.time >= m_Until;
                case Wait.Realtime: return phase == Wait.Frame && Time.frameCount > m_Frame && Time.realtimeSinceStartup >= m_Until;
                case Wait.Other: return phase == Wait.Frame && (m_Other == null || m_Other.m_Done);
                default: return phase == m_Wait;
            }
        }

        internal void Advance()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue;
                }
                m_Frame = Time.frameCount;
                switch (top.Current)
                {
                    case IEnumerator nested:
                        m_Stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        m_Wait = Wait.Time; m_Until = Time.time + w.m_Seconds; return;
                    case WaitForSecondsRealtime w:
                        m_Wait = Wait.Realtime; m_Until = Time.realtimeSinceStartup + w.m_Seconds; return;
                    case WaitForEndOfFrame _:
                        m_Wait = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _:
                        m_Wait = Wait.Fixed; return;
                    case Coroutine other:
                        m_Wait = Wait.Other; m_Other = other; return;
                    default:
                        m_Wait = Wait.Frame; return;
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// Header text and range bounds are dropped in this stub, while Unity's HeaderAttribute and
    /// RangeAttribute keep them in public header, min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// Takes no fileName, menuName or order, which Unity's CreateAssetMenuAttribute has as
    /// properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { }

    /// <summary>
    /// Takes one type per attribute, while Unity's RequireComponent also has constructors taking
    /// two or three types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;
        public RequireComponent(Type type) { m_Type = type; }
    }

    public static class Debug
    {
        /// <summary>
        /// Prints to standard error with a prefix rather than to Unity's console and log.
        /// </summary>
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }

        public static void LogException(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Engine.Exceptions.Add(e);
            Console.Error.WriteLine("exception: " + e);
        }
    }
}
