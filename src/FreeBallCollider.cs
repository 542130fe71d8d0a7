/*
 * Passes every mouse event on this collider to the FreeBall in WhiteBall, which ignores them
 * unless it is enabled.
 */
using UnityEngine;

public class FreeBallCollider: MonoBase
{
	public FreeBall WhiteBall;
	
	override protected void OnMouseEnter()
	{
		WhiteBall.OnMouseEnterCollider();
	}
	
	override protected void OnMouseExit()
	{
		WhiteBall.OnMouseExitCollider();
	}
	
	override protected void OnMouseDown()
	{
		WhiteBall.OnMouseDownCollider();
	}
	
	override protected void OnMouseUp()
	{
		WhiteBall.OnMouseUpCollider();
	}
	
	override protected void OnMouseDrag()
	{
		WhiteBall.OnMouseDragCollider();
	}
}
