/*
 * Defines the status, operator and policy enumerations of the behaviac behavior-tree code, plus a
 * delegate for per-node callbacks.
 */
namespace behaviac
{
    [TypeMetaInfo]
    public enum EBTStatus
    {
        /// <summary>
        /// Zero is the C# default for an enum, so an unset EBTStatus reads as invalid rather than
        /// as any outcome.
        /// </summary>
        BT_INVALID = 0,
        BT_SUCCESS = 1,
        BT_FAILURE = 2,
        BT_RUNNING = 3,
    }

    public enum EOperatorType
    {
        /// <summary>
        /// Zero again marks the unset case; the other members split into assignment, arithmetic and
        /// comparison operators.
        /// </summary>
        E_INVALID = 0,
        E_ASSIGN = 1,
        E_ADD = 2,
        E_SUB = 3,
        E_MUL = 4,
        E_DIV = 5,
        E_EQUAL = 6,
        E_NOTEQUAL = 7,
        E_GREATER = 8,
        E_GREATEREQUAL = 9,
        E_LESS = 10,
        E_LESSEQUAL = 11,
    }

    public enum CHILDFINISH_POLICY
    {
        CHILDFINISH_ONCE = 0,
        CHILDFINISH_LOOP = 1,
    }

    public enum EXIT_POLICY
    {
        EXIT_NONE = 0,
        EXIT_ABORT_RUNNINGSIBLINGS = 1,
    }

    public enum FAILURE_POLICY
    {
        FAIL_ON_ONE = 0,
        FAIL_ON_ALL = 1,
    }

    public enum SUCCESS_POLICY
    {
        SUCCEED_ON_ONE = 0,
        SUCCEED_ON_ALL = 1,
    }

    public enum TriggerMode
    {
        TM_Transfer = 0,
        TM_Return = 1,
    }

    public enum LogMode
    {
        ELM_tick = 0,
        ELM_breaked = 1,
        ELM_continue = 2,
        ELM_jump = 3,
        ELM_return = 4,
        ELM_log = 5,
    }

    /// <summary>
    /// Receives a task, its agent and an untyped user_data object, and answers with a bool.
    /// </summary>
    public delegate bool NodeHandler_t(BehaviorTask task, Agent agent, object user_data);
}
