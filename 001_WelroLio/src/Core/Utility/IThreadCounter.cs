/*
 * A counter with increase and decrease calls and a readable int value.
 */
namespace WelroLio.Core.Utility
{
    public interface IThreadCounter
    {
        void Increase();
        void Decrease();

        int Counter { get; }
    }
}
