// Part of the plain stand-in of the behaviac runtime: the agent that loads, selects and ticks
// a behaviour tree (file format in BehaviorTree.cs), and the static helpers trees call.
using System.Collections;

namespace behaviac
{
    public class Agent
    {
        private BehaviorTree _current;

        // The metadata named by the current tree; "Self.x" parameters read from it.
        internal AgentMeta Meta => _current == null ? null : _current.Meta;

        // Loads <persistentDataPath>/behaviac/<treeName>.xml once; false when missing or malformed.
        public bool btload(string treeName) => BehaviorTree.Get(treeName) != null;

        // Makes the named tree current, loading it if needed; on failure the current tree stays.
        public void btsetcurrent(string treeName)
        {
            _current = BehaviorTree.Get(treeName) ?? _current;
        }

        // Ticks the current tree once from its root.
        public EBTStatus btexec() => _current == null ? EBTStatus.BT_INVALID : _current.Root.Exec(this);

        public static void LogMessage(string message) => UnityEngine.Debug.Log(message);
        public static void VectorAdd(IList vector, object element) => vector.Add(element);
        public static void VectorClear(IList vector) => vector.Clear();
        public static bool VectorContains(IList vector, object element) => vector.Contains(element);
        public static int VectorLength(IList vector) => vector.Count;
        public static void VectorRemove(IList vector, object element) => vector.Remove(element);
    }
}
