/*
 * Shows a privacy-consent dialog and stores the player's answer in the shared DataOptions. OnAwake
 * shows the window while consent is still Request or Unknow. Start binds the Accept and Denied
 * buttons to SetConsent, and SetConsent records Granted or Denied and hides the window. Every
 * piece of the dialog is found by a fixed child name under root, such as "AcceptButton" or
 * "MainText". The two context-menu builders create children with those names, so the lookups in
 * SetContent and SetButtonEvents depend on these names staying in sync.
 */
using GameFramework.Localization;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameFramework.Ads.Common
{
    public class WindowAdsConsent : WindowBase, IAwake
    {
        /// <summary>
        /// Parent under which all named controls are looked up and created; if it is left
        /// unassigned in the inspector, Start falls back to this object's own transform.
        /// </summary>
        [SerializeField]
        private Transform root;

        private void Start()
        {
            // This fallback must run before SetButtonEvents, because every root.Find call would
            // throw on a null root.
            if (root == null)
                root = transform;

            SetButtonEvents();
        }

        /// <summary>
        /// Maps the button answer onto the two final consent values, true to Granted and false to
        /// Denied; GameModuleAds.OnChangeOptions initializes ads on either of them.
        /// </summary>
        public void SetConsent(bool value)
        {
            GameServiceLocator<DataOptions>.Options.PrivacyDataConsent = value ? PrivacyDataConsent.Granted : PrivacyDataConsent.Denied;
            Hide();
        }

        /// <summary>
        /// Fills each named child with the matching Content field; a missing child or Text
        /// component is only logged by SetText, so a partial layout still fills the parts it has.
        /// </summary>
        protected virtual void SetContent(Content conent)
        {
            SetText(root.Find("TitleText"), conent.Title);
            SetText(root.Find("MainText"), conent.Main);
            SetText(root.Find("AgreeText"), conent.Agree);
            SetText(root.Find("AcceptButton"), conent.Accept);
            SetText(root.Find("DeniedButton"), conent.Denied);
        }

        /// <summary>
        /// The Button may sit on the named object itself or on one of its children; a missing
        /// object or button is skipped without any error.
        /// </summary>
        protected virtual void SetButtonEvents()
        {
            var tmp = root.Find("AcceptButton");
            if (tmp != null)
            {
                var button = tmp.GetComponent<Button>();
                if (button == null)
                    button = tmp.GetComponentInChildren<Button>();

                if (button != null)
                    button.onClick.AddListener(() => SetConsent(true));

            }
            tmp = root.Find("DeniedButton");
            if (tmp != null)
            {
                var button = tmp.GetComponent<Button>();
                if (button == null)
                    button = tmp.GetComponentInChildren<Button>();

                if (button != null)
                    button.onClick.AddListener(() => SetConsent(false));
            }
        }

        /// <summary>
        /// Takes the Text on the object itself, or else the first Text found in its children; the
        /// text value is included in each error log so a maintainer can tell which entry failed.
        /// </summary>
        private void SetText(Transform obj, string text)
        {
            if (obj == null)
            {
                Debug.LogError("Not found object for text: " + text);
                return;
            }

            var textCmp = obj.GetComponent<Text>();
            if (textCmp == null)
                textCmp = obj.GetComponentInChildren<Text>();

            if (textCmp == null)
            {
                Debug.LogError("Text dont set: " + text);
                return;
            }

            textCmp.text = text;
        }

        /// <summary>
        /// Editor-only helper that creates empty named placeholders under root; unlike the UnityUI
        /// variant, it adds no components.
        /// </summary>
        [ContextMenu("GenerateControls")]
        private void GenerateControls()
        {
            new GameObject("TitleText").transform.SetParent(root);

            new GameObject("MainText").transform.SetParent(root);

            new GameObject("AgreeText").transform.SetParent(root);

            new GameObject("UnderstandText").transform.SetParent(root);

            new GameObject("AcceptButton").transform.SetParent(root);

            new GameObject("DeniedButton").transform.SetParent(root);
        }
        

        /// <summary>
        /// Builds working Unity UI controls carrying the English defaults and their localization
        /// keys; the two buttons get an Image, a Button and a child "text" object.
        /// </summary>
        [ContextMenu("Generate UnityUI Controls")]
        private void GenerateControlsUnityUI()
        {
            CreateAndSetText("TitleText", Content.English.Title, Content.LocalizationKeys.Title);
            CreateAndSetText("MainText", Content.English.Main, Content.LocalizationKeys.Main);
            CreateAndSetText("AgreeText", Content.English.Agree, Content.LocalizationKeys.Agree);
            CreateAndSetText("AcceptButton", Content.English.Accept, Content.LocalizationKeys.Accept, true);
            CreateAndSetText("DeniedButton", Content.English.Denied, Content.LocalizationKeys.Denied, true);
        }

        /// <summary>
        /// Reuses an existing child of this transform with the given name, or else creates a new
        /// one, then moves it under root. For buttons, trans is redirected to the child "text"
        /// object so the Text and Localize components land on the label rather than on the button.
        /// </summary>
        private void CreateAndSetText(string name, string text, string lngKey, bool button = false)
        {
            var trans = transform.Find(name);
            if (trans == null)
                trans = new GameObject(name).transform;
            
            trans.localScale = Vector3.one;
            trans.localPosition = Vector3.zero;
            trans.SetParent(root);

            if (button)
            {
                trans = trans.gameObject.AddComponent<Image>().transform;
                trans.gameObject.AddComponent<Button>();

                var tmp = trans.Find("text");
                if (tmp == null)
                    tmp = new GameObject("text").transform;
                tmp.SetParent(trans);

                trans = tmp;
            }
            
            var txt = trans.GetComponent<Text>();
            if (txt == null)
                txt = trans.gameObject.AddComponent<Text>();
            txt.text = text;

            // Each call adds another Localize component, so running the context menu twice on the
            // same object leaves duplicates.
            var loc = txt.gameObject.AddComponent<Localize>();
            loc.key = lngKey;
        }

        /// <summary>
        /// Request is the value GameModuleAds sets when consent is needed but not yet given; Unknow
        /// covers the case where the window wakes before that happens.
        /// </summary>
        public void OnAwake()
        {
            if(GameServiceLocator<DataOptions>.Options.PrivacyDataConsent == PrivacyDataConsent.Request ||
               GameServiceLocator<DataOptions>.Options.PrivacyDataConsent == PrivacyDataConsent.Unknow)
                Show();
        }

        #region Content

        /// <summary>
        /// The same shape carries two things: display strings in English, and lookup keys in
        /// LocalizationKeys. Index a field of one with the matching field of the other, for example
        /// Title with Title.
        /// </summary>
        public struct Content
        {
            public string Title;
            public string Main;
            public string Agree;
            public string Accept;
            public string Denied;

            public static Content English = new Content()
            {
                Title = "Personalize Your Ad Experience",
                Main =
                    "We inform you that within out game the advertisements of third party products or services are displayed. It us possible that these ads dusplayed whithin our game would be customized to your personal preferences and behaviours. In this case your device data collected by us due to using our game will be shared and analyzed by the media advbertising publishers with which we are cooperating. The analysis of these data will allow you to display ads customized to your needs and preferences.\n\nIf you do not want to receive personalized advertisement, please click the 'DISAGREE' button.You will still see ads, but they may not be as relevant to your interests.",
                Agree = "By agreeing, you confirm that you are over the age of 16 and would like a personalized ad experience.",
                Accept = "AGREE",
                Denied = "DISAGREE"
            };

            public static Content LocalizationKeys = new Content()
            {
                Title = "ads_consent_title",
                Main = "ads_consent_main",
                Agree = "ads_consent_agree",
                Accept = "ads_consent_accept",
                Denied = "ads_consent_denied"
            };
        }

        #endregion

    }
}
