// Stand-in for the game engine's UI: CanvasGroup, Text, Image, Button, Toggle, ToggleGroup and the
// EventSystem (no UI ray casting here, so the pointer is never over a UI object). Nothing is drawn.
// Written for this project; not the engine's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] internal float m_Alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] internal Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] internal string m_Text = string.Empty;
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Image : Graphic
    {
        [SerializeField] internal Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] internal bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>Interactable itself and under no canvas group that shuts it off.</summary>
        public bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] internal bool m_IsOn;
        [SerializeField] internal ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }

        /// <summary>Setting it raises onValueChanged; in a group that keeps one on, the last one stays on.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;

        IEnumerable<Toggle> Members()
        {
            foreach (Toggle t in Engine.LiveComponents<Toggle>()) if (ReferenceEquals(t.group, this)) yield return t;
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (Toggle t in Members()) if (t != toggle && t.isOn) return true;
            return false;
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in new List<Toggle>(Members()))
                if (t != toggle && t.isOn)
                {
                    t.m_IsOn = false;
                    t.onValueChanged.Invoke(false);
                }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>There is no UI ray casting here: the pointer is never over a UI object.</summary>
        public bool IsPointerOverGameObject() { return false; }

        internal override void OnEnableInternal() { if (current == null) current = this; }
        internal override void OnDisableInternal() { if (current == this) current = null; }
    }
}
