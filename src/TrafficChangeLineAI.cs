/*
 * Moves a traffic car sideways between two shared lane positions when TrafficAI asks for a lane
 * change, and backs out if the target lane fills up. Two child trigger listeners, one per side,
 * count cars and the player in the neighbouring lane into RightLine and LeftLine.
 * ChangeLineIfPossible checks them and sets state, whose setter flashes the indicator, exposes the
 * chosen trigger and records the decision time. FixedUpdate then waits LineChangeDelay, eases a
 * lateral velocity toward the target lane and snaps the car into place once it is within 0.05,
 * returning to Still.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrafficChangeLineAI : MonoBehaviour
{
    /// <summary>
    /// Occupancy of one neighbouring lane. occupiesCount rises and falls with non-player enter and
    /// exit events, and ContainPlayer follows the player events. Empty ignores the player and
    /// absEmpty does not, so starting a change needs absEmpty but continuing one only needs Empty.
    /// </summary>
    private class LineInfo
    {
        public int  occupiesCount;
        public bool ContainPlayer;

        public bool Empty => occupiesCount == 0;

        public bool absEmpty => occupiesCount == 0 && !ContainPlayer;
    }

    enum State
    {
        Still,
        GoingRight,
        GoingLeft
    }

    private TriggerListener RightListener, LeftListener;
    private State           _state;
    /// <summary>
    /// Setting the same value does nothing. Going to Still clears the target, resets the triggers
    /// and zeroes lateral velocity. Going to either side adds the car to changingCars, restarts the
    /// LineChangeDelay wait, flashes the matching indicator (swapped when Reversed) and moves that
    /// side's trigger to the Default layer.
    /// </summary>
    State state
    {
        get => _state;
        set
        {
            if (_state == value)
                return;

            _state = value;

            switch (_state)
            {
                case State.Still:
                    RemoveFromList();
                    TargetLineIndex         = -1;
                    trafficAI.IsChangingLine = false;
                    ResetTriggers();
                    velocity = 0;
                    break;
                default:
                    AddToList();
                    trafficAI.IsChangingLine = true;
                    DecisionTime            = Time.time;
                    if (_state == State.GoingRight)
                    {
                        if (Reversed)
                        {
                            if (flashLight != null)
                                flashLight.FlashLeft(flashDuration);
                        }
                        else
                        {
                            if (flashLight != null)
                                flashLight.FlashRight(flashDuration);
                        }

                        RightListener.gameObject.layer = LayerMask.NameToLayer("Default");
                    }
                    else
                    {
                        if (Reversed)
                        {
                            if (flashLight != null)
                                flashLight.FlashRight(flashDuration);
                        }
                        else
                        {
                            if (flashLight != null)
                                flashLight.FlashLeft(flashDuration);
                        }

                        LeftListener.gameObject.layer = LayerMask.NameToLayer("Default");
                    }

                    break;
            }
        }
    }

    const         float MaxSideSpeed   = 2f;
    const         float flashDuration   = 3f;
    public        float ChangeSpeed    = 20f;
    public        float LineChangeDelay;
    private const float MaxRotationChangeY = 5f;

    /// <summary>
    /// Stays -1 while Still; FixedUpdate only indexes LinesX with it while a change is in progress.
    /// </summary>
    int TargetLineIndex = -1;

    readonly LineInfo RightLine = new LineInfo();
    readonly LineInfo LeftLine  = new LineInfo();

    /// <summary>
    /// The lane the car left; GoBackToLastLine aims here if the target lane becomes occupied.
    /// </summary>
    int lastLineIndex = -1;
    /// <summary>
    /// Nearest lane to the current X, with ties going to the lower index; with lanes at -3 and 3, x
    /// 0 gives lane 0 and x 0.1 gives lane 1.
    /// </summary>
    int CurrentLineIndex {
        get {
            int minIndex = 0;
            for (int i = 1; i < LinesX.Length; i++)
            {
                if (Mathf.Abs(LinesX[i] - transform.position.x) < Mathf.Abs(LinesX[minIndex] - transform.position.x))
                    minIndex = i;
            }
            return minIndex;
        }
    }

    /// <summary>
    /// Shared by every instance, it holds the cars currently mid-change; AddToList keeps duplicates
    /// out.
    /// </summary>
    private static List<TrafficChangeLineAI> changingCars = new List<TrafficChangeLineAI>();

    bool coroutineRunning;

    /// <summary>
    /// Static, so every car uses the same two lane centres, and changing it affects all of them.
    /// </summary>
    public static float[] LinesX = { -3f, 3f };

    ComponentControllerOnVisible visibilityComp;
    TrafficAI                    trafficAI;
    TrafficFlasherLight          flashLight;

    float DecisionTime = float.NegativeInfinity;

    Vector3 LeftTriggerPos;
    Vector3 RightTriggerPos;

    /// <summary>
    /// Lateral speed in units per second, limited to ±MaxSideSpeed by the target it chases.
    /// </summary>
    float velocity;

    bool Reversed;

    /// <summary>
    /// The triggers must be children named RightTrigger and LeftTrigger; their listeners report
    /// whether the entering or leaving collider is the player.
    /// </summary>
    private void Awake()
    {
        RightListener = transform.Find("RightTrigger").GetComponent<TriggerListener>();
        LeftListener  = transform.Find("LeftTrigger").GetComponent<TriggerListener>();
        RightListener.OnEnter = (player) =>
        {
            if (player)
                RightLine.ContainPlayer = true;
            else
                RightLine.occupiesCount ++;
        };
        RightListener.OnExit = (player) =>
        {
            if (player)
                RightLine.ContainPlayer = false;
            else
                RightLine.occupiesCount --;
        };
        
        LeftListener.OnEnter = (player) =>
        {
            if (player)
                LeftLine.ContainPlayer = true;
            else
                LeftLine.occupiesCount ++;
        };
        LeftListener.OnExit = (player) =>
        {
            if (player)
                LeftLine.ContainPlayer = false;
            else
                LeftLine.occupiesCount --;
        };
    }

    /// <summary>
    /// The trigger local positions are saved here so that ResetTriggers can put them back after
    /// FixedUpdate has moved them.
    /// </summary>
    void Start()
    {
        trafficAI              =  GetComponent<TrafficAI>();
        trafficAI.OnEnableEvent += OnAIEnabled;
        trafficAI.OnDisableEvent += OnAIDisabled;
        visibilityComp          =  GetComponent<ComponentControllerOnVisible>();
        flashLight             =  GetComponent<TrafficFlasherLight>();
        LeftTriggerPos = LeftListener.transform.localPosition;
        RightTriggerPos = RightListener.transform.localPosition;
        OnAIEnabled();
    }
    

    /// <summary>
    /// Nothing runs while Still. Example going from x -3 to the lane at 3 with ChangeSpeed 20 and a
    /// 0.02 s step: the gap of 6 is clamped to a desired speed of 2, velocity rises by 0.4 per
    /// step, and x moves by velocity × 0.02. If the target side stops being Empty, velocity decays
    /// toward 0 and the car heads back.
    /// </summary>
    void FixedUpdate()
    {
        if (state != State.Still)
        {
            var pos = transform.position;
            float absDis = float.PositiveInfinity;
            // Until the delay has passed, absDis stays infinite, so the snap below cannot fire.
            if (Time.time > DecisionTime + LineChangeDelay)
            {
                if ( (RightLine.Empty && state == TrafficChangeLineAI.State.GoingRight) ||
                     (LeftLine.Empty && state == TrafficChangeLineAI.State.GoingLeft))
                {
                    float dis          = LinesX[TargetLineIndex] - pos.x;
                    absDis = Mathf.Abs(dis);
                    if (absDis > MaxSideSpeed)
                    {
                        dis = (dis / absDis) * MaxSideSpeed;
                    }
                    velocity = Mathf.MoveTowards(velocity,
                        dis,
                        ChangeSpeed * Time.deltaTime);
                }
                else
                {
                    velocity = Mathf.MoveTowards(velocity,
                        0,
                        ChangeSpeed * Time.deltaTime);
                    GoBackToLastLine();
                }

                pos.x += velocity * Time.deltaTime;
                UpdateRotation();
            }
            // Places the active trigger on the target lane, level with the car along Z, so it
            // keeps watching the lane being entered.
            if (state == State.GoingRight)
                RightListener.transform.position = new Vector3(LinesX[TargetLineIndex], 0.5f, RightTriggerPos.z + pos.z);
            else
                LeftListener.transform.position = new Vector3(LinesX[TargetLineIndex], 0.5f, LeftTriggerPos.z + pos.z);

            // Within 0.05 of the lane centre the car snaps exactly onto it, and switching to Still
            // resets the triggers and velocity. Rotation is then recomputed with zero velocity, so
            // the car faces straight.
            if (absDis < 0.05f)
            {
                pos.x = LinesX[TargetLineIndex];
                state = TrafficChangeLineAI.State.Still;
                UpdateRotation();
            }
            transform.position = pos;
        }
    }

    private void OnDestroy()
    {
        RemoveFromList();
        // The trigger objects are destroyed along with the car.
        if(LeftListener!=null)
            Destroy(LeftListener.gameObject);
        if(RightListener!=null)
            Destroy(RightListener.gameObject);
    }

    private void OnAIEnabled()
    {
        if (RightListener != null)
        {
            RightListener.GetComponent<Collider>().enabled = true;
            LeftListener.GetComponent<Collider>().enabled  = true;
        }
    }
    
    /// <summary>
    /// Stops any change in progress and disables both trigger colliders; coroutineRunning is
    /// cleared along with StopAllCoroutines.
    /// </summary>
    private void OnAIDisabled()
    {
        state = State.Still;
        RemoveFromList();
        StopAllCoroutines();
        coroutineRunning = false;
        if (RightListener != null)
        {
            RightListener.GetComponent<Collider>().enabled = false;
            LeftListener.GetComponent<Collider>().enabled  = false;
        }
    }
    
    /// <summary>
    /// Returns false while the car is not visible. When both sides are free, a random coin decides
    /// the direction; when only one is free, that side is taken, with right checked first. The
    /// current lane is recorded as lastLineIndex before state is set. Returns true only when a
    /// change starts.
    /// </summary>
    public bool ChangeLineIfPossible()
    {
        if (!visibilityComp.IsVisible) return false;
        if (CanChangeLineToRight())
        {
            if (CanChangeLineToLeft())
            {
                if (RandomHelper.RandomBool())
                {
                    var currentLine = CurrentLineIndex;
                    TargetLineIndex = currentLine + 1;
                    lastLineIndex   = currentLine;
                    state           = TrafficChangeLineAI.State.GoingRight;
                }
                else
                {
                    var currentLine = CurrentLineIndex;
                    TargetLineIndex = currentLine - 1;
                    lastLineIndex   = currentLine;
                    state           = TrafficChangeLineAI.State.GoingLeft;
                }
            }
            else
            {
                var currentLine = CurrentLineIndex;
                TargetLineIndex = currentLine + 1;
                lastLineIndex   = currentLine;
                state           = TrafficChangeLineAI.State.GoingRight;
            }
            return true;
        }
        if (CanChangeLineToLeft())
        {
            var currentLine = CurrentLineIndex;
            TargetLineIndex = currentLine - 1;
            lastLineIndex   = currentLine;
            state           = TrafficChangeLineAI.State.GoingLeft;
            return true;
        }
        return false;
    }

    void RemoveFromList()
    {
        if (changingCars.Contains(this)) { changingCars.Remove(this); }
    }

    void AddToList()
    {
        if (!changingCars.Contains(this)) { changingCars.Add(this); }
    }

    /// <summary>
    /// Going right needs a higher lane to exist and the right neighbour to be absEmpty; with two
    /// lanes, only a car in lane 0 can go right.
    /// </summary>
    bool CanChangeLineToRight()
    {
        return CurrentLineIndex < LinesX.Length - 1 && RightLine.absEmpty;
    }

    bool CanChangeLineToLeft()
    {
        return CurrentLineIndex > 0 && LeftLine.absEmpty;
    }

    void ResetTriggers()
    {
        RightListener.transform.SetParent(transform);
        LeftListener.transform.SetParent(transform);
        RightListener.transform.localPosition = RightTriggerPos;
        LeftListener.transform.localPosition  = LeftTriggerPos;
        RightListener.gameObject.layer        = LayerMask.NameToLayer("Ignore Raycast");
        LeftListener.gameObject.layer         = LayerMask.NameToLayer("Ignore Raycast");
    }

    /// <summary>
    /// The yaw leans toward the lateral motion by up to MaxRotationChangeY degrees: velocity 2
    /// gives 5° and velocity -1 gives -2.5°. A Reversed car uses 180 minus that angle.
    /// </summary>
    void UpdateRotation()
    {
        var euler = transform.eulerAngles;
        if(Reversed)
            euler.y = 180 - (velocity / MaxSideSpeed) * MaxRotationChangeY;
        else
            euler.y = (velocity / MaxSideSpeed) * MaxRotationChangeY;
        transform.eulerAngles = euler;
    }
    
    /// <summary>
    /// Returns at once if the car is already heading to lastLineIndex. Otherwise it resets the
    /// triggers, stops the flashing and flips direction toward lastLineIndex. That state change
    /// restarts the LineChangeDelay wait and flashes the other side.
    /// </summary>
    void GoBackToLastLine()
    {
        if (TargetLineIndex == lastLineIndex)
            return;

        ResetTriggers();
        if (flashLight != null)
            flashLight.StopLeftRightFlashing();
        if (TargetLineIndex > lastLineIndex)
        {
            TargetLineIndex = lastLineIndex;
            state           = TrafficChangeLineAI.State.GoingLeft;
        }
        else
        {
            TargetLineIndex = lastLineIndex;
            state           = TrafficChangeLineAI.State.GoingRight;
        }
    }
}
