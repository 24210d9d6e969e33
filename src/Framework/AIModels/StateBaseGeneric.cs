/*
 * Gives a state a typed owner, stored once at construction.
 */
namespace Framework.AIModels
{
    public class StateBaseGeneric<T> : StateBase
    {
        protected T owner;
        public StateBaseGeneric(T inOwner)
        {
            owner = inOwner;
        }
    }
}
