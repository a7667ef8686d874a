/*
 * Hooks a pooled object gets just before being pushed and just after being popped.
 */
namespace FluffyUnderware.DevTools
{
    public interface IPoolable
    {
        void OnBeforePush();
        void OnAfterPop();
    }
}
