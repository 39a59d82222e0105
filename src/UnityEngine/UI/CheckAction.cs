/*
 * Declares a generic predicate delegate that tests one argument and returns a bool.
 */
namespace UnityEngine.UI
{
    public delegate bool CheckAction<T0>(T0 arg0);
}
