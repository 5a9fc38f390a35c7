/*
 * Shows one notification. Awake fills any unassigned Icon, SpeakerIcon or label from the children
 * named "Icon", "SpeakerIcon" and "Label".
 */
using UnityEngine;

public class PRNotification : MonoBehaviour {

	public UITextureDynamic Icon;
	public UITextureDynamic SpeakerIcon;
	public UILabelDynamic Text;

	void Awake() {
		if (Icon == null) {
			Icon = utiles.findChildByName<UITextureDynamic>(this, "Icon");
		}
		if (SpeakerIcon == null) {
			SpeakerIcon = utiles.findChildByName<UITextureDynamic>(this, "SpeakerIcon");
		}
		if (Text == null) {
			Text = utiles.findChildByName<UILabelDynamic>(this, "Label");
		}
	}

	public void Setup(PRManager.Notification notif) {

		if (Icon) {
			Icon.File = notif.Icon;
		}

		// An empty speaker icon leaves the one already shown in place.
		if (SpeakerIcon && !string.IsNullOrEmpty(notif.SpeakerIcon)) {
			SpeakerIcon.File = notif.SpeakerIcon;
		}

		if (Text) {
			Text.TextKey = notif.Text;
		}
	}
}
