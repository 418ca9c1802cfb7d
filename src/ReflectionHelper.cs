/*
 * Returns the name of the member read by a lambda, or of the method behind a delegate, so callers
 * can pass method names as strings, as MessageOnVisible does for InvokeRepeating.
 */
using System;
using System.Linq.Expressions;

/// <summary>
/// check http://www.docslib.org/doc/8678329/get-variable-and-function-name-in-a-string
/// </summary>
class ReflectionHelper
{
    public static string GetVariableName<T>(Expression<Func<T>> expr)
    {
        // The cast throws InvalidCastException when the lambda body is not a plain field or
        // property access, such as a method call or a constant.
        var body = (MemberExpression)expr.Body;

        return body.Member.Name;
    }

    public static string GetFunctionName<T>(Action<T> method)
    {
        return method.Method.Name;
    }
    public static string GetFunctionName<T1,T2>(Action<T1,T2> method)
    {
        return method.Method.Name;
    }
    /// <summary>
    /// Overload for parameterless methods, the shape InvokeRepeating calls.
    /// </summary>
    internal static string GetFunctionName(Action method)
    {
        return method.Method.Name;
    }
}
