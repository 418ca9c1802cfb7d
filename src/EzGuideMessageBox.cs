/*
 * Shows a guide box with a header and two content paragraphs. Show clones the prefab, deactivates
 * the OK button for two seconds, runs the base Init with empty texts, and sets the three labels
 * and the centre button text. It then parents the box under CommonPanel with unit scale at the
 * origin.
 */
using UnityEngine;

public class EzGuideMessageBox : EzMessageBox {
    public UILabel HeaderLabel;
    public UILabel Content1Label;
    public UILabel Content2Label;

    public MessageButton OkButton;

    
    public static EzGuideMessageBox Show(string header, string content1, string content2) {

        var newBox = Instantiate(Resources.Load<EzGuideMessageBox>("Prefabs/GuideMessageBoxPanel"));
        newBox.OkButton.DeactivateForSeconds(2.0f);

        newBox.Init(string.Empty, string.Empty);

        newBox.SetupGuideMessage(header, content1, content2);
        CommonPanel.AddChild(newBox.transform);

        newBox.transform.localScale = Vector3.one;
        newBox.transform.localPosition = Vector3.zero;

        return newBox;
    }

    public void SetupGuideMessage(string header, string content1, string content2) {
        HeaderLabel.text = header;
        Content1Label.text = content1;
        Content2Label.text = content2;

        CenterButton.Label.text = Localization.Get("OK_LETS_GO");
    }
}
