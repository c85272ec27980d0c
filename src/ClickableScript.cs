/*
 * Turns a collider into a mouse target by raycasting the pointer from a camera each frame and
 * raising hover, press and click actions. A static field records which clickable currently owns
 * the mouse, so only one can be entered at a time. On exit, ownership is released only if the
 * button is not held; otherwise it is released when the button comes up. A click fires only when
 * the button goes up while the pointer is still over the same collider.
 */
using UnityEngine;
using System;

public class ClickableScript : MonoBehaviour
{
    public Action Clicked;

    public Action Entered;

    public Action Exited;

    public Action Stayed;

    public Action ClickedDown;

    public Action ClickedUp;

    private bool _over;

    private bool _mouseDown;

    private static ClickableScript _currentClickable;

    public Camera _guiCamera;

    void Awake()
    {

        // Empty handlers keep every action non-null, so invoking one never needs a null check.
        Clicked += () => { };

        Entered += () => { };

        Exited += () => { };

        Stayed += () => { };

        ClickedDown += () => { };

        ClickedUp += () => { };

        _over = false;

        _mouseDown = false;

        _currentClickable = null;

    }

    void Start()
    {
        if (_guiCamera == null)
        {
            _guiCamera = Camera.mainCamera;
        }
    }

    void Update()
    {

        // Entry is tested only while no clickable owns the mouse, or this one owns it with the
        // pointer outside, so overlapping colliders cannot both be hovered.
        if ((_currentClickable == null || (_currentClickable == this && !_over)) && collider != null)
        {

            Ray ray = _guiCamera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit = new RaycastHit();

            if (collider.Raycast(ray, out hit, 1000.0f))
            {

                OnEnter();
            }
        }


        if (_currentClickable == this)
        {


            if (_over == true && collider != null)
            {

                Ray ray = _guiCamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit = new RaycastHit();

                if (!collider.Raycast(ray, out hit, 1000.0f))
                {

                    OnExit();
                }
            }

            // Only the owner reads press and release, so a press that starts over another
            // clickable never reaches this one.
            if (Input.GetMouseButtonDown(0) == true)
            {

                OnClickDown();
            }

            if (Input.GetMouseButtonUp(0) == true)
            {

                OnClickUp();
            }
        }
    }

    // A clickable hidden while it owns the mouse lets it go, else no other one could be entered.
    void OnDisable()
    {

        if (_currentClickable == this)
        {

            _mouseDown = false;

            OnExit();
        }
    }

    public virtual void OnEnter()
    {

        _over = true;

        _currentClickable = this;

        Entered();
    }

    public virtual void OnExit()
    {

        _over = false;

        // While the button is held, the clickable keeps ownership after the pointer leaves, so the
        // matching release still reaches OnClickUp.
        if (_mouseDown == false)
        {

            _currentClickable = null;
        }

        Exited();
    }

    public virtual void OnStay()
    {

        Stayed();
    }

    public virtual void OnClickDown()
    {

        _mouseDown = true;

        ClickedDown();
    }

    public virtual void OnClickUp()
    {

        _mouseDown = false;

        if (_over == true)
        {

            OnClick();
        }
        else
        {

            // When the button is released outside the collider there is no click, and ownership is
            // freed here instead of in OnExit.
            _currentClickable = null;
        }

        ClickedUp();
    }

    public virtual void OnClick()
    {

        Clicked();
    }
}
