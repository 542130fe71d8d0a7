using UnityEngine;

	/// <summary>
	/// FAQ popup variant that adds nothing to the base behavior.
	/// </summary>
	public class FAQPopupW : FAQPopup
	{
	}
