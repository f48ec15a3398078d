/*
 * Moves a character either by setting the parent Rigidbody2D's velocity along the machine
 * transform's facing, or by tweening it straight to a point. SetDirection sets the facing by
 * rotating the transform, using a 180 degree y turn for leftward movement. OnTarget starts a
 * velocity move toward a point, and LateUpdate stops it and fires the callback once the point
 * falls behind the mover. OnTargetReTurn uses a DOTween move instead. StartMove and the target
 * moves read the transform cached in Start.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class Character_Move : MonoBehaviour
{
    private Character_Interface _interface;
    public Character_Interface char_interface
    {
        get
        {
            if (_interface == null)
                _interface = GetComponent<Character_Interface>();
            return _interface;
        }
    }
    private Character_Machine _machine;
    public Character_Machine char_machine
    {
        get
        {
            if (_machine == null)
                _machine = char_interface.char_machine;
            return _machine;
        }
    }
    
    private Rigidbody2D _rigidbody;
    public Rigidbody2D rigidbody2d {
        get
        {
            if (_rigidbody == null)
                _rigidbody = GetComponentInParent<Rigidbody2D>();
            return _rigidbody;
        }
    }
    
    private float speed = 1;
    private Vector3 velocity;
    private Transform _transform;

    private Action actionTarget = () => { };
    private bool isTarget;
    private Vector3 vTarget;

    private void Start()
    {
        _transform = char_machine.transform;
        // move_speed is stored in hundredths, so 300 becomes a velocity of 3.
        speed = char_interface.char_info.data_info.move_speed * 0.01f;
    }

    public void StartMove()
    {
        rigidbody2d.velocity = _transform.right * speed;
    }

    public void SetSpeed(float fspeed)
    {
        speed = fspeed;
    }

    public void EndMove()
    {
        rigidbody2d.velocity = Vector2.zero;
    }

    public void OnDirection(DIRECTION dir)
    {
        velocity = dir == DIRECTION.RIGHT ? Vector3.right : Vector3.left;
        SetDirection(velocity);
    }

    public void OnDirection()
    {
        // With no target, or while movement is locked, the character heads for the opposing camp's
        // portal. If there is no portal, allies face right and others face left.
        if (char_machine.Target == null || char_interface.getDataInfo.isMoveLock)
        {
            var portal = char_interface.char_info.data_info.camp_type == CHARACTER_CAMP.Ally
                ? MonoSingleton<CharacterManager>.i.portal_enemy
                : MonoSingleton<CharacterManager>.i.portal_ally;
            if (portal != null)
                OnDirection(char_machine.transform.position.x <= portal.transform.position.x
                    ? DIRECTION.RIGHT : DIRECTION.LEFT);
            else
            {
                OnDirection(char_interface.getDataInfo.camp_type == CHARACTER_CAMP.Ally
                    ? DIRECTION.RIGHT : DIRECTION.LEFT);
            }
        }
        else
        {
            // Otherwise the character faces its target, and an equal x counts as right.
            OnDirection(char_interface.char_machine.Target.transform.position.x - _transform.position.x >= 0
                ? DIRECTION.RIGHT : DIRECTION.LEFT);    
        }
    }

    private void LateUpdate()
    {
        if (isTarget)
        {
            var curDir = vTarget - char_machine.transform.position;
            var angle = Vector3.Angle(velocity, curDir);
            // An angle over 90 degrees means the point is now behind the movement direction, so it
            // has been reached or passed, even after overshooting in one frame.
            if (angle > 90)
            {
                isTarget = false;
                EndMove();
                actionTarget();
            }   
        }
    }

    private void SetDirection(Vector2 velocity)
    {
        if (_transform == null)
            _transform = transform;
        
        // Rightward vectors keep y rotation 0 and tilt by the signed angle from right. Leftward
        // vectors turn 180 degrees about y and flip the sign, so the tilt still follows the
        // velocity's slope.
        if (velocity.x >= 0)
        {
            var cross = Vector3.Cross(Vector3.right, velocity);
            var angle = Vector3.Angle(Vector3.right, velocity);
            _transform.rotation = Quaternion.Euler(0,0, cross.z >= 0 ? angle : -angle);
        }
        else
        {
            var cross = Vector3.Cross(Vector3.left, velocity);
            var angle = Vector3.Angle(Vector3.left, velocity);
            _transform.rotation = Quaternion.Euler(0,180, cross.z <= 0 ? angle : -angle);
        }
    }

    public void OnTarget(Vector3 vtarget, float speed, Action action)
    {
        actionTarget = action;
        vTarget = vtarget;
        velocity = vTarget - _transform.position;
        velocity.Normalize();
        rigidbody2d.velocity = velocity * (speed);
        SetDirection(velocity);
        isTarget = true;
    }
    
    public void OnTargetReTurn(Vector3 vtarget, float speed, Action action)
    {
        actionTarget = action;
        vTarget = vtarget;
        velocity = vTarget - _transform.position;
        // The duration is distance divided by speed, so 6 units at speed 3 takes 2 seconds. The
        // callback is skipped while a scene is loading.
        _transform.DOMove(vtarget, velocity.magnitude * (1/speed)).onComplete += () =>
        {
            if (GSceneManager.isSceneLoad)
                return;
            action.Invoke();
        };
        // The facing is set opposite to the travel direction, so the character travels backward
        // during this move.
        SetDirection(velocity.x < 0 ? Vector3.right : Vector3.left);
        // Clearing isTarget stops LateUpdate from halting the body or firing the callback during
        // the tween.
        isTarget = false;
    }
}
