/// <summary>
/// Fixed indices: LayerIDs picks a screen from the manager's layers array, in that order.
/// </summary>
public enum LayerIDs { MENU = 0, MODE_SELECTION = 1, INFO = 2, GAMEPLAY = 3 }

//InfoUILayer's elements
public enum TextureIDs { CREDITS = 0, TUTORIAL = 1 }

public enum ButtonsIDs { BACK = 0, PREVIOUS = 1, NEXT = 2 }

public enum GroupIDs { GENERIC = 0 }
