using UnityEngine;

/// <summary>
/// PaymentPopup subtype with no behaviour of its own.
/// </summary>
public class PaymentPopupW : PaymentPopup
{
}
