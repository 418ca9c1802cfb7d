// Stand-in for NGUI (UI toolkit, not shipped): EventDelegate calls a callback, or a method found by name on its target.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// This EventDelegate has no oneShot flag, unlike NGUI's, so Execute(list) never removes a delegate
/// after running it.
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        object mValue;

        public Parameter() { }
        public Parameter(object val) { mValue = val; }

        /// <summary>
        /// A Parameter here yields only its stored value or obj itself; NGUI's Parameter can also
        /// read a named field or property of obj.
        /// </summary>
        public object value { get { return mValue ?? (obj != null ? obj : null); } set { mValue = value; } }
    }

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;
    Callback mCallback;
    MethodInfo mMethod;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        if (call != null)
        {
            mTarget = call.Target as MonoBehaviour;
            mMethodName = call.Method.Name;
        }
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    public Parameter[] parameters
    {
        get
        {
            Cache();
            return mParameters ?? (mParameters = new Parameter[0]);
        }
    }

    void Cache()
    {
        if (mCallback != null || mMethod != null || mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(flags))
                if (m.Name == mMethodName) { mMethod = m; break; }
        if (mMethod == null) return;
        int n = mMethod.GetParameters().Length;
        if (mParameters == null || mParameters.Length != n)
        {
            mParameters = new Parameter[n];
            for (int i = 0; i < n; i++) mParameters[i] = new Parameter();
        }
    }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null) return false;
        Cache();
        if (mMethod == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return false;
        }
        ParameterInfo[] info = mMethod.GetParameters();
        object[] args = new object[info.Length];
        for (int i = 0; i < info.Length; i++)
        {
            object v = mParameters[i] != null ? mParameters[i].value : null;
            Type pt = info[i].ParameterType;
            if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
            else if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible) v = Convert.ChangeType(v, pt);
            args[i] = v;
        }
        mMethod.Invoke(mTarget, args);
        return true;
    }

    // Runs every delegate in the list; a handler may change the list while it runs, and an
    // exception in one handler is logged and does not stop the others.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception ex) { Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            ++i;
        }
    }
}
