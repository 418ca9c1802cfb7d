/*
 * Creates and runs modal message boxes from prefabs in Resources: the static Show helpers
 * instantiate a prefab, call Init, attach it under CommonPanel and reset its transform. Init plays
 * the show tweens, picks a button layout with SetupButtons, fills the optional labels and icon,
 * and starts a coroutine that moves the box to a screen corner on the next frame. Each
 * MessageButton is bound back to this box with a Buttons value. A click arrives at OnButtonClick,
 * which reports the result to OnResult, may navigate to a main-menu panel, plays a sound, and then
 * hides the box.
 */
using UnityEngine;
using System.Collections;
using System;

public class EzMessageBox : MonoBehaviour
{
    /// <summary>
    /// Values reported to OnResult. Nothing is bound to the background button by default and is
    /// dropped in OnButtonClick before any callback or closing.
    /// </summary>
    public enum Buttons
    {
        OkButton,
        CancelButton,
        YesButton,
        NoButton,
        GarageButton,
        CarsButton,
        UpgradePowerButton,
        UpgradeCapacityButton,
        Nothing
    }

    /// <summary>
    /// Each mode picks a layout in SetupButtons. WithoutButton has no case there, so every button
    /// stays inactive except the close button when it is requested.
    /// </summary>
    public enum ButtonsModes
    {
        OkOnly,
        YesNo,
        OkCancel,
        LaterGarage,
        LaterShop,
        Buy,
        WithoutButton,
        LaterCars,
        LaterUpgradePower,
        LaterUpgradeCapacity,
    }

    /// <summary>
    /// Hiding the box also fires OnDisable, which cancels this box's UITopCollider request.
    /// </summary>
    public bool CloseOnButtonClick = true;

    /// <summary>
    /// Used by Init whenever its mode or close-button argument is null; ShowCarMessage always
    /// depends on these prefab values.
    /// </summary>
    public ButtonsModes DefaultButtons;
    public bool HasCloseButton;

    public UILabel MessageLabel;
    public UILabel TitleLabel;

    /// <summary>
    /// Played forward on every Init, not only on the first show.
    /// </summary>
    public UITweener[] ShowingTweeners;

    /// <summary>
    /// CenterButton carries the positive answer. In the two-button modes, CloseButton is re-bound
    /// to carry the negative one.
    /// </summary>
    public MessageButton RightButton;
    public MessageButton CenterButton;
    public MessageButton LeftButton;
    public MessageButton CloseButton;

    /// <summary>
    /// Bound to Nothing by default, so a background click is ignored unless the mode binds it to
    /// NoButton or CancelButton.
    /// </summary>
    public MessageButton BgButton;

    /// <summary>
    /// Must be assigned on any prefab shown in Buy mode; SetupButtons and ShowBuyMessage use it
    /// without a null check.
    /// </summary>
    public BuyButton BuyButton;

    public UITexture IconTexture;

    /// <summary>
    /// Moved under one of the four corner anchors by PlaceMessageBox; it stays where it is for
    /// Default placement.
    /// </summary>
    public Transform MessageBoxRoot;
    public Transform TopLeftPosition;
    public Transform TopRightPosition;
    public Transform BottomRightPosition;
    public Transform BottomLeftPosition;

    /// <summary>
    /// Called before any navigation, sound or hiding, so a handler still sees the box active.
    /// </summary>
    public Action<Buttons> OnResult;

    ButtonsModes _currentButtons;
    bool _currentCloseButtonStat;

    /// <summary>
    /// Each enable makes one request and each disable cancels one, so the two stay paired across
    /// repeated show and hide; the null check lets boxes work in scenes without a UITopCollider.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (UITopCollider.Instance != null)
        {
            UITopCollider.Instance.Request();
        }
    }

    protected virtual void OnDisable()
    {
        if (UITopCollider.Instance != null)
        {
            UITopCollider.Instance.CancelRequest();
        }
    }

    /// <summary>
    /// A null mode or close-button flag falls back to the inspector defaults. Missing labels or
    /// icon are skipped, so prefabs may leave them out.
    /// </summary>
    public void Init(
        string message = "",
        string title = "",
        ButtonsModes? buttonsmode = null,
        bool? hasCloseButton = null,
        Texture texture = null,
        MessageBoxPlace place = MessageBoxPlace.Default)
    {
        foreach (var item in ShowingTweeners)
            item.PlayForward();

        if (buttonsmode == null)
            buttonsmode = DefaultButtons;
		
        if (hasCloseButton == null)
			hasCloseButton = HasCloseButton;

        // Runs before the text is set. It rebuilds the whole button state, so calling Init again
        // on an existing box replaces the previous layout.
        SetupButtons(buttonsmode.Value, hasCloseButton.Value);

		if(MessageLabel != null) 
			MessageLabel.text = message;

		if(TitleLabel != null) 
			TitleLabel.text = title;

		if(IconTexture != null) 
			IconTexture.mainTexture = texture;
        
        // Placement is deferred to a coroutine so it happens after the caller has attached the box
        // and reset its transform.
        StartCoroutine(PlaceMessageBox(place));
    }

    /// <summary>
    /// The one-frame yield lets Show finish AddChild and the transform reset first. Each case
    /// re-parents the root and zeroes its local position, which snaps it onto the anchor; Default
    /// and any unlisted value leave it untouched.
    /// </summary>
    IEnumerator PlaceMessageBox(MessageBoxPlace place)
    {
        yield return null;

        switch(place)
        {
            case MessageBoxPlace.TopLeft:
                MessageBoxRoot.SetParent(TopLeftPosition);
                MessageBoxRoot.localPosition = Vector3.zero;
                break;

            case MessageBoxPlace.TopRight:
                MessageBoxRoot.SetParent(TopRightPosition);
                MessageBoxRoot.localPosition = Vector3.zero;
                break;

            case MessageBoxPlace.BottomLeft:
                MessageBoxRoot.SetParent(BottomLeftPosition);
                MessageBoxRoot.localPosition = Vector3.zero;
                break;

            case MessageBoxPlace.BottomRight:
                MessageBoxRoot.SetParent(BottomRightPosition);
                MessageBoxRoot.localPosition = Vector3.zero;
                break;
        }
    }

    /// <summary>
    /// showAvatar picks between two prefabs. The box is attached to CommonPanel after Init, and
    /// scale and position are reset afterwards so it sits at the parent's origin at unit scale.
    /// </summary>
    public static EzMessageBox Show(
        string message,
        string title = "",
        ButtonsModes buttonsmode = ButtonsModes.OkOnly,
        bool? hasCloseButton = null,
        Texture texture = null,
        bool showAvatar = false)
    {
        EzMessageBox MessageBox = Instantiate(Resources.Load<EzMessageBox>(showAvatar ? "Prefabs/AvatarMessageBoxPanel" : "Prefabs/MessageBoxPanel"));
        MessageBox.Init(message, title, buttonsmode, hasCloseButton, texture, MessageBoxPlace.Default);

        CommonPanel.AddChild(MessageBox.transform);

        MessageBox.transform.localScale = Vector3.one;
        MessageBox.transform.localPosition = Vector3.zero;

        return MessageBox;
    }

    /// <summary>
    /// Always uses Buy mode with a close button. BuyButton.Init must come after Init, because
    /// SetupButtons hides BuyButton and then reactivates it for Buy mode. The 3D UI camera is
    /// switched on and centred.
    /// </summary>
    public static EzMessageBox ShowBuyMessage(
        string message,
        string title,
        ResourceType resourceType = ResourceType.Coin,
        int price = 0,
        PurchaseType purchaseType = PurchaseType.GameMoney,
        int payedAmount = -1)
    {
        EzMessageBox MessageBox = Instantiate(Resources.Load<EzMessageBox>("Prefabs/BuyMessageBoxPanel"));
        MessageBox.Init(message, title, ButtonsModes.Buy, true, null, MessageBoxPlace.Default);

        MessageBox.BuyButton.Init(resourceType, price, purchaseType, payedAmount);

        CommonPanel.AddChild(MessageBox.transform);

        MessageBox.transform.localScale = Vector3.one;
        MessageBox.transform.localPosition = Vector3.zero;
        UI3dCamera.Instance.SetState(true);
        UI3dCamera.Instance.SetToCenter(true);

        return MessageBox;
    }

    /// <summary>
    /// Passes null for mode and close button, so the prefab's DefaultButtons and HasCloseButton
    /// decide the layout. A given camera setting replaces the default centring.
    /// </summary>
    public static EzMessageBox ShowCarMessage(
        string message,
        string title,
        CameraSetting cameraSetting = null)
    {
        EzMessageBox MessageBox = Instantiate(Resources.Load<EzMessageBox>("Prefabs/CarMessageBoxPanel"));
        MessageBox.Init(message, title, null, null, null, MessageBoxPlace.Default);

        CommonPanel.AddChild(MessageBox.transform);

        MessageBox.transform.localScale = Vector3.one;
        MessageBox.transform.localPosition = Vector3.zero;
        UI3dCamera.Instance.SetState(true);

        if(cameraSetting != null)
            UI3dCamera.Instance.ApplySetting(cameraSetting);
        else
            UI3dCamera.Instance.SetToCenter(true);

        return MessageBox;
    }

    /// <summary>
    /// Shows the guide prefab with empty texts, an OK button and a close button.
    /// </summary>
    public static EzMessageBox ShowXpGuide()
    {
        EzMessageBox MessageBox = Instantiate(Resources.Load<EzMessageBox>("Prefabs/XpGuideMessageBoxPanel"));
        MessageBox.Init(string.Empty, string.Empty, ButtonsModes.OkOnly, true, null, MessageBoxPlace.Default);

        CommonPanel.AddChild(MessageBox.transform);

        MessageBox.transform.localScale = Vector3.one;
        MessageBox.transform.localPosition = Vector3.zero;

        return MessageBox;
    }

    /// <summary>
    /// The order is: drop Nothing, notify, navigate, play a sound, then hide. For example, in
    /// LaterGarage mode a centre click sends GarageButton to OnResult, opens the Garage panel,
    /// plays Confirm and deactivates the box.
    /// </summary>
    public void OnButtonClick(Buttons clickedButton)
    {
        if (clickedButton == Buttons.Nothing) return;

        if (OnResult != null)
            OnResult(clickedButton);

        if(clickedButton == Buttons.GarageButton)
        {
            GotoMainMenuPanel(MainMenuPanel.Garage);
        }
        else if(clickedButton == Buttons.CarsButton)
        {
            // Called before switching to the Cars panel so the car view is not left in another
            // mode.
            if (CarDataView.Instance != null)
                CarDataView.Instance.NormalMode();

            GotoMainMenuPanel(MainMenuPanel.Cars);
        }
        else if(clickedButton == Buttons.UpgradePowerButton)
        {
            GotoMainMenuPanel(MainMenuPanel.Upgrade, UpgradeType.Power);
        }
        else if(clickedButton == Buttons.UpgradeCapacityButton)
        {
            GotoMainMenuPanel(MainMenuPanel.Upgrade, UpgradeType.Capacity);
        }

        // Only positive answers make a sound; No and Cancel close silently.
        switch(clickedButton)
        {
            case Buttons.OkButton:
            case Buttons.YesButton:
            case Buttons.GarageButton:
            case Buttons.CarsButton:
            case Buttons.UpgradePowerButton:
            case Buttons.UpgradeCapacityButton:

                if (SfxHelper.Instance != null)
                {
                    // BuyButton is active only in Buy mode, because SetupButtons deactivates it
                    // otherwise. A YesButton from a buy box therefore plays ItemPurchased, and
                    // every other positive answer plays Confirm.
                    var sfx = BuyButton != null && BuyButton.isActiveAndEnabled ? SfxEvent.ItemPurchased
                        : SfxEvent.Confirm;

                    SfxHelper.Instance.Play(sfx);
                }
                break;
        }

        // With CloseOnButtonClick false, the box stays open and the caller must hide or destroy
        // it.
        if (CloseOnButtonClick)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Every button is first deactivated and the background is re-bound to Nothing, so nothing from
    /// an earlier layout carries over.
    /// </summary>
    void SetupButtons(ButtonsModes buttonsmode, bool hasCloseButton)
    {
        _currentButtons = buttonsmode;
        _currentCloseButtonStat = hasCloseButton;

        if (RightButton != null)
            RightButton.gameObject.SetActive(false);

        if (CenterButton != null)
            CenterButton.gameObject.SetActive(false);

        if (LeftButton != null)
            LeftButton.gameObject.SetActive(false);

        if (CloseButton != null)
            CloseButton.gameObject.SetActive(false);

        if(BgButton != null)
            BgButton.Init(this, Buttons.Nothing, string.Empty);

        if (BuyButton != null)
            BuyButton.gameObject.SetActive(false);

        // The modes that also use CloseButton re-initialise it below, replacing this Cancel
        // binding with their own result and label. CloseButton must be assigned whenever
        // hasCloseButton is true or such a mode is used.
        if (hasCloseButton)
        {
            CloseButton.Init(this, Buttons.CancelButton, string.Empty);
        }

        switch (buttonsmode)
        {
            case ButtonsModes.OkOnly:
                CenterButton.Init(this, Buttons.OkButton, Localization.Get("OK"));
                break;

            case ButtonsModes.YesNo:
                    CenterButton.Init(this, Buttons.YesButton, Localization.Get("YES"));
                    CloseButton.Init(this, Buttons.NoButton, Localization.Get("NO"));

                if(BgButton != null)
                    BgButton.Init(this, Buttons.NoButton, string.Empty);
                break;

            case ButtonsModes.OkCancel:
                CenterButton.Init(this, Buttons.OkButton, Localization.Get("OK"));
                CloseButton.Init(this, Buttons.CancelButton, Localization.Get("CANCEL"));

                if (BgButton != null)
                    BgButton.Init(this, Buttons.CancelButton, string.Empty);

                break;

            case ButtonsModes.LaterGarage:
                CenterButton.Init(this, Buttons.GarageButton, Localization.Get("GARAGE"));
                CloseButton.Init(this, Buttons.NoButton, Localization.Get("LATER"));

                if(BgButton != null)
                    BgButton.Init(this, Buttons.NoButton, string.Empty);
                break;

            case ButtonsModes.LaterCars:
                CenterButton.Init(this, Buttons.CarsButton, Localization.Get("TRUCKS"));
                CloseButton.Init(this, Buttons.NoButton, Localization.Get("LATER"));

                if (BgButton != null)
                    BgButton.Init(this, Buttons.NoButton, string.Empty);
                break;

            case ButtonsModes.LaterUpgradePower:
                CenterButton.Init(this, Buttons.UpgradePowerButton, Localization.Get("UPGRADE"));
                CloseButton.Init(this, Buttons.NoButton, Localization.Get("LATER"));

                if (BgButton != null)
                    BgButton.Init(this, Buttons.NoButton, string.Empty);
                break;

            case ButtonsModes.LaterUpgradeCapacity:
                CenterButton.Init(this, Buttons.UpgradeCapacityButton, Localization.Get("UPGRADE"));
                CloseButton.Init(this, Buttons.NoButton, Localization.Get("LATER"));

                if (BgButton != null)
                    BgButton.Init(this, Buttons.NoButton, string.Empty);
                break;

            // Reports YesButton rather than a navigation button, so opening the shop is left to
            // the OnResult handler.
            case ButtonsModes.LaterShop:
                CenterButton.Init(this, Buttons.YesButton, Localization.Get("SHOP"));
                CloseButton.Init(this, Buttons.NoButton, Localization.Get("LATER"));

                if (BgButton != null)
                    BgButton.Init(this, Buttons.NoButton, string.Empty);
                break;

            // The buy answer comes through the MessageButton component on the BuyButton object, so
            // that component must exist there.
            case ButtonsModes.Buy:
                BuyButton.gameObject.SetActive(true);
                BuyButton.GetComponent<MessageButton>().Init(this, Buttons.YesButton, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Stores the upgrade target first so it is set on both paths. Inside MainMenu, it closes the
    /// last panel and shows the new one through the BlackBGPanel found under UIRoot, including
    /// inactive children. Elsewhere it records the panel in GameManager and loads MainMenu
    /// asynchronously.
    /// </summary>
    public void GotoMainMenuPanel(MainMenuPanel panel, UpgradeType targetUpgradeType = UpgradeType.None)
    {
        GameManager.Instance.UpgradePanelTargetUpgrade = targetUpgradeType;

        if (LevelChange.LoadedLevelName == "MainMenu")
        {
            BlackBGPanel blackBGPanel = FindObjectOfType<UIRoot>().GetComponentInChildren<BlackBGPanel>(true);

            if (blackBGPanel.LastPanel != null)
            {
                blackBGPanel.LastPanel.Close();
            }

            blackBGPanel.ShowPanel(panel);
        }
        else
        {
            GameManager.Instance.OnMainMenuShowPanel = panel;
            LevelChange.LoadLevelAsync("MainMenu");
        }
    }
}
