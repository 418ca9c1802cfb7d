/*
 * Keeps which character is current and the saved customisation status of each character, resolving
 * both against CharacterDatabase. GetCharacter finds a stored CharacterStatus by name. If none is
 * stored, CreateCharacter builds one from the database entry and appends it to CharactersStatus. A
 * stored status instead goes through UpdateCharacter, which appends entries for colours and parts
 * the database has beyond what was saved. NextCharacter, PreviousCharacter, GotoCharacter and
 * FirstCharacter change only CurrentCharacterName, and a status for that name is resolved lazily
 * on the next GetCurrentCharacter call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class CharacterEntity
{
    /// <summary>
    /// The empty string marks that no character is chosen yet; GetCurrentCharacter then fills it
    /// from the first database character, while a null value is not treated that way.
    /// </summary>
    public string CurrentCharacterName = string.Empty;
    /// <summary>
    /// Grows by one slot each time CreateCharacter stores a character that had no saved status, so
    /// its order is the order in which characters were first requested.
    /// </summary>
    public CharacterStatus[] CharactersStatus = new CharacterStatus[0];

    /// <summary>
    /// An empty or unknown name falls back to the first character in the database.
    /// </summary>
    public CharacterStatus GetCurrentCharacter()
    {
        // Only an exact empty string triggers the fallback; a name not found in CharactersStatus
        // still goes through GetCharacter and may be created from the database.
        if (CurrentCharacterName == string.Empty)
            FirstCharacter();

        // Can return null when the database has no entry for the name, so callers must check the
        // result.
        return GetCharacter(CurrentCharacterName);
    }

    public CharacterStatus GetCharacter(string characterId)
    {
        // Linear search on CharacterName. A hit is refreshed against the database and a miss is
        // created, so this call can grow CharactersStatus as a side effect.
        var element = CharactersStatus.FirstOrDefault(character => character.CharacterName == characterId);
        if (element == null)
            return CreateCharacter(characterId);

        return UpdateCharacter(element);
    }

    /// <summary>
    /// Each loop below starts at the count already stored and appends only the database entries
    /// past it, so saved Available and Selected flags are kept. For example, 3 saved skin colours
    /// and 5 in the database adds items with ColorIndex 3 and 4, both unavailable and unselected.
    /// Stored entries beyond the database count are left in place. Returns null without touching
    /// the stored status when the database has no entry for the name.
    /// </summary>
    private CharacterStatus UpdateCharacter(CharacterStatus targetCharacter)
    {
        var newCharacterData = CharacterDatabase.Instance.GetByCharacterName(targetCharacter.CharacterName);

        if (newCharacterData == null)
            return null;

        for (var i = targetCharacter.SkinColors.Count; i < newCharacterData.SkinColors.Count; i++)
        {
            var colorItem = new ColorItem();

            // This branch runs only when the stored list was empty, so a fresh list gets index 0
            // as its unlocked, selected default, as CreateCharacter does.
            if(i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            // Colour items refer to the database colour by position, so database colour lists must
            // only be extended at the end for saved choices to keep their meaning.
            colorItem.ColorIndex = i;
            targetCharacter.SkinColors.Add(colorItem);
        }

        for (var i = targetCharacter.HairColors.Count; i < newCharacterData.HairColors.Count; i++)
        {
            var colorItem = new ColorItem();

            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            targetCharacter.HairColors.Add(colorItem);
        }

        for (var i = targetCharacter.ShirtColors.Count; i < newCharacterData.ShirtColors.Count; i++)
        {
            var colorItem = new ColorItem();

            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            targetCharacter.ShirtColors.Add(colorItem);
        }

        for (var i = targetCharacter.PantsColors.Count; i < newCharacterData.PantsColors.Count; i++)
        {
            var colorItem = new ColorItem();

            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            targetCharacter.PantsColors.Add(colorItem);
        }

        for (var i = targetCharacter.ShoesColors.Count; i < newCharacterData.ShoesColors.Count; i++)
        {
            var colorItem = new ColorItem();

            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            targetCharacter.ShoesColors.Add(colorItem);
        }

        for (var i = targetCharacter.ScarfColors.Count; i < newCharacterData.ScarfColors.Count; i++)
        {
            var colorItem = new ColorItem();

            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            targetCharacter.ScarfColors.Add(colorItem);
        }

        for (var i = targetCharacter.Hairs.Count; i < newCharacterData.Hairs.Count; i++)
        {
            var part = new PartItem();

            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            // Part items store the database part's Name rather than its index, so saved parts are
            // matched by name.
            part.PartName = newCharacterData.Hairs[i].Name;
            targetCharacter.Hairs.Add(part);
        }

        for (var i = targetCharacter.Beards.Count; i < newCharacterData.Beards.Count; i++)
        {
            var part = new PartItem();

            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            part.PartName = newCharacterData.Beards[i].Name;
            targetCharacter.Beards.Add(part);
        }

        for (var i = targetCharacter.Mustaches.Count; i < newCharacterData.Mustaches.Count; i++)
        {
            var part = new PartItem();

            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            part.PartName = newCharacterData.Mustaches[i].Name;
            targetCharacter.Mustaches.Add(part);
        }

        for (var i = targetCharacter.Shoes.Count; i < newCharacterData.Shoes.Count; i++)
        {
            var part = new PartItem();

            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            part.PartName = newCharacterData.Shoes[i].Name;
            targetCharacter.Shoes.Add(part);
        }

        for (var i = targetCharacter.Scarfs.Count; i < newCharacterData.Scarfs.Count; i++)
        {
            var part = new PartItem();

            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            part.PartName = newCharacterData.Scarfs[i].Name;
            targetCharacter.Scarfs.Add(part);
        }

        return targetCharacter;
    }

    /// <summary>
    /// Builds a status with one item per database colour and part, where only the first of each
    /// list is available and selected. It stores the status in CharactersStatus before filling it.
    /// Returns null, and stores nothing, when the database has no entry for the name.
    /// </summary>
    private CharacterStatus CreateCharacter(string CharacterId)
    {
        var characterData = CharacterDatabase.Instance.GetByCharacterName(CharacterId);

        if(characterData == null)
            return null;
        // An unknown id resolves to the database's fallback, whose own status is used, not a copy.
        if (characterData.Prefab.name != CharacterId)
            return GetCharacter(characterData.Prefab.name);

        // Array.Resize allocates a larger array and copies the existing elements, so the new last
        // slot is free for this character.
        Array.Resize(ref CharactersStatus, CharactersStatus.Length + 1);

        // The same object is placed in the array and kept in the local, so the fills below change
        // the stored status directly.
        var characterStatus = CharactersStatus[CharactersStatus.Length - 1] = new CharacterStatus();

        // Here the prefab name equals CharacterId, because a differing fallback returned earlier.
        characterStatus.CharacterName = characterData.Prefab.name;
        // Whether the character starts unlocked comes from the database entry's Free flag.
        characterStatus.Available = characterData.Free;

        characterStatus.SkinColors = new List<ColorItem>();
        for(var i = 0; i < characterData.SkinColors.Count; i++)
        {
            var colorItem = new ColorItem();
            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            characterStatus.SkinColors.Add(colorItem);
        }
        characterStatus.HairColors = new List<ColorItem>();
        for (var i = 0; i < characterData.HairColors.Count; i++)
        {
            var colorItem = new ColorItem();
            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            characterStatus.HairColors.Add(colorItem);
        }
        characterStatus.ShirtColors = new List<ColorItem>();
        for (var i = 0; i < characterData.ShirtColors.Count; i++)
        {
            var colorItem = new ColorItem();
            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            characterStatus.ShirtColors.Add(colorItem);
        }
        characterStatus.PantsColors = new List<ColorItem>();
        for (var i = 0; i < characterData.PantsColors.Count; i++)
        {
            var colorItem = new ColorItem();
            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            characterStatus.PantsColors.Add(colorItem);
        }
        characterStatus.ShoesColors = new List<ColorItem>();
        for (var i = 0; i < characterData.ShoesColors.Count; i++)
        {
            var colorItem = new ColorItem();
            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            characterStatus.ShoesColors.Add(colorItem);
        }
        characterStatus.ScarfColors = new List<ColorItem>();
        for (var i = 0; i < characterData.ScarfColors.Count; i++)
        {
            var colorItem = new ColorItem();
            if (i == 0)
            {
                colorItem.Available = true;
                colorItem.Selected = true;
            }

            colorItem.ColorIndex = i;
            characterStatus.ScarfColors.Add(colorItem);
        }

        characterStatus.Hairs = new List<PartItem>();
        for (var i = 0; i < characterData.Hairs.Count; i++)
        {
            var part = new PartItem();
            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            part.PartName = characterData.Hairs[i].Name;
            characterStatus.Hairs.Add(part);
        }
        characterStatus.Beards = new List<PartItem>();
        for (var i = 0; i < characterData.Beards.Count; i++)
        {
            var part = new PartItem();
            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            part.PartName = characterData.Beards[i].Name;
            characterStatus.Beards.Add(part);
        }
        characterStatus.Mustaches = new List<PartItem>();
        for (var i = 0; i < characterData.Mustaches.Count; i++)
        {
            var part = new PartItem();
            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            part.PartName = characterData.Mustaches[i].Name;
            characterStatus.Mustaches.Add(part);
        }
        characterStatus.Shoes = new List<PartItem>();
        for (var i = 0; i < characterData.Shoes.Count; i++)
        {
            var part = new PartItem();
            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            part.PartName = characterData.Shoes[i].Name;
            characterStatus.Shoes.Add(part);
        }
        characterStatus.Scarfs = new List<PartItem>();
        for (var i = 0; i < characterData.Scarfs.Count; i++)
        {
            var part = new PartItem();
            if (i == 0)
            {
                part.Available = true;
                part.Selected = true;
            }

            part.PartName = characterData.Scarfs[i].Name;
            characterStatus.Scarfs.Add(part);
        }

        return characterStatus;
    }

    /// <summary>
    /// Moves to the next character in database order without checking whether it is Available;
    /// returns false and leaves the name unchanged when there is no next one.
    /// </summary>
    public bool NextCharacter()
    {
        if (CharacterDatabase.Instance.NextCharacterExists(CurrentCharacterName))
        {
            var index = CharacterDatabase.Instance.GetIndexByCharacterName(CurrentCharacterName);
            // Relies on NextCharacterExists having ensured index + 1 is inside Characters.
            var character = CharacterDatabase.Instance.Characters[index + 1];
            CurrentCharacterName = character.Prefab.name;
            return true;
        }
        return false;
    }

    public bool PreviousCharacter()
    {
        // Mirror of NextCharacter: steps back one database position, with no availability check.
        if (CharacterDatabase.Instance.PreviousCharacterExists(CurrentCharacterName))
        {
            var index = CharacterDatabase.Instance.GetIndexByCharacterName(CurrentCharacterName);
            var character = CharacterDatabase.Instance.Characters[index - 1];
            CurrentCharacterName = character.Prefab.name;
            return true;
        }
        return false;
    }

    public bool GotoCharacter(string characterId, bool force = false)
    {
        var character = CharacterDatabase.Instance.Characters.FirstOrDefault(data => data.Prefab.name == characterId);
        var oldCharacterName = CurrentCharacterName;
        // Set before the check because GetCurrentCharacter reads CurrentCharacterName. That call
        // may create and store a status for this name even when the move is then rejected.
        CurrentCharacterName = characterId;

        // With force the switch is kept even for a name absent from the database. Otherwise it
        // needs a database entry whose status is Available.
        if (force || (character != null && GetCurrentCharacter().Available))
            return true;

        // A rejected move restores the previous name, so the current selection only changes on
        // success.
        CurrentCharacterName = oldCharacterName;
        return false;
    }

    public void FirstCharacter()
    {
        // Requires at least one character in the database; it takes the first entry's prefab name
        // as the current character.
        var character = CharacterDatabase.Instance.Characters[0];
        CurrentCharacterName = character.Prefab.name;
    }
}
