using UnityEngine;
using UnityEngine.UI;
using Framework.Data;

namespace Framework.UI
{
    /// <summary>
    /// One settings variable in the settings popup: its name and an input for its value (a toggle for
    /// bools). An edit writes the variable at once.
    /// </summary>
    public class VariableField : MonoBehaviour
    {
        [SerializeField] private Text nameLabel;
        [SerializeField] private InputField valueInput;
        [SerializeField] private Toggle valueToggle;

        private GameSettings.Variable variable;

        public void SetVariable(GameSettings.Variable variable)
        {
            this.variable = variable;
            nameLabel.text = variable.Name;
            bool isBool = variable.type == EVariableType.BoolType;
            valueToggle.gameObject.SetActive(isBool);
            valueInput.gameObject.SetActive(!isBool);
            valueToggle.onValueChanged.AddListener(value => this.variable.value = value.ToString());
            valueInput.onEndEdit.AddListener(value => this.variable.value = value);
            UpdateInfo();
        }

        public void UpdateInfo()
        {
            if (variable.type == EVariableType.BoolType)
                valueToggle.SetValue(variable.value == bool.TrueString);
            else
                valueInput.SetValue(variable.value);
        }
    }
}
