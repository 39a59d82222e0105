// Part of the plain stand-in of the behaviac runtime: reads and ticks behaviour trees.
//
// File: <Application.persistentDataPath>/behaviac/<treeName>.xml. The root <tree> names, in
// "agent", the id of the agent type's metadata (its key in AgentMeta._AgentMetas_; 978595577 is
// RobotBehavior) and holds exactly one node. Nodes:
//   <sequence>   children in order; stops at the first that does not succeed and returns its status
//   <selector>   children in order; stops at the first that does not fail and returns its status
//   <action method="id" p1=".." p2=".."/>
//                calls a registered method; void counts as success, a bool gives success or
//                failure, an EBTStatus is returned as is (BT_INVALID as failure)
//   <condition method="id" | property="id" value=".." not="true"/>
//                a bool method or a registered property; with "value", the result is compared
//                with that constant, else it must be true; "not" negates
// p1, p2, ... are the method's parameters, parsed to its parameter types; "Self.name" reads the
// agent's registered property of that name instead. Any node may carry a "name" for readers.
// An empty sequence succeeds and an empty selector fails. Example:
//   <tree agent="978595577">
//     <selector>
//       <sequence name="skill">
//         <condition method="525917180" name="canSkill"/>
//         <action method="3836982946" name="setAttackType" p1="true"/>
//         <action method="2091426553" name="onSkill"/>
//       </sequence>
//       <action method="1956713298" name="move" p1="0" p2="-1"/>
//     </selector>
//   </tree>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace behaviac
{
    // One node of a loaded tree. Trees are shared by all agents and keep no per-agent state.
    public abstract class BehaviorTask
    {
        public abstract EBTStatus Exec(Agent self);
    }

    internal class BehaviorTree
    {
        private static readonly Dictionary<string, BehaviorTree> s_cache = new Dictionary<string, BehaviorTree>();

        public AgentMeta Meta;
        public BehaviorTask Root;

        public static BehaviorTree Get(string name)
        {
            AgentMeta.LoadOnce();
            BehaviorTree tree;
            if (s_cache.TryGetValue(name, out tree))
            {
                return tree;
            }
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, "behaviac", name + ".xml");
            if (!File.Exists(path))
            {
                UnityEngine.Debug.LogError("behaviac: no behaviour tree file " + path);
                return null;
            }
            try
            {
                XElement root = XDocument.Load(path).Root;
                tree = new BehaviorTree();
                if (root.Name != "tree" || !AgentMeta._AgentMetas_.TryGetValue(Id(root, "agent"), out tree.Meta)
                    || root.Elements().Count() != 1)
                {
                    throw new FormatException("need <tree agent=\"known metadata id\"> holding one node");
                }
                tree.Root = tree.Build(root.Elements().First());
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("behaviac: bad behaviour tree " + path + ": " + e.Message);
                return null;
            }
            s_cache[name] = tree;
            return tree;
        }

        private static uint Id(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            if (a == null)
            {
                throw new FormatException("<" + e.Name + "> needs " + name);
            }
            return uint.Parse(a.Value, CultureInfo.InvariantCulture);
        }

        private BehaviorTask Build(XElement e)
        {
            string kind = e.Name.LocalName;
            if (kind == "sequence" || kind == "selector")
            {
                return new Composite { Selector = kind == "selector", Children = e.Elements().Select(Build).ToArray() };
            }
            if (kind != "action" && kind != "condition")
            {
                throw new FormatException("unknown node <" + kind + ">");
            }
            Call call = new Call { IsCondition = kind == "condition" };
            call.Value = (string)e.Attribute("value");
            call.Not = (bool?)e.Attribute("not") ?? false;
            if (call.IsCondition && e.Attribute("property") != null)
            {
                if (!Meta.Properties.TryGetValue(Id(e, "property"), out call.Property))
                {
                    throw new FormatException("no property " + Id(e, "property"));
                }
                return call;
            }
            IMethod m;
            if (!Meta.Methods.TryGetValue(Id(e, "method"), out m))
            {
                throw new FormatException("no method " + Id(e, "method"));
            }
            List<string> ps = new List<string>();
            for (int i = 1; e.Attribute("p" + i) != null; i++)
            {
                ps.Add(e.Attribute("p" + i).Value);
            }
            call.Method = m.Clone();
            try
            {
                call.Method.Load("Self", ps.ToArray());
            }
            catch (IndexOutOfRangeException)
            {
                throw new FormatException("too few parameters for method " + Id(e, "method"));
            }
            return call;
        }

        private class Composite : BehaviorTask
        {
            public bool Selector;
            public BehaviorTask[] Children;

            // A sequence goes on while children succeed, a selector while they fail.
            public override EBTStatus Exec(Agent self)
            {
                EBTStatus go = Selector ? EBTStatus.BT_FAILURE : EBTStatus.BT_SUCCESS;
                foreach (BehaviorTask child in Children)
                {
                    EBTStatus s = child.Exec(self);
                    if (s != go)
                    {
                        return s;
                    }
                }
                return go;
            }
        }

        private class Call : BehaviorTask
        {
            public bool IsCondition;
            public IMethod Method;
            public IProperty Property;
            public string Value;
            public bool Not;

            public override EBTStatus Exec(Agent self)
            {
                object r;
                if (Property != null)
                {
                    r = Property.GetValueObject(self);
                }
                else
                {
                    Method.Run(self);
                    r = Method.ReturnValue;
                }
                if (!IsCondition && r is EBTStatus)
                {
                    return (EBTStatus)r == EBTStatus.BT_INVALID ? EBTStatus.BT_FAILURE : (EBTStatus)r;
                }
                bool ok = !IsCondition ? !(r is bool) || (bool)r
                    : (Value == null ? r is bool && (bool)r : r != null && r.Equals(AgentMeta.ParseValue(Value, r.GetType()))) != Not;
                return ok ? EBTStatus.BT_SUCCESS : EBTStatus.BT_FAILURE;
            }
        }
    }
}
