/*
 * Registers the agent metadata the behaviac runtime uses to bind behavior tree calls to C# code.
 * Load sets a total signature and builds one AgentMeta for behaviac.Agent and one for
 * RobotBehavior, each stored in AgentMeta._AgentMetas_ under a numeric key. It fills them with
 * property and method entries keyed by numeric ids, then registers both types by name. UnLoad
 * removes those name registrations. The nested classes wrap Agent's static list helpers, so tree
 * data can pass list and value arguments that are resolved against the running agent.
 */
namespace behaviac
{
	public class BehaviorLoaderImplement: BehaviorLoader
	{
		public BehaviorLoaderImplement()
		{
		}
		
		public override bool Load()
		{
			
			// Set to a fixed literal before any meta is built.
			AgentMeta.TotalSignature = 1539403213;
			
			// class behaviac.Agent
			{
				// The number given to the constructor and the key used in _AgentMetas_ are two
				// distinct values.
				behaviac.AgentMeta a = new behaviac.AgentMeta(24743406);
				behaviac.AgentMeta._AgentMetas_[2436498804] = a;
				// Static method entry: the delegate takes only the string argument and no agent.
				a.RegisterMethod(1045109914, new behaviac.CAgentStaticMethodVoid<string>(delegate(string param0) { Agent.LogMessage( param0); }));
				// Methods with list parameters use the nested wrapper classes instead of inline
				// delegates, because their arguments are parsed from strings in each wrapper's
				// Load.
				a.RegisterMethod(2521019022, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorAdd());
				a.RegisterMethod(2306090221, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorClear());
				a.RegisterMethod(3483755530, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorContains());
				a.RegisterMethod(505785840, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorLength());
				a.RegisterMethod(502968959, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorRemove());
				
			}
			
			// class RobotBehavior
			{
				// The RobotBehavior meta repeats the Agent entries at its end under the same ids,
				// so those calls also resolve on this meta.
				behaviac.AgentMeta a = new behaviac.AgentMeta(1965577225);
				behaviac.AgentMeta._AgentMetas_[978595577] = a;
				// Each property pairs a name with a setter and a getter delegate. Each delegate
				// casts self with as, so for an agent that is not a RobotBehavior the cast gives
				// null and the call throws NullReferenceException.
				a.RegisterMemberProperty(1450589284, new behaviac.CMemberProperty<bool>("isAttacking", delegate(Agent self, bool value) { (self as RobotBehavior)._set_isAttacking(value); }, delegate(Agent self) { return (self as RobotBehavior)._get_isAttacking(); }));
				a.RegisterMemberProperty(36185098, new behaviac.CMemberProperty<bool>("isTargetChangeMoveDir", delegate(Agent self, bool value) { (self as RobotBehavior)._set_isTargetChangeMoveDir(value); }, delegate(Agent self) { return (self as RobotBehavior)._get_isTargetChangeMoveDir(); }));
				// Void actions are wrapped with CAgentMethodVoid; methods that return bool or
				// EBTStatus use CAgentMethod<T>, so the tree can read the result.
				a.RegisterMethod(2980320529, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).attackMoveTarget(); }));
				a.RegisterMethod(4180357532, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).attackPredictive(); }));
				a.RegisterMethod(2763354453, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).attackReverse(); }));
				a.RegisterMethod(3218369772, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).attackTargetDownPos(); }));
				a.RegisterMethod(387038428, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).attackTargetPos(); }));
				a.RegisterMethod(3386192498, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).attackTargetUpPos(); }));
				a.RegisterMethod(2667379173, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).avoidEnemyAttackPos(); }));
				a.RegisterMethod(3768555350, new behaviac.CAgentMethod<bool>(delegate(Agent self) { return (self as RobotBehavior).canAttack(); }));
				a.RegisterMethod(3459435451, new behaviac.CAgentMethod<bool>(delegate(Agent self) { return (self as RobotBehavior).canMove(); }));
				a.RegisterMethod(525917180, new behaviac.CAgentMethod<bool>(delegate(Agent self) { return (self as RobotBehavior).canSkill(); }));
				a.RegisterMethod(1460020496, new behaviac.CAgentMethod<behaviac.EBTStatus>(delegate(Agent self) { return (self as RobotBehavior).dodge(); }));
				a.RegisterMethod(2148767564, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).dodgeHorizontal(); }));
				a.RegisterMethod(2117481706, new behaviac.CAgentMethod<bool>(delegate(Agent self) { return (self as RobotBehavior).isEnemyCloaking(); }));
				a.RegisterMethod(1927863198, new behaviac.CAgentMethod<bool>(delegate(Agent self) { return (self as RobotBehavior).isEnemyMoving(); }));
				a.RegisterMethod(2513954185, new behaviac.CAgentMethod<bool>(delegate(Agent self) { return (self as RobotBehavior).isEnemyOnAttack(); }));
				a.RegisterMethod(3572120845, new behaviac.CAgentMethod<bool>(delegate(Agent self) { return (self as RobotBehavior).isEnemyOnSkill(); }));
				a.RegisterMethod(3287659810, new behaviac.CAgentMethod<bool>(delegate(Agent self) { return (self as RobotBehavior).isEnemyPosputSkill(); }));
				a.RegisterMethod(1209341676, new behaviac.CAgentMethod<bool>(delegate(Agent self) { return (self as RobotBehavior).isTargetShakeMove(); }));
				a.RegisterMethod(1045109914, new behaviac.CAgentStaticMethodVoid<string>(delegate(string param0) { Agent.LogMessage( param0); }));
				// Parameter types follow the return type in the generic argument list, matching
				// move(float, float).
				a.RegisterMethod(1956713298, new behaviac.CAgentMethod<behaviac.EBTStatus, float, float>(delegate(Agent self, float x, float y) { return (self as RobotBehavior).move(x, y); }));
				a.RegisterMethod(2091426553, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).onSkill(); }));
				a.RegisterMethod(1107074373, new behaviac.CAgentMethodVoid(delegate(Agent self) { (self as RobotBehavior).randomPosAttack(); }));
				a.RegisterMethod(4155885090, new behaviac.CAgentMethod<behaviac.EBTStatus>(delegate(Agent self) { return (self as RobotBehavior).reverseMove(); }));
				// A void method with one bool parameter uses CAgentMethodVoid<bool>, which passes
				// the tree's argument as isSkill.
				a.RegisterMethod(3836982946, new behaviac.CAgentMethodVoid<bool>(delegate(Agent self, bool isSkill) { (self as RobotBehavior).setAttackType(isSkill); }));
				a.RegisterMethod(2521019022, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorAdd());
				a.RegisterMethod(2306090221, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorClear());
				a.RegisterMethod(3483755530, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorContains());
				a.RegisterMethod(505785840, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorLength());
				a.RegisterMethod(502968959, new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorRemove());
				
			}
			// Both types are registered by name only after both metas are filled.
			behaviac.AgentMeta.Register<behaviac.Agent>( "behaviac.Agent" );
			behaviac.AgentMeta.Register<RobotBehavior>( "RobotBehavior" );
			return true;
		}
		
		/// <summary>
		/// Undoes only the two name registrations; this method does not remove the entries that
		/// Load put into _AgentMetas_.
		/// </summary>
		public override bool UnLoad()
		{
			
			//class behaviac.Agent
			behaviac.AgentMeta.UnRegister<behaviac.Agent>( "behaviac.Agent" );
			
			//class RobotBehavior
			behaviac.AgentMeta.UnRegister<RobotBehavior>( "RobotBehavior" );
			return true;
		}
		
		/// <summary>
		/// Every wrapper follows one pattern. Load turns the parameter strings into IInstanceMember
		/// values, Run reads their current values from the running agent and calls the matching
		/// Agent static helper, and Clone returns a new wrapper.
		/// </summary>
		private class CMethod_behaviac_Agent_VectorAdd: behaviac.CAgentMethodVoidBase
		{
			private IInstanceMember _param0;
			private IInstanceMember _param1;
			public CMethod_behaviac_Agent_VectorAdd() : base() 
			{
			}
			
			/// <summary>
			/// Copy constructor used by Clone; it only passes rhs to the base constructor.
			/// </summary>
			public CMethod_behaviac_Agent_VectorAdd(CMethod_behaviac_Agent_VectorAdd rhs) : base(rhs)
			{
			}
			
			public override IMethod Clone()
			{
				return new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorAdd(this);
			}
			
			/// <summary>
			/// Needs at least two strings: the first is parsed as an IList property and the second
			/// as an object. Fewer strings throw IndexOutOfRangeException.
			/// </summary>
			public override void Load(string instance, string[] paramStrs)
			{
				this._instance = instance;
				this._param0 = AgentMeta.ParseProperty<System.Collections.IList>( paramStrs[0]);
				this._param1 = AgentMeta.ParseProperty<System.Object>( paramStrs[1]);
			}
			
			public override void Run(Agent self)
			{
				// The first value is cast to IList when Run is called, not when Load parses it.
				behaviac.Agent.VectorAdd( (System.Collections.IList)_param0.GetValueObject(self), _param1.GetValueObject(self));
			}
		}
		/// <summary>
		/// Single-parameter void wrapper: Load reads only paramStrs[0].
		/// </summary>
		private class CMethod_behaviac_Agent_VectorClear: behaviac.CAgentMethodVoidBase
		{
			private IInstanceMember _param0;
			public CMethod_behaviac_Agent_VectorClear() : base() 
			{
			}
			
			public CMethod_behaviac_Agent_VectorClear(CMethod_behaviac_Agent_VectorClear rhs) : base(rhs)
			{
			}
			
			public override IMethod Clone()
			{
				return new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorClear(this);
			}
			
			public override void Load(string instance, string[] paramStrs)
			{
				this._instance = instance;
				this._param0 = AgentMeta.ParseProperty<System.Collections.IList>( paramStrs[0]);
			}
			
			public override void Run(Agent self)
			{
				behaviac.Agent.VectorClear( (System.Collections.IList)_param0.GetValueObject(self));
			}
		}
		/// <summary>
		/// Wrapper with a return value: it derives from CAgentMethodBase&lt;bool&gt;, and Run
		/// stores the helper's result in _returnValue for the tree to read.
		/// </summary>
		private class CMethod_behaviac_Agent_VectorContains: behaviac.CAgentMethodBase<System.Boolean>
		{
			private IInstanceMember _param0;
			private IInstanceMember _param1;
			public CMethod_behaviac_Agent_VectorContains() : base() 
			{
			}
			
			public CMethod_behaviac_Agent_VectorContains(CMethod_behaviac_Agent_VectorContains rhs) : base(rhs)
			{
			}
			
			public override IMethod Clone()
			{
				return new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorContains(this);
			}
			
			public override void Load(string instance, string[] paramStrs)
			{
				this._instance = instance;
				this._param0 = AgentMeta.ParseProperty<System.Collections.IList>( paramStrs[0]);
				this._param1 = AgentMeta.ParseProperty<System.Object>( paramStrs[1]);
			}
			
			public override void Run(Agent self)
			{
				_returnValue.value = behaviac.Agent.VectorContains( (System.Collections.IList)_param0.GetValueObject(self), _param1.GetValueObject(self));
			}
		}
		/// <summary>
		/// Same pattern as VectorContains, but with an int result and only the list parameter.
		/// </summary>
		private class CMethod_behaviac_Agent_VectorLength: behaviac.CAgentMethodBase<System.Int32>
		{
			private IInstanceMember _param0;
			public CMethod_behaviac_Agent_VectorLength() : base() 
			{
			}
			
			public CMethod_behaviac_Agent_VectorLength(CMethod_behaviac_Agent_VectorLength rhs) : base(rhs)
			{
			}
			
			public override IMethod Clone()
			{
				return new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorLength(this);
			}
			
			public override void Load(string instance, string[] paramStrs)
			{
				this._instance = instance;
				this._param0 = AgentMeta.ParseProperty<System.Collections.IList>( paramStrs[0]);
			}
			
			public override void Run(Agent self)
			{
				_returnValue.value = behaviac.Agent.VectorLength( (System.Collections.IList)_param0.GetValueObject(self));
			}
		}
		/// <summary>
		/// Void wrapper taking a list and a value, laid out like VectorAdd.
		/// </summary>
		private class CMethod_behaviac_Agent_VectorRemove: behaviac.CAgentMethodVoidBase
		{
			private IInstanceMember _param0;
			private IInstanceMember _param1;
			public CMethod_behaviac_Agent_VectorRemove() : base() 
			{
			}
			
			public CMethod_behaviac_Agent_VectorRemove(CMethod_behaviac_Agent_VectorRemove rhs) : base(rhs)
			{
			}
			
			public override IMethod Clone()
			{
				return new behaviac.BehaviorLoaderImplement.CMethod_behaviac_Agent_VectorRemove(this);
			}
			
			public override void Load(string instance, string[] paramStrs)
			{
				this._instance = instance;
				this._param0 = AgentMeta.ParseProperty<System.Collections.IList>( paramStrs[0]);
				this._param1 = AgentMeta.ParseProperty<System.Object>( paramStrs[1]);
			}
			
			public override void Run(Agent self)
			{
				behaviac.Agent.VectorRemove( (System.Collections.IList)_param0.GetValueObject(self), _param1.GetValueObject(self));
			}
		}
	}
}
