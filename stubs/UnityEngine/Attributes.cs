// Stand-in for the game engine: editor and serialization attributes (markers; RequireComponent is honoured by AddComponent).
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)] public sealed class SerializeField : System.Attribute { }
    [System.AttributeUsage(System.AttributeTargets.Field)] public sealed class HideInInspector : System.Attribute { }
    /// <summary>
    /// This stub drops the header text, which Unity keeps in the attribute's header field.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)] public sealed class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
    [System.AttributeUsage(System.AttributeTargets.Field)] public sealed class TextAreaAttribute : System.Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : System.Attribute
    {
        public readonly System.Type m_Type0;
        public RequireComponent(System.Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
