/// <summary>
/// Web shop popup that adds nothing to ShopPopup.
/// </summary>
public class ShopPopupW : ShopPopup
{
}
