/*
 * General message popup with a title, text and either an OK button or a yes/no pair. A caller sets
 * it up through one of the init overloads, optionally passing an OnUserAction callback; each
 * button hides the popup first and then reports its ButtonType to that callback. Awake looks up
 * the label, title and buttons by child name, so these children must exist before init runs.
 */
using UnityEngine;

	public class InfoPopup : Popup
	{
        /// <summary>
        /// Null when no callback was given; onButtonClicked checks for this.
        /// </summary>
        private OnUserAction onUserAction;
        public UILabel label;
        public UILabel title;
        public UIButton okButton;
        public UIButton yesButton;
        public UIButton noButton;

		public InfoPopup()
		{
		}

        protected void Awake()
        {
            // Children are found under this popup's own transform, so a popup that is still being
            // destroyed is never used; the children must keep these names.
            label = transform.FindChild("StaticInfoText").GetComponent<UILabel>();
            title = transform.FindChild("TitleText").GetComponent<UILabel>();
            okButton = transform.FindChild("OkButton").GetComponent<UIButton>();
            yesButton = transform.FindChild("YesButton").GetComponent<UIButton>();
            noButton = transform.FindChild("NoButton").GetComponent<UIButton>();
        }

        public void init(string text, ButtonType type, string title = "", OnUserAction onUserAction = null)
        {
            label.text = text;
            this.title.text = title;
            this.onUserAction = onUserAction;
            
            // Only ButtonType.OK gives the single-button layout; any other type shows yes and no.
            bool showOk = type == ButtonType.OK;

            NGUITools.SetActive(okButton.gameObject, showOk);
            NGUITools.SetActive(yesButton.gameObject, !showOk);
            NGUITools.SetActive(noButton.gameObject, !showOk);
        }

        public void init(string text, string title="", string okButtonLabel="", string yesButtonLabel="", string noButtonLabel="", OnUserAction onUserAction = null)
        {
            // Either a yes or a no label is enough to switch to yes/no: passing only noButtonLabel
            // "Later" shows both buttons, with yes keeping the localized Confirm text.
            ButtonType type = yesButtonLabel != string.Empty || noButtonLabel != string.Empty ? ButtonType.YES_NO : ButtonType.OK;
            init(text, type, title, onUserAction);
            // All three labels are written even on hidden buttons, so an empty argument resets
            // text left from an earlier call to the localized default.
            if(okButtonLabel != string.Empty)
                getLabel(okButton).text = okButtonLabel;
            else if(okButton != null)
                getLabel(okButton).text = Localization.Get("InfoPopup.Ok");

            if(yesButtonLabel != string.Empty)
                getLabel(yesButton).text = yesButtonLabel;
            else if(yesButton != null)
                getLabel(yesButton).text = Localization.Get("InfoPopup.Confirm");

            if(noButtonLabel != string.Empty)
                getLabel(noButton).text = noButtonLabel;
            else if(noButton != null)
                getLabel(noButton).text = Localization.Get("InfoPopup.Cancel");
        }

        private UILabel getLabel(UIButton button)
        {
            // A button's text lives in its child named Label.
            return button.transform.FindChild("Label").GetComponent<UILabel>();
        }

        public void onOkClicked()
        {
            DisplayManager.instance.HideInfoPopup();
            // In all three handlers the popup is hidden before the callback runs.
            onButtonClicked(ButtonType.OK);
        }

        public void onYesClicked()
        {
            DisplayManager.instance.HideInfoPopup();
            onButtonClicked(ButtonType.YES);
        }

        public void onNoClicked()
        {
            DisplayManager.instance.HideInfoPopup();
            onButtonClicked(ButtonType.NO);
        }

        private void onButtonClicked(ButtonType type)
        {
            if (onUserAction != null)
                onUserAction(type);
        }

        public override void OnMobileBackClicked()
        {
            // The back key hides without calling the callback, so the caller gets no answer.
            DisplayManager.instance.HideInfoPopup();
        }

        /// <summary>
        /// Receives the type of the button that closed the popup.
        /// </summary>
        public delegate void OnUserAction(ButtonType ButtonType);
	}
