/*
 * Inspector settings for one menu tutorial step; GetMessage returns the localized text for the
 * Message key on each read.
 */
using System;

[Serializable]
public class MenuTutorialItem
{
    public UIWidget TargetSprite;
    public UIWidget Pointer;
    public string Message;
    public bool DisableButton;
    public MessageBoxPlace Place;
    public bool DontHideMessage;

    public string GetMessage
    {
        get { return Localization.Get(Message); }
    }
}
