// Part of the plain stand-in of the behaviac runtime: the metadata registry that
// BehaviorLoaderImplement fills, the loader base, and the small interfaces the callers name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace behaviac
{
    public class TypeMetaInfoAttribute : Attribute
    {
    }

    public interface IInstantiatedVariable
    {
    }

    public interface IProperty
    {
        string Name { get; }
        object GetValueObject(Agent self);
        void SetValueObject(Agent self, object value);
    }

    public interface IInstanceMember
    {
        object GetValueObject(Agent self);
    }

    public interface IMethod
    {
        IMethod Clone();
        void Load(string instance, string[] paramStrs);
        void Run(Agent self);
        object ReturnValue { get; } // what the last Run returned; null for a void method
    }

    public abstract class BehaviorLoader
    {
        public abstract bool Load();
        public abstract bool UnLoad();
    }

    public class AgentMeta
    {
        public static Dictionary<uint, AgentMeta> _AgentMetas_ = new Dictionary<uint, AgentMeta>();
        public static uint TotalSignature;
        private static bool s_loaded;

        internal readonly Dictionary<uint, IMethod> Methods = new Dictionary<uint, IMethod>();
        internal readonly Dictionary<uint, IProperty> Properties = new Dictionary<uint, IProperty>();

        // The signature is the generator's; trees name a type by its _AgentMetas_ key instead.
        public AgentMeta(uint signature)
        {
        }

        public void RegisterMethod(uint id, IMethod method)
        {
            Methods[id] = method;
        }

        public void RegisterMemberProperty(uint id, IProperty property)
        {
            Properties[id] = property;
        }

        // Nothing to record: a tree names its agent type by the metadata id.
        public static void Register<T>(string typeName)
        {
        }

        public static void UnRegister<T>(string typeName)
        {
        }

        // "Self.name" reads the running agent's property of that name; other text is a constant.
        public static IInstanceMember ParseProperty<T>(string text)
        {
            text = text.Trim();
            if (text.StartsWith("Self.", StringComparison.Ordinal))
            {
                return new Member(text.Substring(5), typeof(T), null);
            }
            return new Member(null, typeof(T), ParseValue(text, typeof(T)));
        }

        internal static object ParseValue(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text.Trim());
            }
            return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
        }

        // Finds behaviac.BehaviorLoaderImplement in the loaded assemblies and runs its Load once.
        internal static void LoadOnce()
        {
            if (s_loaded)
            {
                return;
            }
            s_loaded = true;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType("behaviac.BehaviorLoaderImplement", false);
                if (t != null && typeof(BehaviorLoader).IsAssignableFrom(t))
                {
                    ((BehaviorLoader)Activator.CreateInstance(t)).Load();
                    return;
                }
            }
            UnityEngine.Debug.LogError("behaviac: no behaviac.BehaviorLoaderImplement found");
        }

        private class Member : IInstanceMember
        {
            private readonly string _name;
            private readonly Type _type;
            private readonly object _value;

            public Member(string name, Type type, object value)
            {
                _name = name;
                _type = type;
                _value = value;
            }

            public object GetValueObject(Agent self)
            {
                if (_name == null)
                {
                    return _value;
                }
                IProperty p = self.Meta == null ? null : self.Meta.Properties.Values.FirstOrDefault(x => x.Name == _name);
                if (p == null)
                {
                    throw new InvalidOperationException("behaviac: agent has no property " + _name);
                }
                object v = p.GetValueObject(self);
                return v == null || _type.IsInstanceOfType(v) ? v : Convert.ChangeType(v, _type, CultureInfo.InvariantCulture);
            }
        }
    }
}
