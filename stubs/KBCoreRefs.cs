// Stand-in for the KBCore.Refs library (scene references filled by attribute), which no registry
// here serves; written from this project's callers. ValidateRefs fills each [Self] field of a
// component from the components on its own GameObject.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace KBCore.Refs
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SelfAttribute : Attribute
    {
    }

    internal interface IInterfaceRef
    {
        Type InterfaceType { get; }
        void Set(Component implementer);
    }

    /// <summary>
    /// A serializable reference to a component that implements T.
    /// </summary>
    [Serializable]
    public class InterfaceRef<T> : IInterfaceRef where T : class
    {
        [SerializeField] private Component implementer;

        public T Value => implementer as T;

        Type IInterfaceRef.InterfaceType => typeof(T);

        void IInterfaceRef.Set(Component component) => implementer = component;
    }

    public static class SceneRefAttributeValidator
    {
        public static void ValidateRefs(this MonoBehaviour component)
        {
            for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(SelfAttribute)))
                    {
                        continue;
                    }
                    if (field.GetValue(component) is IInterfaceRef reference)
                    {
                        reference.Set(component.GetComponents<Component>().FirstOrDefault(reference.InterfaceType.IsInstanceOfType));
                    }
                    else
                    {
                        field.SetValue(component, component.GetComponent(field.FieldType));
                    }
                }
            }
        }
    }
}
