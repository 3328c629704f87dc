// Stand-in for the Unity engine (not Unity): UI, scene loading and click events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    // The screen: an active Text prints itself on standard output whenever it changes.
    public class Text : Component
    {
        private string shown = "";

        public string text
        {
            get { return shown; }
            set
            {
                if (shown == value)
                {
                    return;
                }
                shown = value;
                if (gameObject.activeInHierarchy)
                {
                    Console.WriteLine(name + ": " + value);
                }
            }
        }
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action listeners;

        public void AddListener(Action call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            listeners?.Invoke();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // One scene at a time, made by the builder the host registered under its name.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}
