/*
 * Declares a reference-kind enum and a property interface whose Instantiate returns an
 * IInstantiatedVariable.
 */
using System.Diagnostics.CodeAnalysis;

namespace behaviac
{
    public enum ERefType
    {
        ERT_Undefined = 0x0,
        ERT_ValueType = 0x1,
    };

    public interface ICustomizedProperty : IProperty
    { 
        IInstantiatedVariable Instantiate();
    }
}
