// Stands in for the Unity engine: its UI, keeping what the scripts set; the host clicks buttons through onClick.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Color color = new(1, 1, 1);
    }

    public class Button : Behaviour
    {
        public readonly Events.UnityEvent onClick = new();
        public void Select() => Engine.Selected = this;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action _listeners;
        public void AddListener(Action call) => _listeners += call;
        public void Invoke() => _listeners?.Invoke();
    }
}
