// Replacement for the Lockstep framework's serialization interface, called members only.
namespace Lockstep.Serialize
{
    public interface ICommandData
    {
        void Write(Lockstep.Writer writer);
    }
}
