/*
 * MonoBase subtype with no members of its own.
 */
using UnityEngine;

public class PopupList : MonoBase
{	
}
