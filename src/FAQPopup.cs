/*
 * FAQ popup that refreshes its scroll view one second after starting and closes through the
 * display manager on close or the back key.
 */
using UnityEngine;

	public class FAQPopup : Popup
    {

        public FAQPopup()
        {
        }

        protected new void Start()
        {
            base.Start();
            // RefreshScrollView runs once, one second after Start, and only on the first
            // UIScrollView found among the children.
            Invoke("RefreshScrollView", 1);
        }

        private void RefreshScrollView()
        {
            UIScrollView scrollView = this.GetComponentInChildren<UIScrollView>();
            scrollView.UpdatePosition();
        }

        public void OnCloseClicked()
        {
            DisplayManager.instance.HideFAQPopup();
        }

        public override void OnMobileBackClicked()
        {
            OnCloseClicked();
        }
	}
