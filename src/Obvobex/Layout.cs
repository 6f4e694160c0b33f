/*
 * Wraps paired GUILayout begin and end calls in IDisposable scopes, so that a using block closes
 * the group it opened even when its body leaves early. Horizontal, Vertical and Area begin their
 * group in the constructor and end it in Dispose. AlignToCenter works differently: it places an
 * empty label that expands to fill the width before the content and another after it, which pushes
 * the content to the middle. In each class the _disposed flag turns a second Dispose into a no-op,
 * so the closing call is never issued twice by one instance.
 */
using System;
using UnityEngine;

namespace Obvobex
{
    public class Layout
    {
        public class Horizontal : IDisposable
        {
            private bool _disposed;

            public Horizontal()
            {
                GUILayout.BeginHorizontal();
            }

            public void Dispose()
            {
                if (_disposed) return;
                GUILayout.EndHorizontal();
                _disposed = true;
            }
        }

        public class AlignToCenter : IDisposable
        {
            private bool _disposed;

            public AlignToCenter()
            {
                GUILayout.Label(string.Empty, GUILayout.ExpandWidth(true));
            }


            public void Dispose()
            {
                if (_disposed) return;
                GUILayout.Label(string.Empty, GUILayout.ExpandWidth(true));
                _disposed = true;
            }
        }

        public class Vertical : IDisposable
        {
            private bool _disposed;

            public Vertical()
            {
                GUILayout.BeginVertical();
            }

            public void Dispose()
            {
                if (_disposed) return;
                GUILayout.EndVertical();
                _disposed = true;
            }
        }

        public class Area : IDisposable
        {
            private bool _disposed;

            public Area(Rect rect)
            {
                GUILayout.BeginArea(rect);
            }

            public void Dispose()
            {
                if (_disposed) return;
                GUILayout.EndArea();
                _disposed = true;
            }
        }
    }

}
