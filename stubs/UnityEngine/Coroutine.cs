// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate. A Coroutine runs a stack of IEnumerators (nested ones run inside it) and records what it waits for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        // Other engine instructions (e.g. AsyncOperation) override this: the coroutine waits while it is true.
        internal virtual bool KeepWaiting { get { return false; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Instruction }

        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal string m_method;
        internal bool m_done;
        internal Wait m_wait;
        internal int m_frame;
        internal double m_until;
        internal object m_on;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            m_owner = owner;
            m_root = routine;
            m_method = method;
            m_stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                switch (m_wait)
                {
                    case Wait.Frame: return Time.s_frame > m_frame;
                    case Wait.Seconds: return Time.s_frame > m_frame && Time.s_time >= m_until - 1E-06;
                    case Wait.Routine: return ((Coroutine)m_on).m_done;
                    case Wait.Instruction: return Time.s_frame > m_frame && !((YieldInstruction)m_on).KeepWaiting;
                    default: return false;
                }
            }
        }

        internal void Advance()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_done = true;
                    return;
                }
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        m_done = true;
                        foreach (Coroutine c in PlayerLoop.s_routines.ToArray())
                        {
                            if (!c.m_done && c.m_wait == Wait.Routine && c.m_on == this) c.Advance();
                        }
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    m_stack.Push((IEnumerator)y);
                    continue;
                }
                m_frame = Time.s_frame;
                m_on = y;
                if (y is WaitForSeconds)
                {
                    m_wait = Wait.Seconds;
                    m_until = Time.s_time + ((WaitForSeconds)y).m_seconds;
                }
                else if (y is WaitForFixedUpdate) m_wait = Wait.Fixed;
                else if (y is WaitForEndOfFrame) m_wait = Wait.EndOfFrame;
                else if (y is Coroutine) m_wait = ((Coroutine)y).m_done ? Wait.Frame : Wait.Routine;
                else if (y is YieldInstruction) m_wait = Wait.Instruction;
                else m_wait = Wait.Frame;
                return;
            }
        }
    }
}
