/*
 * Each time this object's renderer becomes visible, runs every configured action once after Delay
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnVisibleInvoke : MonoBehaviour
{
    public List<EventDelegate>      Actions;
    public float                    Delay;
    
    void OnBecameVisible()
    {
        if (Actions.Count > 0)
        {
            // The method name string must match DoJobs, or the scheduled call never runs.
            Invoke("DoJobs", Delay);
        }
    }

    void DoJobs()
    {
        foreach (EventDelegate ED in Actions)
        {
            ED.Execute();
        }
    }
}
