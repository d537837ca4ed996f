// Stand-in for the Unity engine: the UI controls, layout, events and scene loading that the
// scripts use.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        List<Action> calls = new List<Action>();

        public void AddListener(Action call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (Action call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T>
    {
        List<Action<T>> calls = new List<Action<T>>();

        public void AddListener(Action<T> call)
        {
            calls.Add(call);
        }

        public void Invoke(T arg)
        {
            foreach (Action<T> call in calls.ToArray())
            {
                call(arg);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    // Setting value calls the listeners only when it changes.
    public class Slider : Component
    {
        public float minValue, maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Math.Clamp(value, minValue, maxValue);
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Dropdown : Component
    {
        // The options' texts; value is an index into them.
        public List<string> options = new List<string>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current;

        public int value
        {
            get { return current; }
            set
            {
                int v = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    // Places the children in rows from the upper left, as many columns as fit the width.
    public class GridLayoutGroup : Component
    {
        /// <summary>
        /// Cell size and spacing start at zero here, where Unity's cell size starts at 100 by 100.
        /// </summary>
        public Vector2 spacing, cellSize;

        internal void Arrange()
        {
            Vector2 size = GetComponent<RectTransform>().sizeDelta;
            int columns = Math.Max(1, (int)((size.x + spacing.x) / (cellSize.x + spacing.x)));
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform cell = (RectTransform)transform.GetChild(i);
                cell.sizeDelta = cellSize;
                cell.localPosition = new Vector3(
                    -size.x / 2 + cellSize.x / 2 + i % columns * (cellSize.x + spacing.x),
                    size.y / 2 - cellSize.y / 2 - i / columns * (cellSize.y + spacing.y), 0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown,
        PointerUp
    }

    public class BaseEventData
    {
    }

    public class EventTrigger : Component
    {
        public List<Entry> triggers = new List<Entry>();

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback;
        }

        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads the scene at the end of the current frame.
        public static void LoadSceneAsync(int sceneBuildIndex)
        {
            // Returns nothing here, where Unity returns an AsyncOperation.
            Engine.next = sceneBuildIndex;
        }
    }
}
