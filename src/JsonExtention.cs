/*
 * Wraps Unity's JsonUtility so that top-level JSON arrays, which it cannot parse directly, can be
 * read into an array or list type.
 */
using System;

public class JsonExtention
{
    [Serializable]
    public class JsonArryObjectGeneric<T>
    {
        public T array;
    }

    public class JsonArryObject
    {
        public object[] array;
    }
    /// <summary>
    /// از آرایه متن تبدیل میکند به آبجکت مربوطه 
    /// </summary>
    public static T FromJson<T>(string json)
    {
        // Wrapping happens only when '[' is the very first character. Leading whitespace, null or
        // empty input all go straight to JsonUtility.
        if (!string.IsNullOrEmpty(json) && json[0] == '[')
        {
            json = toArry(json);

            JsonArryObjectGeneric<T> obj = UnityEngine.JsonUtility.FromJson<JsonArryObjectGeneric<T>>(json);
            return obj.array;
        }
        else
        {
            return UnityEngine.JsonUtility.FromJson<T>(json);
        }
    }
    /// <summary>
    /// تبدیل رشته جیسون به لیست 
    /// </summary>
    public static string toArry(string json)
    {
        // Doubled braces are literal braces in string.Format, so "[1,2]" becomes {"array":[1,2]}.
        string fixJson = @"{{""array"":{0}}}";
        return string.Format(fixJson, json);
    }
}
