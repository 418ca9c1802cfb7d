/*
 * Stores a regex pattern and a help message on a field for an editor drawer to read; it does no
 * matching itself.
 */
using UnityEngine;

public class RegexAttribute : PropertyAttribute
{
    public readonly string pattern;
    public readonly string helpMessage;

    public RegexAttribute(string pattern, string helpMessage)
    {
        this.pattern = pattern;
        this.helpMessage = helpMessage;
    }
}
