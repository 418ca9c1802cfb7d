using System.Reflection;
using UnityEngine;

/// <summary>
/// Gives each EzSound field of a behaviour an AudioSource on its object.
/// </summary>
public static class EzSoundExtension
{
    public static void InitializeEzSound(this MonoBehaviour behaviour)
    {
        foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            EzSound sound = field.GetValue(behaviour) as EzSound;
            if (sound == null)
                continue;
            sound.Source = behaviour.gameObject.AddComponent<AudioSource>();
            sound.Source.playOnAwake = false;
        }
    }
}
