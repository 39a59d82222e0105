// Part of the plain stand-in of the behaviac runtime: the method and property wrappers that
// BehaviorLoaderImplement registers. Load parses the parameters once; Run reads them each call.
using System;

namespace behaviac
{
    public class ReturnSlot<T>
    {
        public T value;
    }

    public abstract class CAgentMethodVoidBase : IMethod
    {
        protected string _instance;

        protected CAgentMethodVoidBase()
        {
        }

        protected CAgentMethodVoidBase(CAgentMethodVoidBase rhs)
        {
            _instance = rhs._instance;
        }

        public abstract IMethod Clone();
        public abstract void Run(Agent self);
        public virtual object ReturnValue => null;

        public virtual void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
        }
    }

    public abstract class CAgentMethodBase<T> : CAgentMethodVoidBase
    {
        protected ReturnSlot<T> _returnValue = new ReturnSlot<T>();

        protected CAgentMethodBase()
        {
        }

        protected CAgentMethodBase(CAgentMethodBase<T> rhs) : base(rhs)
        {
        }

        public override object ReturnValue => _returnValue.value;
    }

    public class CAgentMethodVoid : CAgentMethodVoidBase
    {
        private readonly Action<Agent> _fn;

        public CAgentMethodVoid(Action<Agent> fn)
        {
            _fn = fn;
        }

        public override IMethod Clone() => new CAgentMethodVoid(_fn);
        public override void Run(Agent self) => _fn(self);
    }

    public class CAgentMethodVoid<P1> : CAgentMethodVoidBase
    {
        private readonly Action<Agent, P1> _fn;
        private IInstanceMember _p1;

        public CAgentMethodVoid(Action<Agent, P1> fn)
        {
            _fn = fn;
        }

        public override IMethod Clone() => new CAgentMethodVoid<P1>(_fn);
        public override void Run(Agent self) => _fn(self, (P1)_p1.GetValueObject(self));

        public override void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
            _p1 = AgentMeta.ParseProperty<P1>(paramStrs[0]);
        }
    }

    public class CAgentStaticMethodVoid<P1> : CAgentMethodVoidBase
    {
        private readonly Action<P1> _fn;
        private IInstanceMember _p1;

        public CAgentStaticMethodVoid(Action<P1> fn)
        {
            _fn = fn;
        }

        public override IMethod Clone() => new CAgentStaticMethodVoid<P1>(_fn);
        public override void Run(Agent self) => _fn((P1)_p1.GetValueObject(self));

        public override void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
            _p1 = AgentMeta.ParseProperty<P1>(paramStrs[0]);
        }
    }

    public class CAgentMethod<R> : CAgentMethodBase<R>
    {
        private readonly Func<Agent, R> _fn;

        public CAgentMethod(Func<Agent, R> fn)
        {
            _fn = fn;
        }

        public override IMethod Clone() => new CAgentMethod<R>(_fn);
        public override void Run(Agent self) => _returnValue.value = _fn(self);
    }

    public class CAgentMethod<R, P1, P2> : CAgentMethodBase<R>
    {
        private readonly Func<Agent, P1, P2, R> _fn;
        private IInstanceMember _p1;
        private IInstanceMember _p2;

        public CAgentMethod(Func<Agent, P1, P2, R> fn)
        {
            _fn = fn;
        }

        public override IMethod Clone() => new CAgentMethod<R, P1, P2>(_fn);

        public override void Run(Agent self)
        {
            _returnValue.value = _fn(self, (P1)_p1.GetValueObject(self), (P2)_p2.GetValueObject(self));
        }

        public override void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
            _p1 = AgentMeta.ParseProperty<P1>(paramStrs[0]);
            _p2 = AgentMeta.ParseProperty<P2>(paramStrs[1]);
        }
    }

    public class CMemberProperty<T> : IProperty
    {
        private readonly Action<Agent, T> _setter;
        private readonly Func<Agent, T> _getter;

        public CMemberProperty(string name, Action<Agent, T> setter, Func<Agent, T> getter)
        {
            Name = name;
            _setter = setter;
            _getter = getter;
        }

        public string Name { get; }
        public object GetValueObject(Agent self) => _getter(self);
        public void SetValueObject(Agent self, object value) => _setter(self, (T)value);
    }
}
