/*
 * A tab button for one character customisation item. Init appends this button's glow tween as a
 * new tab on a shared UITabController and points the button's UIChangeTab at that tab's index. It
 * then stores the item and shirt type and sets the label text. Clicking makes the scene's
 * CharacterView edit that item, and the label is re-localised on enable and on language change.
 */
using UnityEngine;

public class CustomizeButton : MonoBehaviour
{
    CustomizeItem _targetItem;
    ShirtType _shirtType;
    public UILabel Label;
    public UITweener GlowTweener;

    void OnClick()
    {
        // Expects a CharacterView to exist in the scene when clicked.
        UnityEngine.Object.FindObjectOfType<CharacterView>().CurrentCustomizeItem = _targetItem;
    }

    void OnEnable()
    {
        OnLocalize();
    }

    public void Init(CustomizeItem item,UITabController tabController,ShirtType shirtType = ShirtType.Shirt)
    {
        // The first button creates a one-element array and later buttons grow it by one. Calling
        // Init once per button therefore gives the tabs indices 0, 1, 2 and so on, in call order.
        if (tabController.Tabs == null || tabController.Tabs.Length == 0)
        {
            tabController.Tabs = new UITabController.UITab[1];
            tabController.Tabs[0] = new UITabController.UITab(GlowTweener, null);

            GetComponent<UIChangeTab>().tabController = tabController;
            GetComponent<UIChangeTab>().index = 0;
        }
        else
        {
            // Array.Resize builds a longer copy and writes it back to the Tabs field through ref,
            // so anything reading tabController.Tabs sees the new tab.
            System.Array.Resize(ref tabController.Tabs, tabController.Tabs.Length + 1);
            int lastIndex = tabController.Tabs.Length - 1;
            tabController.Tabs[lastIndex] = new UITabController.UITab(GlowTweener, null);

            GetComponent<UIChangeTab>().tabController = tabController;
            GetComponent<UIChangeTab>().index = lastIndex;
        }
        _targetItem = item;
        _shirtType = shirtType;
        OnLocalize();
    }

    void OnLocalize()
    {
        // Picks a localisation key from the item. A Shirt item uses the shirt type to choose
        // between shirt, coat and uniform wording, and an unmatched item leaves the label
        // unchanged.
        switch (_targetItem)
        {
            case CustomizeItem.Beard:
                Label.text = Localization.Get("BEARD");
                break;
            case CustomizeItem.Hair:
                Label.text = Localization.Get("HAIR");
                break;
            case CustomizeItem.HairColor:
                Label.text = Localization.Get("HAIR_COLOR");
                break;
            case CustomizeItem.Mustache:
                Label.text = Localization.Get("MUSTACHE");
                break;
            case CustomizeItem.Pants:
                Label.text = Localization.Get("PANTS");
                break;
            case CustomizeItem.Scarf:
                Label.text = Localization.Get("SCARF");
                break;
            case CustomizeItem.Shirt:
                if (_shirtType == ShirtType.Shirt)
                {
                    Label.text = Localization.Get("SHIRT");
                }
                else if (_shirtType == ShirtType.Coat)
                {
                    Label.text = Localization.Get("COAT");
                }
                else if (_shirtType == ShirtType.Manto)
                {
                    Label.text = Localization.Get("UNIFORM");
                }
                break;
            case CustomizeItem.Shoes:
                Label.text = Localization.Get("SHOES");
                break;
            case CustomizeItem.ShoesColor:
                Label.text = Localization.Get("SHOES_COLOR");
                break;
            case CustomizeItem.ScarfColors:
                Label.text = Localization.Get("SCARF_COLOR");
                break;
            case CustomizeItem.Skin:
                Label.text = Localization.Get("SKIN_COLOR");
                break;
            default:
                break;
        }
    }
}
