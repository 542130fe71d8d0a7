using UnityEngine;

	/// <summary>
	/// Info popup variant that adds nothing to the base behavior.
	/// </summary>
	public class InfoPopupW : InfoPopup
	{
	}
