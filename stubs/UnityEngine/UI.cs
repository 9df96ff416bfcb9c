/*
 * Stand-in for Unity's UI package (UnityEngine.UI): the components as plain data. Scrollbar and
 * Slider keep their value within range, as Unity's do.
 */
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }
    public class Text : Graphic
    {
        public string text = "";
    }
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
    public class Selectable : MonoBehaviour { }
    public class Button : Selectable { }
    public class InputField : Selectable
    {
        public string text = "";
    }
    public class Dropdown : Selectable
    {
        public int value;
    }
    public class Scrollbar : Selectable
    {
        float current;
        public float value { get => current; set => current = Mathf.Clamp01(value); }
    }
    public class Slider : Selectable
    {
        float current;
        public float value { get => current; set => current = Mathf.Clamp01(value); }
    }
    public class ScrollRect : MonoBehaviour
    {
        public bool inertia = true;
        public Vector2 velocity;
    }
}
