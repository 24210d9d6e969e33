/// <summary>
/// Three modes a file browser can run in: save, load or delete.
/// </summary>
public enum EFileBrowserMode { Save, Load, Delete }
