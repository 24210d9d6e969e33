/*
 * Lets a teacher pick one of the groups received at login, and stores that group's code and alias
 * in the shared player data. The login handler caches the groups, so they must arrive before the
 * panel is enabled; otherwise the dropdown stays empty and Continue stays locked.
 */
using Framework.UI;
using Framework.Utils;
using Dorreria.Menu.Teacher;

using UnityEngine;
using UnityEngine.UI;

public class TeacherChooseGroupPanel : PanelBase
{
    #region Serialized Fields

    [SerializeField, Header("UI Elements")]
    private Button continueButton;
    [SerializeField]
    private Dropdown groupsDropdown;
    [SerializeField]
    private GameObject placeHolder;

    Group[] groups;
    #endregion

    #region Private Methods

    private void Awake()
    {
		base.Awake();
		ConnectionDelegate.onTeacherLoginSuccededHandler += SetGroups;

    }

    private void OnDestroy()
    {
		ConnectionDelegate.onTeacherLoginSuccededHandler -= SetGroups;
    }

    void SetGroups(Group[] groups){
		this.groups = groups;
    }

    public virtual void OnEnable()
    {
		groupsDropdown.ClearOptions();

        if (groups != null && groups.Length > 0)
        {
			System.Collections.Generic.List<string> option = new System.Collections.Generic.List<string>();
			for (int i = 0; i < groups.Length; i++)
			{
				option.Add(groups[i].alias);
			}
			groupsDropdown.AddOptions(option);
			// Storing the dropdown's current choice here records a group even if the teacher never
			// touches the dropdown.
			PlayerData.Instance.data.code = groups[groupsDropdown.value].code;
			PlayerData.Instance.data.groupName = groups[groupsDropdown.value].alias;
			continueButton.interactable = true;
        } else {
            continueButton.interactable = false;
        }

    }

    public void DropdownValueChanged(Dropdown change)
    {
		// Options were added in the same order as groups, so the dropdown index maps straight to
		// the matching group.
		PlayerData.Instance.data.code = groups[change.value].code;
		PlayerData.Instance.data.groupName = groups[change.value].alias;

		continueButton.interactable = true;
    }

    #endregion

}
