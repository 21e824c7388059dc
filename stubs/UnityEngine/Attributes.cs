// Stand-in for UnityEngine's script attributes (SerializeField, Header, AddComponentMenu,
// PropertyAttribute) (Unity engine), written for this project's scripts.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a private field as saved with its object: Instantiate copies it and JsonUtility writes it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Base of attributes that change how a field is shown in the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string inHeader)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string inMenuName)
        {
        }
    }
}
