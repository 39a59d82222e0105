/*
 * Declares interfaces to log a named value for an agent and to compare list items by index or
 * members by FieldInfo.
 */
using System.Collections;
using System.Reflection;

namespace behaviac
{
    public interface IValue
    { 
		void Log(Agent agent, string name, bool bForce);
	}

    public interface ICompareValue
    {
        bool ItemEqual(IList ll, IList rl, int index);
        bool MemberEqual<U>(U lo, U ro, FieldInfo field);
    }
}
