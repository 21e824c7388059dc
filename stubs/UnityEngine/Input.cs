// Stand-in for UnityEngine's Input and KeyCode (Unity engine), written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HeldState<KeyCode> s_Keys = new HeldState<KeyCode>();
        internal static readonly HeldState<int> s_Mouse = new HeldState<int>();

        public static bool GetKey(KeyCode inKey)
        {
            return s_Keys.Held(inKey);
        }

        public static bool GetKeyDown(KeyCode inKey)
        {
            return s_Keys.Down(inKey);
        }

        public static bool GetKeyUp(KeyCode inKey)
        {
            return s_Keys.Up(inKey);
        }

        public static bool GetMouseButton(int inButton)
        {
            return s_Mouse.Held(inButton);
        }

        public static bool GetMouseButtonDown(int inButton)
        {
            return s_Mouse.Down(inButton);
        }

        public static bool GetMouseButtonUp(int inButton)
        {
            return s_Mouse.Up(inButton);
        }
    }

    // Held state as the host feeds it; each frame reads a snapshot taken at the start of the Step,
    // and Down/Up are the changes since the previous snapshot.
    internal sealed class HeldState<TKey>
    {
        readonly HashSet<TKey> m_Live = new HashSet<TKey>();
        HashSet<TKey> m_Frame = new HashSet<TKey>();
        HashSet<TKey> m_Previous = new HashSet<TKey>();

        internal void Set(TKey inKey, bool inHeld)
        {
            if (inHeld)
            {
                m_Live.Add(inKey);
            }
            else
            {
                m_Live.Remove(inKey);
            }
        }

        internal void BeginFrame()
        {
            m_Previous = m_Frame;
            m_Frame = new HashSet<TKey>(m_Live);
        }

        internal void Clear()
        {
            m_Live.Clear();
            m_Frame.Clear();
            m_Previous.Clear();
        }

        internal bool Held(TKey inKey)
        {
            return m_Frame.Contains(inKey);
        }

        internal bool Down(TKey inKey)
        {
            return m_Frame.Contains(inKey) && !m_Previous.Contains(inKey);
        }

        internal bool Up(TKey inKey)
        {
            return !m_Frame.Contains(inKey) && m_Previous.Contains(inKey);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }
}
