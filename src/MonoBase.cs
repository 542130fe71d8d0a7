/*
 * Base component with overridable lifecycle hooks and one set of mouse hooks. The hooks are fed
 * either by NGUI's OnHover, OnPress and OnDrag messages or by a per-frame raycast in
 * checkMouseInteraction. OnDestroy cancels all pending Invokes on the component, so their timers
 * don't fire after destruction.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class MonoBase : EventDispatcher
{
    private bool isMouseDown;
    private bool isMouseOver;
	
	protected virtual void Awake()
    {
		
    }

    protected virtual void Start()
	{
		
    }

    protected virtual void Update()
    {
		
    }

    protected virtual void OnDestroy()
	{
		CancelInvoke();
    }

    protected virtual void OnDisable()
	{
    }

    protected virtual void OnEnable()
	{
    }

    protected virtual void OnApplicationQuit()
    {
    }
	
    /// <summary>
    /// Meant to run once per frame. isMouseDown and isMouseOver persist between calls and turn the
    /// raycast and button state into enter, exit, down, drag and up events. Exceptions are rethrown
    /// only in debug builds.
    /// </summary>
    protected void checkMouseInteraction(Camera camera = null)
    {
        try{
        
            camera = camera == null ? Camera.main : camera;
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit) && hit.collider.gameObject == gameObject)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    isMouseDown = true;
                    OnMouseDown();
                }
                
                if (!isMouseOver)
                {
                    isMouseOver = true;
					OnMouseEnter();
                }
            }
            else
            {
                if (isMouseOver)
                {
                    isMouseOver = false;
					OnMouseExit();
                }
                
                if (Input.GetMouseButtonDown(0))
                {
                	OnMouseDownOut();
				}
            }
            
            // Skipped on the press frame itself, so a press gives Down first, then Drag or Up on
            // later frames. Release is detected either by the up event or by Fire1 no longer being
            // held.
            if (isMouseDown && !Input.GetMouseButtonDown(0))
            {
                if (Input.GetMouseButtonUp(0) || !Input.GetButton("Fire1"))
                {
                    isMouseDown = false;
                    OnMouseUp();
                }
                else
                {
                    OnMouseDrag();
                }
            }
        }
        catch(Exception e)
        {
            if(Debug.isDebugBuild)
            {
                throw e;
            }
        }
    }
    
    private void OnDrag(Vector2 delta)
	{
    	OnMouseDrag();
    }
    
    protected virtual void OnMouseDrag()
    {    	
    }
    
    private void OnHover(bool isOver)
	{
		if (isOver)
		{
			OnMouseEnter();
		}
		else
		{
			OnMouseExit();
		}
	}
	
    protected virtual void OnMouseEnter()
    {
    }
	protected virtual void OnMouseExit()
    {
    }
    
    private void OnPress(bool isDown)
	{
		if (isDown)
		{
			OnMouseDown();
		}
		else
		{
			OnMouseUp();
		}
	}
	
    protected virtual void OnMouseDown()
    {
    	
    }

    protected virtual void OnMouseUp()
	{
    }
	
	protected virtual void OnMouseDownOut()
    {
	}
	
}
