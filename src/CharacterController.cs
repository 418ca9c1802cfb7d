/*
 * Mediates between the player's saved character state (Data, loaded and saved through
 * CharacterModel) and the static catalogue in CharacterDatabase.Instance. The mutating methods
 * edit Data, unlocking or selecting characters, parts and colors, and then call UpdateView when a
 * change was made. The lookup methods pair the current selection in Data with catalogue entries,
 * matching parts by name and colors by index. BuyCharacter, ChangeColor and the UnlockAll methods
 * treat an empty id as the current character.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CharacterController : BaseController<CharacterEntity> {
    public CharacterController()
    {
        _model = new CharacterModel();
        // Data is set only in the Done callback; InformAll below runs right after the callback is
        // registered, whether or not the load has finished by then.
        promise = _model.LoadData();
        promise.Done(data => { Data = data; });
        InformAll();
    }

    public CharacterDatabase CharacterDatabase
    {
        get { return CharacterDatabase.Instance; }
    }

    public CharacterData CurrentCharacterData
    {
        get { return CharacterDatabase.GetByCharacterName(Data.CurrentCharacterName); }
    }

    public void VideoAdPurchase()
    {
        var currentCharacter = Data.GetCurrentCharacter();

        // Adds one to the current character's watched-ad count; the sum is cast back to safeInt to
        // store it, and UpdateView then saves the new count.
        currentCharacter.VideoAdWatchedCount = (safeInt)(currentCharacter.VideoAdWatchedCount + 1);
        UpdateView();
    }

    public void BuyCharacter(string characterId)
    {
        // Only an exact empty string selects the current character; any other value, including
        // null, is passed to GetCharacter.
        if (characterId == string.Empty)
        {
            Data.GetCurrentCharacter().Available = true;
        }
        else
        {
            Data.GetCharacter(characterId).Available = true;
        }
        UpdateView();

        //check if all unlocked then achieve all_drivers_buy
        if (Data.CharactersStatus.Length >= CharacterDatabase.Instance.Characters.Length)
        {
            // Fires only when statuses exist for at least as many characters as the database lists
            // and none is still locked: 5 listed, 5 statuses all Available fires it, while 4
            // statuses skip the check.
            var locked = Data.CharactersStatus.FirstOrDefault(x => !x.Available);
            if (locked == null)
            {
                Achievements.Instance.AllDriversBuy();
            }
        }
    }

    public void NextCharacter()
    {
        if (Data.NextCharacter())
        {
            UpdateView();
        }
    }

    public void PreviousCharacter()
    {
        if (Data.PreviousCharacter())
        {
            UpdateView();
        }
    }

    public void GotoCharacter(string characterId, bool force = false)
    {
        if (Data.GotoCharacter(characterId, force))
        {
            UpdateView();
        }
    }

    public void SeekPart(CustomizeItem part, int seekDirection)
    {
        var currentCharacter = Data.GetCurrentCharacter();
        List<PartItem> partItems = currentCharacter.GetItemsByType(part);
        // Position of the selected part, or -1 when none is selected because the null from
        // FirstOrDefault is not in the array; with nothing selected a step of +1 lands on index 0.
        var index = Array.IndexOf(partItems.ToArray(), partItems.FirstOrDefault(prt => prt.Selected));
        var newIndex = index + seekDirection;
        // Steps past either end are ignored rather than wrapped: with 3 parts and index 2
        // selected, a step of +1 gives 3 and the selection stays.
        if (newIndex < 0 || newIndex >= partItems.Count)
        {
            return;
        }
        foreach (var partItem in partItems)
        {
            partItem.Selected = false;
        }
        partItems[newIndex].Selected = true;

        UpdateView();
    }

    public void ChangePart(CustomizeItem part, string partName)
    {
        var currentCharacter = Data.GetCurrentCharacter();
        List<PartItem> partItems = currentCharacter.GetItemsByType(part);

        if (partItems == null)
            return;

        //set all to false
        foreach (var partItem in partItems)
        {
            partItem.Selected = false;
        }
        // partName must match an item in the list, since the result is dereferenced without a null
        // check; selecting a part also marks it Available.
        PartItem target = partItems.FirstOrDefault(prt => prt.PartName == partName);
        //Buy part here
        target.Available = true;
        target.Selected = true;

        UpdateView();
    }

    public CharacterStatus GetCharacterStatus(string characterId)
    {
        return Data.GetCharacter(characterId);
    }

    public void UpdateView()
    {
        // Listeners are informed before the entity is written out; every change made in this class
        // is saved through here.
        InformAll();
        _model.SaveData(Data);
    }

    public void GetCharacterBuyData(out ResourceType resourceType, out int amount, out PurchaseType purchaseType)
    {
        resourceType = CurrentCharacterData.ResourceType;
        amount = (int)CurrentCharacterData.Price;
        purchaseType = CurrentCharacterData.PurchaseType;
    }

    public ColorUpgrade GetCurrentColorBuy(CustomizeItem type)
    {
        List<ColorItem> colorItems = GetCurrentColorItemList(type);
        List<ColorUpgrade> colorBuys = GetCurrentColorBuyList(type);

        if (colorItems != null && colorBuys != null)
        {
            // Colors are matched by position: a selected item with ColorIndex 2 returns
            // colorBuys[2]. Returns null when either list is null or nothing is selected.
            var selected = colorItems.FirstOrDefault(x => x.Selected);
            if (selected != null)
                return colorBuys[selected.ColorIndex];
        }
        return null;
    }

    public List<ColorItem> GetCurrentColorItemList(CustomizeItem type)
    {
        return Data.GetCurrentCharacter().GetColorItemsByType(type);
    }

    public List<ColorUpgrade> GetCurrentColorBuyList(CustomizeItem type)
    {
        return CurrentCharacterData.GetColorItemsByType(type);
    }

    public CharacterPartData GetCurrentPartBuy(CustomizeItem type)
    {
        List<CharacterPartData> partBuys = GetCurrentPartBuyList(type);
        List<PartItem> partItem = GetCurrentPartItemList(type);
        if (partItem != null && partBuys != null)
            return partBuys.FirstOrDefault(p => p.Name == partItem.FirstOrDefault(x => x.Selected)?.PartName);
        return null;
    }

    public List<PartItem> GetCurrentPartItemList(CustomizeItem type)
    {
        return Data.GetCurrentCharacter().GetItemsByType(type);
    }

    public List<CharacterPartData> GetCurrentPartBuyList(CustomizeItem type)
    {
        return CurrentCharacterData.GetItemsByType(type);
    }

    public void ChangeColor(CustomizeItem type, int colorIndex, string characterId = "")
    {
        CharacterStatus character = null;
        // Unlike BuyCharacter, an id that resolves to no character ends the call without changes.
        if (characterId == string.Empty)
        {
            character = Data.GetCurrentCharacter();
        }
        else
        {
            character = Data.GetCharacter(characterId);
        }
        if (character == null)
        {
            return;
        }

        List<ColorItem> colorItems = character.GetColorItemsByType(type);
        if (colorItems == null)
        {
            return;
        }

        //set all to false
        foreach (var colorItem in colorItems)
        {
            colorItem.Selected = false;
        }
        // colorIndex must match an item, since the result is used without a null check; the chosen
        // color also becomes Available.
        var target = colorItems.FirstOrDefault(col => col.ColorIndex == colorIndex);
        //Buy part here
        target.Available = true;
        target.Selected = true;

        UpdateView();
    }

    public void UnlockAllColors(string characterId = "")
    {
        CharacterStatus character = null;
        if (characterId == string.Empty)
        {
            character = Data.GetCurrentCharacter();
        }
        else
        {
            character = Data.GetCharacter(characterId);
        }

        // Only availability is set; which color is selected stays unchanged.
        List<List<ColorItem>> allColors = character.GetAllColorItems();

        foreach (var items in allColors)
        {
            foreach (var item in items)
            {
                item.Available = true;
            }
        }

        UpdateView();
    }

    public void UnlockAllItems(string characterId = "")
    {
        CharacterStatus character = null;
        if (characterId == string.Empty)
        {
            character = Data.GetCurrentCharacter();
        }
        else
        {
            character = Data.GetCharacter(characterId);
        }

        // Same pattern as UnlockAllColors, for parts: every item becomes Available and selections
        // are left alone.
        List<List<PartItem>> all = character.GetAllPartItems();

        foreach (var items in all)
        {
            foreach (var item in items)
            {
                item.Available = true;
            }
        }

        UpdateView();
    }

    public void BuyColor(CustomizeItem type, int colorIndex)
    {
        // Always acts on the current character; no price is checked or deducted here.
        ChangeColor(type, colorIndex, string.Empty);
    }

    public void BuyPart(CustomizeItem type, string partName)
    {
        ChangePart(type, partName);
    }

    public CharacterEntity CurrentData
    {
        get { return Data; }
    }

    private readonly CharacterModel _model;
}
