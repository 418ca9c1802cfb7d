/*
 * Builds a message box that lists car abilities. Show loads and clones the panel prefab, runs the
 * base Init with empty texts and the given buttons, and fills the header and grid. It then parents
 * the box under CommonPanel and resets its scale and position.
 */
using UnityEngine;

public class EzCarAbilityMessageBoxPanel : EzMessageBox {
    public UILabel HeaderLabel;
    public UIGrid AbilityGrid;
    public CarAbilityMessageItem ItemPrefab;

    public static EzCarAbilityMessageBoxPanel Show(string message, UpgradeValue[] abilities, ButtonsModes buttons) {

        var newBox = Instantiate(Resources.Load<EzCarAbilityMessageBoxPanel>("Prefabs/CarAbilityMessageBoxPanel"));

        newBox.Init(string.Empty, string.Empty, buttons);

        newBox.SetupAbilityMessage(message, abilities);
        CommonPanel.AddChild(newBox.transform);

        newBox.transform.localScale = Vector3.one;
        newBox.transform.localPosition = Vector3.zero;

        return newBox;
    }

    public void SetupAbilityMessage(string headerMessage, UpgradeValue[] abilities) {
        HeaderLabel.text = headerMessage;

        // Old rows are destroyed first, so calling this again replaces the list instead of
        // appending to it; one row is created for each entry in abilities.
        NGUITools.DestroyChildren(AbilityGrid.transform);
        foreach ( var item in abilities ) {
            var abilityItem = Instantiate(ItemPrefab);
            abilityItem.Show(item);
            AbilityGrid.AddChild(abilityItem.transform);
        }
        AbilityGrid.repositionNow = true; //force to reposition the panel manually
    }
}
