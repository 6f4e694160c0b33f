/*
 * Update toggles the window with openKey. ConsoleWindow draws one foldout per entry in
 * Obvobex.Console.entries, showing its messages and, on request, their history. Each message's
 * color fades after its last update. Entries whose owner was destroyed, or that have no messages
 * left, are collected during drawing and removed only in the Repaint pass. OnDisable unregisters
 * the log callback and empties the shared console.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Obvobex;

/// <summary>
/// Forwards every Unity log message into Obvobex.Console and draws the collected entries in a
/// window that openKey shows and hides.
/// </summary>
public class ObvobexConsoleRuntime : MonoBehaviour
{
    public KeyCode openKey = KeyCode.BackQuote;
    public Rect position = new Rect(10, 10, 512, 512);

    /// <summary>
    /// Seconds after a message's last update over which its color fades, both in the entry header
    /// and in the message row.
    /// </summary>
    private const float LifeTime = 10f;
    /// <summary>
    /// Caps the rows drawn from each message history.
    /// </summary>
    private const float HistorySteps = 128;
    /// <summary>
    /// Age in seconds beyond which Autoclear drops a message.
    /// </summary>
    private int _autoClearAge = 180;
    private Vector2 _scroll;
    private bool _show;
    private bool _autoClear;

    public void OnEnable()
    {
        // OnDisable later registers null, which removes this handler again.
        Application.RegisterLogCallback(LogCallback);
    }

    void LogCallback(String condition, String stackTrace, LogType type)
    {
        Color color = Color.white;
        // Log and any other type stay white.
        switch (type)
        {
            case LogType.Error:
            case LogType.Exception:
            case LogType.Assert:
                color = Color.red;
                break;
            case LogType.Warning:
                color = Color.yellow;
                break;
        }
        Obvobex.Console.Log("UNITY DEBUG", string.Format("{0} : {1}", type, condition), stackTrace, color);
    }

    void OnGUI()
    {
        if (!_show) return;
        // GUI.Window returns the rectangle after dragging, and storing it back keeps the moved
        // position.
        position = GUI.Window(3280704, position, ConsoleWindow, "Obvobex Console");
    }

    void Update()
    {
        if (Input.GetKeyDown(openKey))
        {
            _show = !_show;
        }
    }

    void ConsoleWindow(int windowID)
    {
        // Keys are gathered here because removing from entries while the foreach below enumerates
        // it would throw.
        var keysToRemove = new List<object>();
        if (Obvobex.Console.entries == null)
        {
            Debug.Log("No Entries Dictionary");
            return;
        }

        DrawHeader();

        _scroll = GUI.BeginScrollView(new Rect(5, 45, position.width - 10, position.height - 50), _scroll,
            new Rect(0, 5, position.width - 20, 5000), false, true);

        foreach (var e in Obvobex.Console.entries)
        {
            // Fade trace: with 8 s left, deathTime is 8000 ms × 0.01 = 80, so the lerp factor is
            // 10/80 = 0.125; with 1 s left it reaches 1. Once fewer than one whole second remains,
            // A(0.25f) of the color is used directly.
            var timeLeft = e.Value.lastTime.AddSeconds(LifeTime) - DateTime.Now;
            var deathTime = timeLeft.TotalMilliseconds * (LifeTime / 1000f);
            GUI.color = timeLeft.Seconds > 0 ? Color.Lerp(e.Value.color, e.Value.color.A(0.25f), (float)(LifeTime / deathTime)) : e.Value.color.A(0.25f);
            using (new Layout.Horizontal())
            {
                // Unity's == null is also true for a destroyed owner, so entries of destroyed
                // objects get removed unless they are flagged noMonobeh.
                if (e.Value.owner == null && !e.Value.noMonobeh)
                {
                    keysToRemove.Add(e.Key);
                }

                e.Value.open = GUILayout.Toggle(e.Value.open, String.Format("{0}, ({1}) (Events : {2})", e.Key, e.Value.owner != null ? e.Value.owner.name : "non MonoBehaviour", e.Value.GetMessageHolder().Count));
            }
            if (e.Value.GetMessageHolder().Count == 0)
            {
                keysToRemove.Add(e.Key);
            }

            // Pruning runs only in the Layout event, so the Layout and Repaint passes see the same
            // controls, as GUILayout requires. Messages older than _autoClearAge (180 s) are dropped.
            if (_autoClear && Event.current.type == EventType.Layout)
            {
                List<string> removeList = null;
                foreach (var val in e.Value.GetMessageHolder())
                {
                    var t = (DateTime.Now - val.Value.lastTime).TotalSeconds;
                    if (t > _autoClearAge)
                    {
                        (removeList ?? (removeList = new List<string>())).Add(val.Key);
                    }
                }
                if (removeList != null)
                {
                    foreach (var key in removeList)
                    {
                        e.Value.RemoveMessage(key);
                    }
                }
            }

            // A closed entry skips drawing, but its pruning above has still run.
            if (!e.Value.open) continue;

            foreach (var item in e.Value.GetMessageHolder())
            {
                GUI.color = Color.white;
                item.Value.open = GUILayout.Toggle(item.Value.open,
                    new GUIContent(String.Format("Show History (messages : {0})", item.Value.history.Count),
                        "Show last 128 records"));
                using (new Layout.Horizontal())
                {
                    // No zero padding is used, so the time shows as, for example, 9:5:3:42.
                    var lastTime = String.Format("{0}:{1}:{2}:{3}",
                        item.Value.lastTime.TimeOfDay.Hours,
                        item.Value.lastTime.TimeOfDay.Minutes,
                        item.Value.lastTime.TimeOfDay.Seconds,
                        item.Value.lastTime.Millisecond);

                    GUILayout.Label(lastTime, GUILayout.Width(90));

                    timeLeft = item.Value.lastTime.AddSeconds(LifeTime) - DateTime.Now;
                    deathTime = timeLeft.TotalMilliseconds * (LifeTime / 1000f);
                    GUI.color = timeLeft.Seconds > 0 ? Color.Lerp(item.Value.color, item.Value.color.A(0.25f), (float)(LifeTime / deathTime)) : item.Value.color.A(0.25f);
                    GUILayout.Label(string.Format("{0}\n{1}", item.Key, item.Value.Value));
                    GUILayout.Space(-60);
                    GUI.color = Color.white;
                }

                if (item.Value.open)
                {
                    item.Value.scroll = GUILayout.BeginScrollView(
                        item.Value.scroll,
                        false,
                        true,
                        GUI.skin.horizontalScrollbar,
                        GUI.skin.verticalScrollbar,
                        GUI.skin.textArea,
                        GUILayout.Width(position.width - 45), GUILayout.MinHeight(256));

                    var i = 0;
                    foreach (var h in item.Value.history)
                    {
                        using (new Layout.Horizontal())
                        {
                            var t = String.Format("{0}:{1}:{2}:{3}",
                                h.lastTime.TimeOfDay.Hours,
                                h.lastTime.TimeOfDay.Minutes,
                                h.lastTime.TimeOfDay.Seconds,
                                h.lastTime.Millisecond);
                            GUILayout.Label(t, GUILayout.Width(100));
                            GUILayout.TextArea(string.Format("{0}\n{1}", item.Key, h.Value));
                            // The break inside using still runs Dispose, so the horizontal group
                            // is closed after the 128th row.
                            if (++i == HistorySteps) break;
                        }
                    }
                    GUILayout.EndScrollView();
                    GUILayout.FlexibleSpace();
                }
                GUI.color = Color.white;
                GUILayout.Box(string.Empty, GUILayout.Height(-1), GUILayout.ExpandWidth(true));
            }
            GUI.color = Color.white;
        }

        // Removal waits for Repaint, so the Layout pass and its Repaint pass draw the same
        // controls. A key may be queued twice, for example when the owner is gone and no messages
        // are left, hence the ContainsKey check.
        if (Event.current.type == EventType.Repaint && keysToRemove.Count > 0)
        {
            foreach (var key in keysToRemove)
            {
                if (Obvobex.Console.entries.ContainsKey(key))
                {
                    Obvobex.Console.entries.Remove(key);
                }
            }

            keysToRemove.Clear();
        }

        // Without a rectangle argument, DragWindow makes the whole window a drag handle.
        GUI.EndScrollView();
        GUI.DragWindow();
    }

    void DrawHeader()
    {
        // An 18-pixel header strip; the scroll view below starts at y = 45.
        GUI.Box(new Rect(0, 0, position.width, 18), string.Empty);
        using (new Layout.Horizontal())
        {
            GUILayout.Space(10);
            if (GUILayout.Button(new GUIContent("Clear", "Clear all entries"), GUILayout.Width(60)))
            {
                Obvobex.Console.ClearAll();
            }
            // Only entry foldouts close; the history foldouts of individual messages keep their
            // state.
            if (GUILayout.Button(new GUIContent("Collapse", "Collaps all foldouts"), GUILayout.Width(70)))
            {
                var l = Obvobex.Console.entries;
                foreach (var e in l)
                {
                    e.Value.open = false;
                }
                _scroll = Vector2.zero;
            }
            if (GUILayout.Button(new GUIContent("Close", "Close Obvobex Console"), GUILayout.Width(60)))
            {
                _show = false;
                _scroll = Vector2.zero;
            }

            using (new Layout.Vertical())
            {
                GUILayout.Space(1);
                using (new Layout.Horizontal())
                {
                    _autoClear = GUILayout.Toggle(_autoClear, "Autoclear");
                }
            }
        }
    }

    void OnDisable()
    {
        Application.RegisterLogCallback(null);
        // Also clears entries that other code logged into the shared console.
        Obvobex.Console.ClearAll();
    }
}
