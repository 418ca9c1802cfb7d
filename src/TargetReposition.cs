/*
 * Eases its transform toward Target every frame. While a reposition is active, it runs the
 * registered completion callbacks once the transform comes within 2 units. Repositioning also
 * locks the garage camera, and keeps it locked while a character panel is present. Callbacks go
 * into a multicast delegate and are also kept in an array, so they can be unsubscribed after
 * firing or when replaced.
 */
using UnityEngine;
using System.Collections;

public class TargetReposition : MonoBehaviour
{
    public Vector3 Target;
    GarageCamera _garageCamera;

    private void Awake()
    {
        _garageCamera = FindObjectOfType<GarageCamera>();
    }

    private float _repositionSpeed = 0;
    private bool _repositioning = false;

    /// <summary>
    /// An empty delegate so invoking it never hits null.
    /// </summary>
    private System.Action _onRepositionCompleted = delegate { };
    
    System.Action[] _currentActions = new System.Action[] { };

    public bool Repositioning
    {
        get { return _repositioning; }
        set
        {
            _repositioning = value;
            if(_garageCamera != null) _garageCamera.Locked = _repositioning;


            if (_garageCamera != null)
            {
                // Keeps the camera locked even when repositioning ends, if either character panel
                // exists.
                if (FindObjectOfType<CharacterPanel>() || FindObjectOfType<CharacterCustomizePanel>())
                    _garageCamera.Locked = true;
            }
        }
    }

    public void Reposition(Vector3 newTarget, float repositionSpeed, System.Action onCompleted = null)
    {
        _repositionSpeed = repositionSpeed;
        if (Repositioning)
        {
            // When a move is already running, its pending callbacks are dropped unrun and the new
            // one is registered a frame later.
            StartCoroutine(ResetingReposition(onCompleted));         
        }
        else
        {
            Repositioning = true;
            if (onCompleted != null)
            {                
                System.Array.Resize(ref _currentActions, _currentActions.Length + 1);
                _currentActions[_currentActions.Length - 1] = onCompleted;
                _onRepositionCompleted += onCompleted;
            }
        }
        Target = newTarget;
    }

    IEnumerator ResetingReposition(System.Action onCompleted)
    {
        Repositioning = false;
        foreach (var c in _currentActions) _onRepositionCompleted -= c;
        // Leaves one frame with Repositioning false before restarting.
        yield return null;
        if (onCompleted != null)
        {
            System.Array.Resize(ref _currentActions, _currentActions.Length + 1);
            _currentActions[_currentActions.Length - 1] = onCompleted;
            _onRepositionCompleted += onCompleted;
        }
        Repositioning = true;
    }

    private void Update()
    {
        if (Repositioning)
        {
            // Each frame the Lerp covers deltaTime times speed of the remaining gap. For example,
            // speed 5 at 0.02 s covers 10%, so the approach slows as it nears.
            if (Vector3.Distance(transform.position, Target) > 2f)
            {
                transform.position = Vector3.Lerp(transform.position, Target, Time.deltaTime * _repositionSpeed);
            }
            else
            {
                Repositioning = false;
                _onRepositionCompleted();

                // Unsubscribing and emptying the array means the next reposition starts with no
                // callbacks.
                foreach (var a in _currentActions) _onRepositionCompleted -= a;
                System.Array.Resize(ref _currentActions, 0);
            }
        }
        else if (Vector3.Distance(transform.position, Target) > 0.01f)
        {
            // Outside a reposition it keeps easing until within 0.01, firing no callbacks.
            transform.position = Vector3.Lerp(transform.position, Target, Time.deltaTime * _repositionSpeed);
        }
    }
}
