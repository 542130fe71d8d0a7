/*
 * Report form that takes a contact email in its subject field and a message, uploads a screenshot
 * as a JPEG form post, and on success sends the report through DataManager. OnEnable resets the
 * fields and restores a remembered email; when DataManager holds an automatic report message it
 * fills it in and uploads at once, otherwise the user presses Send, which validates both fields
 * first.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

	public class ReportPopup : Popup
	{
        /// <summary>
        /// PlayerPrefs key holding the last email that passed validation.
        /// </summary>
        private const string userEmailKey = "UserEmail";
        private const string emailValidationRegex = @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}$";

        public UITexture screenShot;
        public UILabel subjectText;
        public UILabel messageText;
        public byte[] screenshotBytes;
        public string imagePath;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Localized placeholders go in first; a saved email then replaces the subject
            // placeholder.
            transform.FindChild("SubjectInput").GetComponent<UIInput>().value = Localization.Get("ReportPopup.Mail");
            transform.FindChild("MessageInput").GetComponent<UIInput>().value = Localization.Get("ReportPopup.Message");
            if (PlayerPrefs.HasKey(userEmailKey))
                transform.FindChild("SubjectInput").GetComponent<UIInput>().value = PlayerPrefs.GetString(userEmailKey);

            if (DataManager.autoReportMessage != string.Empty)
            {
                messageText.text = DataManager.autoReportMessage;
                StartCoroutine(UploadScreenShot());
            }
            else
            {
                transform.position = VectorUtil.set(transform.position, 0f, float.MaxValue, float.MaxValue);
                NGUITools.SetActive(transform.FindChild("SendButton").gameObject, true);
            }
        }
        
        public override void OnMobileBackClicked()
        {
            onCloseClicked();
        }

        public void onCloseClicked()
        {
            DisplayManager.instance.HideReportPopup();
        }

        public void OnSendClicked()
        {
            // The subject label holds the email; an invalid one turns red and stops the send.
            if (!validateEmail(subjectText.text))
            {
                subjectText.color = Color.red;
                return;
            }
            else
                subjectText.color = Color.white;

            // The message is rejected when empty or still equal to either of the two fixed
            // placeholder texts.
            if (messageText.text == string.Empty || messageText.text == "mesajınızı buraya yazınız" || messageText.text == "Write your message here")
            {
                messageText.color = Color.red;
                return;
            }
            else
                messageText.color = Color.white;
            // Only an email that passed both checks is remembered.
            PlayerPrefs.SetString(userEmailKey, subjectText.text);
            // Both buttons are hidden during the upload, so the form cannot be sent twice.
            NGUITools.SetActive(transform.FindChild("SendButton").gameObject, false);
            NGUITools.SetActive(transform.FindChild("CancelButton").gameObject, false);
            StartCoroutine(UploadScreenShot());
        }

        private bool validateEmail(string email)
        {
            return Regex.Match(email, emailValidationRegex, RegexOptions.IgnoreCase).Success;
        }

        private IEnumerator UploadScreenShot()
        {
            // An automatic report starts from OnEnable, before the screenshot's bytes are handed over.
            yield return null;
            DateTime time = DateTime.UtcNow;
            // The date goes unpadded into the path query, day then month then year, all in UTC.
            imagePath = DataManager.UPLOAD_IMG_URL +"?path="+ time.Day + "-" + time.Month + "-" + time.Year;
            // The file name joins hour, minute, second and millisecond, padded so that different
            // times give different names.
            DataManager.imageName = time.ToString("HHmmssfff") + ".jpg";
            WWWForm form = new WWWForm();
            // Sent as form field Filedata with MIME type image/jpg.
            form.AddBinaryData("Filedata", screenshotBytes, DataManager.imageName, "image/jpg");
            WWW upload = new WWW(imagePath, form);
            // Resumes only after the WWW request has finished.
            yield return upload;
            if (!string.IsNullOrEmpty(upload.error))
            {
                Log.w(upload.error);
                // Send and cancel come back, so the user sees the report was not sent and can retry.
                NGUITools.SetActive(transform.FindChild("SendButton").gameObject, true);
                NGUITools.SetActive(transform.FindChild("CancelButton").gameObject, true);
            }
            else
            {
                Log.p("Finished Uploading Screenshot:", upload.text);
                Log.p(upload.url, "/" , DataManager.imageName);
                // The report is sent only after the upload succeeds.
                DataManager.instance.sendReport(subjectText.text, messageText.text);
            }
        }
	}
