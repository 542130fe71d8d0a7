/*
 * Chat panel that turns a click on one of its child buttons into a preset chat message sent to the
 * server, then hides itself. Awake wires every child UIEventListener to OnButtonClicked, and
 * GetMessage maps a template id back to localized text.
 */
using System;
using UnityEngine;

	public class ChatPanel : Popup
	{

        private UIEventListener[] buttons;
	
	    // Use this for initialization
        void Awake()
        {
            base.Awake();
            // Listeners are collected once here, so buttons added after Awake are not wired.
            buttons = gameObject.GetComponentsInChildren<UIEventListener>();
            foreach (UIEventListener button in buttons)
                button.onClick += OnButtonClicked;
        }

	    // Update is called once per frame
        protected override void Update()
        {
            base.Update();            
        }

        public static string GetMessage(int templateId)
        {
            return Localization.Get("ChatPanel.ChatItem" + templateId);
        }

        public void OnButtonClicked(GameObject buttonObject)
        {
            // The template id is the single character at index 8 of the UIButton's name; a name
            // whose ninth character is 4 gives id 4, which GetMessage reads as key
            // ChatPanel.ChatItem4.
            int templateId = Int32.Parse(buttonObject.GetComponentInChildren<UIButton>().name.Substring(8,1));
            ConnectionManager.Send(new ChatCmdOut(templateId), false, false);
            DisplayManager.instance.HideChatPanel();
        }

        protected override void OnMouseDownOut()
        {
            DisplayManager.instance.HideChatPanel();
            base.OnMouseDownOut();
        }
	}
