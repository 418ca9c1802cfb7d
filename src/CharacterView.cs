/*
 * A CharacterController holds the drivers' saved state, and whenever its OnDataChanged fires while
 * the view is active, the view redraws everything through Show. So most browse, part and colour
 * calls only change the controller and let that event refresh the screen. The two preview fields
 * sit on top of that state: a part name, or a colour index of zero or more, replaces the current
 * item's selection on the avatar and buttons without being saved. Buy and the buy button both get
 * their price from GetPrice. Show replaces the avatar object only when the current driver differs
 * from the one it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The drivers' view: shows the current driver's avatar with its parts and colours (the current
/// theme's textures where it forces them), browses, buys and selects drivers, and customises the
/// current driver. Browsing makes the driver shown the current one; a part or colour not owned is
/// only previewed until bought. Leaving the view goes back to the driver selected last.
/// </summary>
public class CharacterView : MonoBehaviour
{
    public Transform AvatarRoot;
    public UILabel NameLabel;
    public UILabel PriceLabel;
    public GameObject BuyButton;
    public GameObject SelectButton;
    public ColorButton[] ColorButtons;
    public UIGrid CustomizeGrid;
    public UITabController CustomizeTabs;
    public CustomizeButton CustomizeButtonPrefab;

    /// <summary>
    /// Show puts the selected entry of each of these items on the avatar: parts by name, colours by
    /// index.
    /// </summary>
    static readonly CustomizeItem[] PartItems = { CustomizeItem.Hair, CustomizeItem.Beard, CustomizeItem.Mustache, CustomizeItem.Shoes, CustomizeItem.Scarf };
    static readonly CustomizeItem[] ColorItems = { CustomizeItem.Skin, CustomizeItem.HairColor, CustomizeItem.Shirt, CustomizeItem.Pants, CustomizeItem.ShoesColor, CustomizeItem.ScarfColors };

    CharacterController _controller;
    CharacterManager _avatar;
    CustomizeItem _currentItem;
    /// <summary>
    /// A part of _currentItem that is not owned and is shown instead of the selected one; null
    /// means no preview.
    /// </summary>
    string _previewPart;
    /// <summary>
    /// Index, within the current item's colour list, of a locked colour being previewed; -1 means
    /// none.
    /// </summary>
    int _previewColor = -1;
    /// <summary>
    /// The driver set to play. OnDisable sends the controller back to it if browsing left another
    /// driver current.
    /// </summary>
    string _selected;

    public CustomizeItem CurrentCustomizeItem
    {
        set
        {
            _currentItem = value;
            // Previews belong to the previous item, so they are dropped before the redraw.
            _previewPart = null;
            _previewColor = -1;
            Show();
        }
    }

    CharacterStatus Current
    {
        get { return _controller.CurrentData.GetCurrentCharacter(); }
    }

    void Awake()
    {
        _controller = new CharacterController();
        _controller.OnDataChanged += data =>
        {
            // Changes made while the view is hidden are not drawn here; OnEnable redraws on
            // return.
            if (isActiveAndEnabled)
                Show();
        };
        WaypointSystem.Instance.OnMovementCompleted += () => _avatar.PlayAnimation(CharacterAnimation.Idle);
    }

    void OnEnable()
    {
        // Recorded before any browsing, so leaving the view can restore it.
        _selected = Current.CharacterName;
        Show();
    }

    void OnDisable()
    {
        _previewPart = null;
        _previewColor = -1;
        // The view is already disabled here, so its OnDataChanged handler does not redraw.
        if (Current.CharacterName != _selected)
            _controller.GotoCharacter(_selected);
    }

    public void NextCharacter()
    {
        _controller.NextCharacter();
    }

    public void PreviousCharacter()
    {
        _controller.PreviousCharacter();
    }

    /// <summary>
    /// Makes the driver shown the one that plays, if owned: it says so and walks its path.
    /// </summary>
    public void SelectCharacter()
    {
        if (!Current.Available)
            return;
        _selected = Current.CharacterName;
        _avatar.PlaySound(CharacterEvent.SelectCharacter);
        _avatar.PlayAnimation(CharacterAnimation.Walk);
        _avatar.StartMovementOnPath();
        // _selected now matches, so this redraw hides the select button.
        Show();
    }

    public void NextPart()
    {
        SeekPart(1);
    }

    public void PreviousPart()
    {
        SeekPart(-1);
    }

    /// <summary>
    /// Steps through the current item's parts: an owned part is put on, another is previewed.
    /// </summary>
    void SeekPart(int direction)
    {
        List<PartItem> parts = Current.GetItemsByType(_currentItem);
        if (parts == null)
            return;
        // Starts from the previewed part if there is one, else the selected part. For example,
        // with the selected part at index 2 and direction 1, the index is 3. If no part matches,
        // FindIndex gives -1, so stepping forward lands on 0.
        int index = parts.FindIndex(p => _previewPart == null ? p.Selected : p.PartName == _previewPart) + direction;
        // The list has ends and does not wrap around.
        if (index < 0 || index >= parts.Count)
            return;
        // An owned part is saved through the controller, whose change event redraws. A part that
        // is not owned only sets the preview and redraws here.
        _previewPart = parts[index].Available ? null : parts[index].PartName;
        if (_previewPart == null)
            _controller.ChangePart(_currentItem, parts[index].PartName);
        else
            Show();
    }

    /// <summary>
    /// A colour button was pressed: an owned colour is put on, another is previewed.
    /// </summary>
    public void ChangeSelectedColor(ColorButton button)
    {
        // Locked marks a colour the player does not own.
        _previewColor = button.Locked ? button.ColorIndex : -1;
        if (button.Locked)
            Show();
        else
            _controller.ChangeColor(_currentItem, button.ColorIndex);
    }

    /// <summary>
    /// Buys what is shown and not owned (the driver, else the previewed part or colour) when the
    /// player has its price; a bought driver is selected.
    /// </summary>
    public void Buy()
    {
        ResourceType unit;
        int amount;
        if (!GetPrice(out unit, out amount))
            return;
        if (ItemMaster.GetItemCount(unit) < amount)
        {
            EzMessageBox.Show(Localization.Get("NOTENOUGH" + unit.ToString().ToUpperInvariant()));
            return;
        }
        // The price is taken before the controller records the purchase.
        ItemMaster.GiveItem(unit, -amount);
        // An unowned driver takes priority over any part or colour preview.
        if (!Current.Available)
        {
            _controller.BuyCharacter(string.Empty);
            SelectCharacter();
        }
        else if (_previewPart != null)
        {
            string part = _previewPart;
            // The preview is cleared before the controller call, so any redraw from that call
            // shows the saved state.
            _previewPart = null;
            _controller.BuyPart(_currentItem, part);
        }
        else
        {
            int color = _previewColor;
            _previewColor = -1;
            _controller.BuyColor(_currentItem, color);
        }
    }

    bool GetPrice(out ResourceType unit, out int amount)
    {
        // On a false result, amount still holds the driver's price. Show writes that price to the
        // label anyway.
        CharacterData data = _controller.CurrentCharacterData;
        unit = data.ResourceType;
        amount = data.Price;
        if (!Current.Available)
            return true;
        if (_previewPart != null)
        {
            CharacterPartData part = data.GetItemsByType(_currentItem).First(p => p.Name == _previewPart);
            unit = part.priceUnit;
            amount = part.Cost;
            return true;
        }
        if (_previewColor >= 0)
        {
            ColorUpgrade color = data.GetColorItemsByType(_currentItem)[_previewColor];
            unit = color.priceUnit;
            amount = color.Cost;
            return true;
        }
        return false;
    }

    void Show()
    {
        CharacterData data = _controller.CurrentCharacterData;
        CharacterStatus status = Current;
        // The avatar is rebuilt only for a new driver, or on the first draw.
        if (_avatar == null || _avatar.CharacterId != status.CharacterName)
        {
            if (_avatar != null)
            {
                _avatar.CancelMovementOnPath();
                Destroy(_avatar.gameObject);
            }
            // The old driver's previews do not apply to the new one.
            _previewPart = null;
            _previewColor = -1;
            _avatar = Instantiate(data.Prefab, AvatarRoot).GetComponent<CharacterManager>();
            BuildCustomizeButtons(data);
        }

        foreach (CustomizeItem item in PartItems)
            foreach (PartItem part in status.GetItemsByType(item).Where(p => p.Selected))
                _avatar.ChangePart(item, item == _currentItem && _previewPart != null ? _previewPart : part.PartName);

        // At 269, colours are compared to this list by reference. The preview index applies only
        // when the lookup returns this same list object.
        List<ColorItem> currentColors = status.GetColorItemsByType(_currentItem);
        // This is null when the theme has no setting for this driver.
        GameThemeManager.DriverSetting theme = GameThemeManager.Instance.GetCurrentTheme().DriversSetting.FirstOrDefault(x => x.Id == status.CharacterName);
        foreach (CustomizeItem item in ColorItems)
        {
            List<ColorItem> colors = status.GetColorItemsByType(item);
            foreach (ColorItem color in colors.Where(c => c.Selected))
            {
                ColorUpgrade upgrade = data.GetColorItemsByType(item)[colors == currentColors && _previewColor >= 0 ? _previewColor : color.ColorIndex];
                // A forced item takes the theme's texture and material instead of the upgrade's
                // texture.
                bool forced = theme != null && theme.ForceTextures.Any(x => x.Item == item);
                _avatar.ChangeColor(item, upgrade.Color, forced ? theme.GetTexture(item) : upgrade.GetTexture, forced ? theme.GetMaterial(item) : null);
            }
        }

        for (int i = 0; i < ColorButtons.Length; i++)
        {
            // Buttons past the list's length are hidden, and a null list hides all of them. For
            // example, 4 colours on 6 buttons shows 4.
            bool shown = currentColors != null && i < currentColors.Count;
            ColorButtons[i].gameObject.SetActive(shown);
            if (shown)
                ColorButtons[i].SetColor(currentColors[i].ColorIndex, !currentColors[i].Available, _previewColor < 0 ? currentColors[i].Selected : i == _previewColor);
        }

        ResourceType unit;
        int amount;
        BuyButton.SetActive(GetPrice(out unit, out amount));
        // Digits are grouped by the current culture, e.g. 12500 becomes 12,500 where the separator
        // is a comma.
        PriceLabel.text = amount.ToString("#,0");
        // Shown only for an owned driver that is not already the one set to play.
        SelectButton.SetActive(status.Available && status.CharacterName != _selected);
        NameLabel.text = data.FirstName + " " + data.LastName;
    }

    /// <summary>
    /// One customise button for each item the driver has parts or colours of, in a new set of tabs.
    /// </summary>
    void BuildCustomizeButtons(CharacterData data)
    {
        // Buttons and tabs of the previous driver are cleared before the new ones are built.
        CustomizeGrid.transform.DestroyChildren();
        CustomizeTabs.Tabs = null;
        foreach (CustomizeItem item in Enum.GetValues(typeof(CustomizeItem)))
        {
            List<CharacterPartData> parts = data.GetItemsByType(item);
            List<ColorUpgrade> colors = data.GetColorItemsByType(item);
            // A null list counts as empty. One non-empty list, of parts or of colours, is enough
            // for a button.
            if ((parts != null && parts.Count > 0) || (colors != null && colors.Count > 0))
                Instantiate(CustomizeButtonPrefab, CustomizeGrid.transform).Init(item, CustomizeTabs, data.UpwearType);
        }
        CustomizeGrid.Reposition();
    }
}
