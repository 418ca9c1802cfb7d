/*
 * Represents one colour choice with a lock overlay and a selection highlight, both shown through
 * sprite alpha. SetColor stores the index and lock state and sets both overlays. SelectColor
 * clears the highlight on every ColorButton in the scene, highlights this one, and sends the
 * choice to an UpgradeBuyWindow if one exists, otherwise to a CharacterView.
 */
using UnityEngine;

public class ColorButton : MonoBehaviour
{
    public UISprite LockSprite;
    public UISprite SelectSprite;

    int _colorIndex;
    public int ColorIndex
    {
        get { return _colorIndex; }
    }

    public bool Locked
    {
        get; private set;
    }

    public void SetColor(int newColorIndex,bool locked,bool selected)
    {
        Locked = locked;
        _colorIndex = newColorIndex;
        if (locked)
        {
            LockSprite.alpha = 1;
        }
        else
        {
            LockSprite.alpha = 0;
        }

        if (selected)
        {
            SelectSprite.alpha = 1;
        }
        else
        {
            SelectSprite.alpha = 0;
        }
    }

    public void SelectColor()
    {
        var others = FindObjectsOfType<ColorButton>();
        foreach(var bt in others)
        {
            bt.SelectSprite.alpha = 0;
        }
        SelectSprite.alpha = 1;

        {
            // The return stops the choice from also reaching a CharacterView when both are
            // present.
            UpgradeBuyWindow upgradeWindow = FindObjectOfType<UpgradeBuyWindow>();
            if (upgradeWindow != null)
            {
                upgradeWindow.ChangeSelectedColor(_colorIndex);
                return;
            }
        }

        {
            CharacterView characterView = FindObjectOfType<CharacterView>();
            if (characterView != null)
            {
                characterView.ChangeSelectedColor(this);
            }
        }
    }
}
