using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obvobex
{
    /// <summary>
    /// Log entries by key; each entry keeps its messages by text, and each message the history of
    /// its records.
    /// </summary>
    public static class Console
    {
        public static Dictionary<object, Entry> entries = new Dictionary<object, Entry>();

        /// <summary>
        /// An entry made here has no owner, so noMonobeh keeps it from being removed.
        /// </summary>
        public static void Log(string key, string message, string stackTrace, Color color)
        {
            Entry entry;
            if (!entries.TryGetValue(key, out entry))
            {
                entry = new Entry();
                entry.noMonobeh = true;
                entries[key] = entry;
            }
            entry.Add(message, stackTrace, color);
        }

        public static void ClearAll()
        {
            entries.Clear();
        }
    }

    public class Entry
    {
        public MonoBehaviour owner;
        public bool noMonobeh;
        public bool open;
        public Color color;
        public DateTime lastTime;

        private readonly Dictionary<string, Message> _messages = new Dictionary<string, Message>();

        public Dictionary<string, Message> GetMessageHolder()
        {
            return _messages;
        }

        public void RemoveMessage(string text)
        {
            _messages.Remove(text);
        }

        /// <summary>
        /// A repeated text keeps its message and takes the new stack trace as its Value.
        /// </summary>
        public void Add(string text, string stackTrace, Color color)
        {
            Message message;
            if (!_messages.TryGetValue(text, out message))
            {
                message = new Message();
                _messages[text] = message;
            }
            message.Value = stackTrace;
            message.color = color;
            message.lastTime = DateTime.Now;
            message.history.Add(new Record { lastTime = message.lastTime, Value = stackTrace });
            this.color = color;
            lastTime = message.lastTime;
        }
    }

    public class Message
    {
        public string Value;
        public Color color;
        public DateTime lastTime;
        public bool open;
        public Vector2 scroll;
        public List<Record> history = new List<Record>();
    }

    public class Record
    {
        public DateTime lastTime;
        public string Value;
    }

    public static class ColorExtensions
    {
        public static Color A(this Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
