using System.Collections.Generic;
using UnityEngine;

namespace Framework.AIModels
{
    /// <summary>
    /// Named states, one current: SetState exits it and enters the new one (again if it is the same);
    /// a null or empty name leaves no state. The current state updates every frame.
    /// </summary>
    public class FSM : MonoBehaviour
    {
        private Dictionary<string, StateBase> states = new Dictionary<string, StateBase>();
        private StateBase current;

        public void AddState(string name, StateBase state)
        {
            states[name] = state;
        }

        public void SetState(string name)
        {
            StateBase next = null;
            if (!string.IsNullOrEmpty(name) && !states.TryGetValue(name, out next))
            {
                Debug.LogWarning("The FSM has no state " + name);
                return;
            }
            if (current != null)
                current.OnExit();
            current = next;
            if (current != null)
                current.OnEnter();
        }

        private void Update()
        {
            if (current != null)
                current.OnUpdate();
        }
    }
}
