/*
 * Drives an opponent truck across four fixed lanes by scoring each lane every physics step and
 * steering toward the best one. FixedUpdate runs UpdateLinesInfo, which fills LineWeights from
 * forward raycasts and from a penalty for a tracked rival truck. FindBestLine then picks
 * _targetLineIndex, and MoveToTargetLine hands the lane difference to Steer, whose GotoLine
 * coroutine holds CarMove.Steer until the car is within 0.7 of the lane centre. Collisions with
 * the player push one side along Z or crush the player when heavy, and a hit from the HeavyVehicle
 * layer freezes this truck for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OpponentMovementAI : MonoBehaviour
{
    [SerializeField]
    public      LayerMask   mask;
    
    public bool IsHeavy;
    public float[] LinesX = { -6.7f, -2.3f, 2.3f, 6.7f };

    /// <summary>
    /// One score per entry in LinesX, rebuilt every physics step, where higher is more attractive;
    /// it is sized in Start, so LinesX must be set before then.
    /// </summary>
    int[] LineWeights;

    float RayCastDist = 20f;
    float BrakeDistance;

    /// <summary>
    /// Set by the truck-incoming event; while it is within 16 units along Z, its lane loses 8
    /// points.
    /// </summary>
    Transform otherMonster;
    CarLoadManager myLoadMGR;
    CarAnimationManager myAnimationCTRL;
    Vector3 _scanRayStartPointOffset;
    int _targetLineIndex;
    CarMove _carMove;
    Coroutine _steerCoroutine;
    Transform MyTransform;
    
    private FruitType[] _fruitTypeFilter;
    System.Action<GameObject> _onTruckComming;
    /// <summary>
    /// Index of the lane centre nearest the current X; -1 only when LinesX is empty, which
    /// MoveToTargetLine guards against.
    /// </summary>
    private int _currentLineIndex => GetLine(MyTransform.position.x);

    void Start()
    {
        LineWeights = new int[LinesX.Length];

        MyTransform = transform;
        myLoadMGR = GetComponent<CarLoadManager>();
        myAnimationCTRL = GetComponent<CarAnimationManager>();
        GetComponent<CarSoundManager>().Init();
        // Scan rays start 0.02 behind the rear face of the collider and half a unit up, so each
        // lane ray begins just behind the truck and runs along its length before reaching the road
        // ahead.
        _scanRayStartPointOffset = Vector3.forward * -(GetComponent<Collider>().bounds.extents.z + 0.02f) +  Vector3.up * 0.5f;
        _carMove = GetComponent<CarMove>();
        _carMove.Accelerating = true;
        _carMove.Braking = false;
        
       // The lambda is stored so that OnDestroy can unsubscribe the same delegate instance.
       _onTruckComming = (go) =>
        {
            otherMonster = go.transform;
        };
       SpecialEventManager.Instance.TruckIncoming.OnComming += _onTruckComming;
    }

    void OnDestroy()
    {
        SpecialEventManager.Instance.TruckIncoming.OnComming -= _onTruckComming;
    }

    /// <summary>
    /// Which car is further along Z decides who gets pushed. A heavy truck crushes a player ahead
    /// of it, or knocks a player behind it 3 units back. A light truck hit from ahead drops 3 units
    /// and loses 0.5 of its speed percentage. A light truck that hits a player ahead of it jumps 2
    /// forward and shoves the player 3 back.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.CompareTag("Player"))
        {
            if (collision.gameObject.transform.position.z > MyTransform.position.z)
            {
                if (IsHeavy)
                {
                    collision.gameObject.GetComponent<SpecialPlayerEvents>().Crushed();
                }
                else
                {
                    _carMove.CurrentPercentOfSpeed -= .5f;
                    StartCoroutine(MoveZ(MyTransform, -3));
                }
            }
            else
            {
                if (IsHeavy)
                {
                    collision.gameObject.GetComponent<CarMove>().PercentOfMinSpeed -= .5f;
                    StartCoroutine(MoveZ(collision.gameObject.transform, -3));
                }
                else
                {
                    StartCoroutine(MoveZ(MyTransform, 2));
                    StartCoroutine(MoveZ(collision.gameObject.transform, -3));
                    collision.gameObject.GetComponent<CarMove>().PercentOfMinSpeed -= .5f;
                }
            }
        }
        else if(collision.gameObject.layer == LayerMask.NameToLayer("HeavyVehicle"))
        {
            StartCoroutine(Crush());
        }
    }

    /// <summary>
    /// Must run before any goods are scanned, since GetLineWeight reads _fruitTypeFilter when it
    /// hits a goods box.
    /// </summary>
    public void Init(FruitType[] fruitTypeFilter, float speed)
    {
        _fruitTypeFilter = fruitTypeFilter;
        GetComponent<CarMove>().MaxSpeed = speed;
    }

    /// <summary>
    /// For the two seconds the collider and CarMove are off, so the truck neither moves nor
    /// collides while the crush animation plays; then all three are restored.
    /// </summary>
    IEnumerator Crush()
    {
        GetComponent<BoxCollider>().enabled = false;
        _carMove.enabled = false;
        myAnimationCTRL.PlayCrushAnimation();
        yield return new WaitForSeconds(2);
        _carMove.enabled = true;
        myAnimationCTRL.Reset();
        GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Slides a transform along Z by amount over about 0.2 s (w grows by 5 per second), then snaps
    /// to the exact end so a frame-rate overshoot or shortfall never remains.
    /// </summary>
    IEnumerator MoveZ(Transform trans, float amount)
    {
        float w = 0;
        Vector3 firstPos = trans.position;
        while (w < 1)
        {
            trans.position = Vector3.Lerp(firstPos, firstPos + Vector3.forward * amount, w);
            w += Time.deltaTime * 5;
            yield return null;
        }
        trans.position = Vector3.Lerp(firstPos, firstPos + Vector3.forward * amount, 1);
    }

    /// <summary>
    /// Order matters: weights must be fresh before FindBestLine reads them, and the target must be
    /// chosen before MoveToTargetLine steers.
    /// </summary>
    void FixedUpdate()
    {
        UpdateLinesInfo();
        // post info
        FindBestLine();
        // do recommendation
        MoveToTargetLine();
    }

    /// <summary>
    /// Starts from the current lane, so that lane keeps any tie at its own weight. A higher weight
    /// always wins, and an equal weight wins only if it is strictly closer to the current lane.
    /// Example with weights {0, -4, 0, 4} and current lane 1: lane 0 beats -4; lane 2 ties lane 0
    /// at equal distance and is skipped; lane 3 wins with 4.
    /// </summary>
    void FindBestLine()
    {
        int newLine = _currentLineIndex;

        for (int i = 0; i < LineWeights.Length; i++)
        {
            if (LineWeights[newLine] < LineWeights[i])
            {
                newLine = i;
            }
            else if (LineWeights[newLine] == LineWeights[i])
            {
                var currentLine = _currentLineIndex;
                
                if (Mathf.Abs(i - currentLine) < Mathf.Abs(newLine - currentLine))
                {
                    newLine = i;
                }
            }
        }
   
        _targetLineIndex = newLine;
    }

    /// <summary>
    /// Runs every physics step while the lanes differ, so Steer restarts GotoLine each step rather
    /// than letting one coroutine run to its end.
    /// </summary>
    void MoveToTargetLine()
    {
        if(_currentLineIndex != _targetLineIndex && _targetLineIndex >= 0)
            Steer(_targetLineIndex - _currentLineIndex);
    }

    void UpdateLinesInfo()
    {
        // set initial rates
        for (int i = 0; i < LinesX.Length; i++)
            LineWeights[i] = GetLineWeight(LinesX[i], Vector3.forward, RayCastDist);

        // The 16-unit Z window means a rival only repels this truck when it is close ahead or
        // behind; its lane drops by 8, twice the penalty of a traffic hit.
        if (otherMonster != null)
        {
            if (Mathf.Abs(otherMonster.position.z - MyTransform.position.z) < 16)
            {
                int otherMonsterLine = GetLine(otherMonster.position.x);
                LineWeights[otherMonsterLine] -= 8;
            }
        }
    }
    
    int GetLine(float x)
    {
        int closestLine = -1;
        var closest = float.PositiveInfinity;

        for (int i = 0; i < LinesX.Length; i++)
        {
            float dis = Mathf.Abs(LinesX[i] - x);
            if (dis < closest)
            {
                closest = dis;
                closestLine = i;
            }
        }

        return closestLine;
    }

    /// <summary>
    /// Casts one ray forward along the lane at xAxis through the truck's row and sums every hit.
    /// Traffic counts -4 and obstacles -1. The player counts -4 only for a light truck. Matching
    /// goods count +4. The continue after each match keeps a hit from scoring twice. Example: two
    /// traffic cars and one matching goods box give -4 - 4 + 4 = -4.
    /// </summary>
    int GetLineWeight(float xAxis, Vector3 direction, float distance)
    {
        int LineWeight = 0;
        Vector3 Pos = new Vector3(xAxis, transform.position.y, transform.position.z) + _scanRayStartPointOffset;
        RaycastHit[] hits = Physics.RaycastAll(Pos, direction, distance, mask);

        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject.layer == LayerMask.NameToLayer("Traffic"))
                {
                    LineWeight -= 4;
                    continue;
                }

                if (hits[i].collider.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
                {
                    LineWeight -= 1;
                    continue;
                }

                if(!IsHeavy && hits[i].collider.gameObject.layer == LayerMask.NameToLayer("Player"))
                {
                    LineWeight -= 4;
                    continue;
                }

                // Goods only attract while Capacity plus ForbiddenCapacity exceeds AmountLoaded,
                // and only boxes whose FruitBox.Type is in the filter passed to Init.
                if (myLoadMGR.Capacity + myLoadMGR.ForbiddenCapacity > myLoadMGR.AmountLoaded && hits[i].collider.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast"))
                {
                    if (hits[i].collider.CompareTag("Goods") && _fruitTypeFilter.Contains(hits[i].collider.GetComponent<FruitBox>().Type))
                    {
                        LineWeight += 4;
                        continue;
                    }
                }
            }
        }

        return LineWeight;
    }

    /// <summary>
    /// A stopped or reversing truck never starts a lane change; any running GotoLine is stopped
    /// first so that two coroutines never drive Steer at once.
    /// </summary>
    void Steer(int Relative)
    {
        if (_carMove.RealVelocity <= 0) return;

        ResetSteer();
        _steerCoroutine = StartCoroutine(GotoLine(_currentLineIndex + Relative));
    }

    /// <summary>
    /// Can also be called from outside to cancel steering; Steer is zeroed even when no coroutine
    /// is running.
    /// </summary>
    public void ResetSteer()
    {
        _carMove.Steer = 0;
        if(_steerCoroutine != null)
            StopCoroutine(_steerCoroutine);
    }

    /// <summary>
    /// Clamps the target into the lane range and treats anything within 0.7 of the lane centre as
    /// arrived, both before starting and as the stop test. Example: heading from x -2.3 to the lane
    /// at 6.7, Steer stays 1 until x passes 6.0, then returns to 0.
    /// </summary>
    IEnumerator GotoLine(int line)
    {
        line = Mathf.Clamp(line, 0, LinesX.Length - 1);
        if (Mathf.Abs(transform.position.x - LinesX[line]) <= 0.7f)
            yield break;

        bool positiveTurning = false;

        if (transform.position.x < LinesX[line])
        {
            _carMove.Steer = 1;
            positiveTurning = true;
        }
        else if (transform.position.x > LinesX[line])
            _carMove.Steer = -1;
        else
            yield break;

        bool condition = true;
        while (condition)
        {
            if (positiveTurning)
            {
                condition = (LinesX[line] - transform.position.x > 0.7f);
            }
            else
            {
                condition = (LinesX[line] - transform.position.x < -0.7f);
            }

            yield return null;
        }

        _carMove.Steer = 0;
    }
}
