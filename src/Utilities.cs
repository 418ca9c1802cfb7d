/// <summary>
/// Shared helpers of the game's scripts.
/// </summary>
public static class Utilities
{
    /// <summary>
    /// The one-based season of a story level index, ten levels to a season.
    /// </summary>
    public static int LevelIndexToSeason(int levelIndex)
    {
        return levelIndex / 10 + 1;
    }

    /// <summary>
    /// A level's time limit in seconds as minutes and seconds, e.g. 75 gives "1:15".
    /// </summary>
    public static string LevelTimeToString(int time)
    {
        return string.Format("{0}:{1:00}", time / 60, time % 60);
    }

    /// <summary>
    /// A wait as hours and minutes, e.g. "05:30".
    /// </summary>
    public static string TimeToString(int hours, int minutes)
    {
        return string.Format("{0:00}:{1:00}", hours, minutes);
    }

    /// <summary>
    /// A wait as hours, minutes and seconds, e.g. "0:30:00".
    /// </summary>
    public static string TimeToString(int hours, int minutes, int seconds)
    {
        return string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    /// <summary>
    /// Plays the tweeners forward one after another, each once the one before has ended, then
    /// calls onFinish.
    /// </summary>
    public static System.Collections.IEnumerator PlayTweenerQueue(UITweener[] tweeners, System.Action onFinish)
    {
        foreach (UITweener tweener in tweeners)
        {
            tweener.PlayForward();
            yield return new UnityEngine.WaitForSecondsRealtime(tweener.delay + tweener.duration);
        }
        if (onFinish != null)
            onFinish();
    }

    /// <summary>
    /// Counts the label up from one number to another after a delay, in speed seconds, with the
    /// tween and the sound playing while it counts; unscaled time, so it runs while paused too.
    /// </summary>
    public static System.Collections.IEnumerator CountingUp(int from, int to, float delay, float speed, UILabel label, UITweener tween, PlaySFX audio, System.Action onFinish)
    {
        speed = (to - from) / speed;
        while (delay > 0)
        {
            delay -= UnityEngine.Time.unscaledDeltaTime;
            yield return null;
        }
        if (audio)
            audio.Play(1);
        if (tween != null)
            tween.PlayForwardGroup();
        float current = from;
        while (current < to)
        {
            current = UnityEngine.Mathf.MoveTowards(current, to, speed * UnityEngine.Time.unscaledDeltaTime);
            label.text = ((int)current).ToString("#,0");
            yield return null;
        }
        if (tween != null)
        {
            tween.Sample(0, false);
            tween.enabled = false;
        }
        if (audio)
            audio.Stop();
        if (onFinish != null)
            onFinish();
    }

    /// <summary>
    /// Plays every tweener on the object, forward or back.
    /// </summary>
    public static void PlayAllTweenersOfObject(UnityEngine.GameObject go, bool forward)
    {
        foreach (UITweener tweener in go.GetComponents<UITweener>())
            tweener.Play(forward);
    }

    /// <summary>
    /// The capacity leaves out the forbidden slots, which the truck is given apart.
    /// </summary>
    public static void GetAllCarAbilitiesAmounts(CarStatus car, out int power, out int handling, out int braking, out int capacity)
    {
        power = UpgradeHelper.GetAmount(car, UpgradeType.Power);
        handling = UpgradeHelper.GetAmount(car, UpgradeType.Handling);
        braking = UpgradeHelper.GetAmount(car, UpgradeType.Braking);
        capacity = UpgradeHelper.GetAmount(car, UpgradeType.Capacity) - CarDatabase.Instance.GetByCarName(car.CarName).ForbiddenCapacityCount;
    }

    /// <summary>
    /// The side of a body that a collision came from.
    /// </summary>
    public enum HitDirection
    {
        Forward,
        Back,
        Left,
        Right
    }

    /// <summary>
    /// Where the other body of the collision was against this one: ahead or behind by more than
    /// the tolerance on z, otherwise to the left or right.
    /// </summary>
    public static HitDirection ReturnCollisionDirection(UnityEngine.Transform self, UnityEngine.Collision collision, UnityEngine.Vector3 tolerance)
    {
        UnityEngine.Vector3 offset = collision.transform.position - self.position;
        if (offset.z > tolerance.z)
            return HitDirection.Forward;
        if (offset.z < -tolerance.z)
            return HitDirection.Back;
        return offset.x > 0 ? HitDirection.Right : HitDirection.Left;
    }

    /// <summary>
    /// The n-th Fibonacci number: 0, 1, 1, 2, 3, 5, ...
    /// </summary>
    public static int Fib(int n)
    {
        int a = 0, b = 1;
        for (int i = 0; i < n; i++)
        {
            b += a;
            a = b - a;
        }
        return a;
    }

    public static bool CheckLayerInLayerMask(int layer, UnityEngine.LayerMask mask)
    {
        return (mask.value & (1 << layer)) != 0;
    }

    /// <summary>
    /// Mirrors an object placed on the left side of the road, so side objects face the road on
    /// both sides.
    /// </summary>
    public static void SymmetryTransform(UnityEngine.Transform target, UnityEngine.Transform spot)
    {
        UnityEngine.Vector3 scale = target.localScale;
        scale.x = UnityEngine.Mathf.Abs(scale.x) * (spot.position.x < 0 ? -1 : 1);
        target.localScale = scale;
    }

    /// <summary>
    /// The active objects with the tag that have a renderer on screen.
    /// </summary>
    public static System.Collections.Generic.List<UnityEngine.GameObject> FindVisibleGameObjectsWithTag(string tag)
    {
        return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(UnityEngine.GameObject.FindGameObjectsWithTag(tag),
            go => System.Linq.Enumerable.Any(go.GetComponentsInChildren<UnityEngine.Renderer>(), r => r.isVisible)));
    }

    public static int GetNearestLineIndex(float x, float[] lines)
    {
        int nearest = 0;
        for (int i = 1; i < lines.Length; i++)
        {
            if (UnityEngine.Mathf.Abs(lines[i] - x) < UnityEngine.Mathf.Abs(lines[nearest] - x))
                nearest = i;
        }
        return nearest;
    }

    public static void SetParticlesState(UnityEngine.ParticleSystem[] particles, bool state)
    {
        foreach (UnityEngine.ParticleSystem item in particles)
        {
            if (state)
                item.Play();
            else
                item.Stop();
        }
    }

    /// <summary>
    /// Starts a particle effect unless it is already playing.
    /// </summary>
    public static void PlayParticleOptimize(UnityEngine.ParticleSystem particle)
    {
        if (!particle.isPlaying)
            particle.Play();
    }

    /// <summary>
    /// True while any renderer of the object is on screen.
    /// </summary>
    public static bool GetObjectVisibility(UnityEngine.GameObject obj)
    {
        return System.Linq.Enumerable.Any(obj.GetComponentsInChildren<UnityEngine.Renderer>(), r => r.isVisible);
    }

    /// <summary>
    /// The colliders on the layers inside the box of the bounds' size, scaled by multiplier, at
    /// position plus center, less those of the object itself.
    /// </summary>
    public static bool CheckBox(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, UnityEngine.Bounds bounds, UnityEngine.Vector3 center, UnityEngine.LayerMask layerMask, UnityEngine.Vector3 multiplier, UnityEngine.GameObject self, out System.Collections.Generic.List<UnityEngine.Collider> colliders)
    {
        UnityEngine.Collider[] found = UnityEngine.Physics.OverlapBox(position + center, UnityEngine.Vector3.Scale(bounds.size, multiplier) / 2f, rotation, layerMask);
        colliders = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(found, c => c.gameObject != self));
        return colliders.Count > 0;
    }

    /// <summary>
    /// The sprite of a fruit's icon, e.g. FruitApple.
    /// </summary>
    public static string GetFruitSpriteName(FruitType type)
    {
        return "Fruit" + type;
    }

    public static System.Collections.IEnumerator LerpLocalPositionRoutine(UnityEngine.Transform target, UnityEngine.Vector3 position, float duration)
    {
        UnityEngine.Vector3 start = target.localPosition;
        float time = 0;
        while (time < duration)
        {
            time += UnityEngine.Time.deltaTime;
            target.localPosition = UnityEngine.Vector3.Lerp(start, position, time / duration);
            yield return null;
        }
    }

    public static System.Collections.IEnumerator LerpLocalScaleRoutine(UnityEngine.Transform target, UnityEngine.Vector3 scale, float duration)
    {
        UnityEngine.Vector3 start = target.localScale;
        float time = 0;
        while (time < duration)
        {
            time += UnityEngine.Time.deltaTime;
            target.localScale = UnityEngine.Vector3.Lerp(start, scale, time / duration);
            yield return null;
        }
    }
}
