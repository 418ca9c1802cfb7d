/*
 * Serializable saved state for one character: unlock flag, colour choices as index-based ColorItem
 * lists and part choices as name-based PartItem lists. The lookup methods map a CustomizeItem to
 * the matching list and return the stored list object itself, so edits by callers change the saved
 * state.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CharacterStatus
{
    public string CharacterName;
    public bool Available;
    public safeInt VideoAdWatchedCount;
    public List<ColorItem> SkinColors = new List<ColorItem>();
    public List<ColorItem> HairColors = new List<ColorItem>();
    public List<ColorItem> ShirtColors = new List<ColorItem>();
    public List<ColorItem> PantsColors = new List<ColorItem>();
    public List<ColorItem> ShoesColors = new List<ColorItem>();
    public List<ColorItem> ScarfColors = new List<ColorItem>();

    public List<PartItem> Hairs = new List<PartItem>();
    public List<PartItem> Beards = new List<PartItem>();
    public List<PartItem> Mustaches = new List<PartItem>();
    public List<PartItem> Shoes = new List<PartItem>();
    public List<PartItem> Scarfs = new List<PartItem>();

    /// <summary>
    /// Returns null for CustomizeItem values that have no part list, such as colour-only types.
    /// </summary>
    public List<PartItem> GetItemsByType(CustomizeItem type)
    {
        switch (type)
        {
            case CustomizeItem.Hair:
                return Hairs;
            case CustomizeItem.Beard:
                return Beards;
            case CustomizeItem.Mustache:
                return Mustaches;
            case CustomizeItem.Shoes:
                return Shoes;
            case CustomizeItem.Scarf:
                return Scarfs;
            default:
                return null;
        }
    }

    public List<ColorItem> GetColorItemsByType(CustomizeItem type)
    {
        switch (type)
        {
            // Hair and HairColor both resolve to HairColors, so Hair has a part list and a colour
            // list. Beard and Mustache have no colour list and get null.
            case CustomizeItem.HairColor:
            case CustomizeItem.Hair:
                return HairColors;
            case CustomizeItem.Shirt:
                return ShirtColors;
            case CustomizeItem.Pants:
                return PantsColors;
            case CustomizeItem.ShoesColor:
                return ShoesColors;
            case CustomizeItem.ScarfColors:
                return ScarfColors;
            case CustomizeItem.Skin:
                return SkinColors;
            default:
                return null;
        }
    }

    public List<List<ColorItem>> GetAllColorItems()
    {
        // The order is hair, shirt, pants, shoes, scarf, skin, which differs from the field order,
        // so callers that index into the result depend on this sequence.
        return new List<List<ColorItem>>() { HairColors, ShirtColors, PantsColors, ShoesColors, ScarfColors, SkinColors, };
    }

    public List<List<PartItem>> GetAllPartItems()
    {
        return new List<List<PartItem>>() { Hairs, Beards, Mustaches, Shoes, Scarfs };
    }
}

/// <summary>
/// One selectable part of a character: PartName matches a database part's Name, and Available and
/// Selected are the unlock and choice flags.
/// </summary>
[Serializable]
public class PartItem
{
    public string PartName;
    public bool Available;
    public bool Selected;
}
