namespace Framework.AIModels
{
    /// <summary>
    /// A state of an FSM; the hooks do nothing unless a state overrides them.
    /// </summary>
    public class StateBase
    {
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }
    }
}
