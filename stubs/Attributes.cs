// Stand-in for Unity's script attributes; the stand-in's serializer reads SerializeField.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Drops both types; Unity adds components of those types.
        /// </summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null) { }
    }

    public enum SendMessageOptions { DontRequireReceiver }
}
