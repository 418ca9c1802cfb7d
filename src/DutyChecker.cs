/*
 * Tracks per-fruit delivery quotas built from FruitLoadDuty entries and raises OnAllDone when
 * every quota is met. Obtain sends a delivered fruit to each duty of that type and to every
 * FruitType.Any duty. A duty that reaches its quota removes one entry for its type from
 * NeededFruitTypes and triggers a full completion check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DutyChecker
{
    private readonly Duty[] _duties;

    public DutyChecker(FruitLoadDuty[] duties)
    {
        var count = duties.Length;
        _duties = new Duty[count];
        for (var i = 0; i < count; i++)
        {
            _duties[i] = new Duty(duties[i]);
        }

        InitNeededFruitTypes();
    }

    public List<FruitType> NeededFruitTypes { get; set; }

    public Action OnAllDone = () => { };

    private void InitNeededFruitTypes()
    {
        NeededFruitTypes = new List<FruitType>();
        foreach (var duty in _duties)
        {
            NeededFruitTypes.Add(duty.Type);
        }
    }

    private void RemoveFromNeededFruitTypes(FruitType type)
    {
        // List.Remove drops only the first matching entry, so two duties of the same type leave
        // one entry in the list until both are done.
        NeededFruitTypes.Remove(type);
    }

    public void Obtain(FruitType type)
    {
        var duties = GetDutiesFruitFilter(type);
        var anyDone = false;
        foreach (var duty in duties)
        {
            duty.Obtain(out var done);
            if (done)
            {
                RemoveFromNeededFruitTypes(duty.Type);
                anyDone = true;
            }
        }

        if (anyDone)
            CheckDone();
    }

    private Duty[] GetDutiesFruitFilter(FruitType type)
    {
        // Example: with an Apple duty and an Any duty, an Apple delivery counts toward both, while
        // a Pear delivery counts only toward Any.
        return _duties.Where(x => x.Type == FruitType.Any || x.Type == type).ToArray();
    }

    private void CheckDone()
    {
        foreach (var duty in _duties)
        {
            // Runs only after some duty has just finished, so OnAllDone fires on the delivery that
            // completes the last duty; later deliveries finish nothing new and never fire it
            // again, and with no duties it never fires.
            if (!duty.Done) return;
        }

        OnAllDone.Invoke();
    }

    private class Duty
    {
        public FruitType Type;
        private readonly int _needed;
        private int _obtained;
        public bool Done { get; private set; }

        public Duty(FruitLoadDuty duty)
        {
            Type = duty.Type;
            _needed = duty.Amount;
        }

        /// <summary>
        /// Keeps counting past the quota and reports done only on the call that meets it; an
        /// Amount of zero or less is done on the first delivery.
        /// </summary>
        public void Obtain(out bool isDone)
        {
            _obtained++;
            if (!Done && _obtained >= _needed)
            {
                Done = true;
                isDone = true;
                return;
            }

            isDone = false;
        }
    }
}
