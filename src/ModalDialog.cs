/*
 * Builds a modal dialog from a shared prefab and wires its buttons so that pressing any of them
 * closes the dialog with a result. Create loads and instantiates the root prefab and lets the
 * caller attach the concrete subclass through a delegate. Unity runs Awake during that
 * AddComponent call, and Awake finds the child objects that the later steps need. Create then
 * stores the callback, lays out the buttons and sizes the panel. SetButtons relabels the single
 * template button as the dismissing choice, clones it for the other choices, and records which
 * button the back key should press. Close removes the back-key registration, reports the result
 * and destroys the whole dialog object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// Base class for the dialogs in this document; subclasses build themselves through Create and
    /// fill the contents object with their own body.
    /// </summary>
    public class ModalDialog : MonoBehaviour
    {
        /// <summary>
        /// Title text found in Awake; SetTitle sets it to null after destroying it for an empty
        /// title.
        /// </summary>
        protected Text title;
        /// <summary>
        /// Template button from the prefab; SetButtons turns it into the cancel-side button and
        /// clones it for the other choices.
        /// </summary>
        protected Button button;
        /// <summary>
        /// Body container that subclasses parent their own content under.
        /// </summary>
        protected GameObject contents;
        /// <summary>
        /// Root panel whose size SetTitle sets from the width and height given to Create.
        /// </summary>
        protected GameObject panel;
        /// <summary>
        /// Button whose click DummyClose replays. SetButtons sets it; a button kind that SetButtons
        /// does not handle leaves it null, so the back key then does nothing.
        /// </summary>
        protected Button AndroidBackKeyButton;

        /// <summary>
        /// Resources path of the root prefab loaded by Create; it is a static field rather than a
        /// const, so it can be reassigned at runtime.
        /// </summary>
        public static string DIALOG_PREFAB_NAME = "UI/DialogRoot";
    
        /// <summary>
        /// Receives the dialog itself as the sender plus the chosen result; it may be null.
        /// </summary>
        private Action<object,MessageBoxConst.MsgBoxResult> OnResult;

        /// <summary>
        /// Lets Create attach the concrete subclass to the fresh instance. Each subclass passes a
        /// lambda that calls AddComponent&lt;T&gt;, and Create does all further setup on the
        /// component it returns.
        /// </summary>
        public delegate ModalDialog AddComponentDelegate(GameObject _gameObject);

        public ModalDialog()
        {
        }

        /// <summary>
        /// Order matters: the component must exist and its Awake must have found the child objects
        /// before SetButtons and SetTitle use them. A null _params is replaced by an empty
        /// dictionary, so button handlers can call ContainsKey without a null check. _width and
        /// _height become the panel's sizeDelta. The returned ModalDialog is the delegate's
        /// component, which subclasses cast back to their own type.
        /// </summary>
        public static ModalDialog Create(string _title, Action<object, MessageBoxConst.MsgBoxResult> _onResult, int _width, int _height, MessageBoxConst.MsgBoxButton _buttons, AddComponentDelegate _addComponent, Dictionary<string, object> _params = null)
        {
            var dialogRootPrefab = Resources.Load<GameObject>(ModalDialog.DIALOG_PREFAB_NAME);
            var dialogRoot = UnityEngine.Object.Instantiate(dialogRootPrefab);
            var ret = _addComponent(dialogRoot);

            ret.OnResult = _onResult;
            ret.SetButtons(_buttons, _params != null ? _params : new Dictionary<string,object>());
            ret.SetTitle(_title, _width, _height);
            // With overrideSorting set, this canvas uses its own sortingOrder instead of
            // inheriting its parent's, so it draws above canvases with a lower order.
            ret.gameObject.GetComponent<Canvas>().overrideSorting = true;
            ret.gameObject.GetComponent<Canvas>().sortingOrder = 95;

            return ret;
        }

        protected virtual void Awake()
        {
            // The paths are fixed by the prefab layout; a missing child makes the gameObject
            // access throw here.
            title = transform.Find("ModalDialog/ContentsRoot/Title").gameObject.GetComponent<Text>();
            contents = transform.Find("ModalDialog/ContentsRoot/Contents").gameObject;
            button = transform.Find("ModalDialog/Buttons/Button").gameObject.GetComponent<Button>();
            panel = transform.Find("ModalDialog").gameObject;

            // Ties the back key to this dialog now, although the target button is only chosen
            // later in SetButtons; DummyClose reads the field at press time.
            SceneManager.Instance.AddBackKeyActionEvent(DummyClose);
        }
        /// <summary>
        /// Pairs with the AddBackKeyActionEvent call in Awake. The callback runs before Destroy,
        /// and Unity's Destroy takes effect only after the current frame step, so the callback can
        /// still read the dialog's fields; ServerSelectDialog relies on this for serverKey.
        /// </summary>
        protected virtual void Close(MessageBoxConst.MsgBoxResult _result)
        {
            SceneManager.Instance.RemoveBackKeyActionEvent();
            if (OnResult != null)
            {
                OnResult(this, _result);
            }
            Destroy(this.gameObject);
        }
        
        /// <summary>
        /// Back-key handler: it invokes the chosen button's onClick, so the back key runs the same
        /// listener, result and sound as a tap on that button.
        /// </summary>
        protected void DummyClose()
        {
            if (AndroidBackKeyButton != null)
            {
                AndroidBackKeyButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// Every case follows one pattern: relabel the template as the dismissing choice, attach
        /// its listener, pick the back-key target, then clone the template through CreateButton for
        /// each further choice. Unity's Instantiate does not copy listeners added at runtime, so
        /// each clone carries only the listener that CreateButton gives it. A value not listed
        /// leaves the template with its prefab label and no listener.
        /// </summary>
        private void SetButtons(MessageBoxConst.MsgBoxButton _buttons, Dictionary<string, object> _params)
        {
            GameObject cancelButton = button.gameObject;
            ToggleDisableButton tdb = null;

            switch (_buttons)
            {
            // Single button, which reports OK and is also the back-key target.
            case MessageBoxConst.MsgBoxButton.OK:
                cancelButton.GetComponentInChildren<Text>().text = GetSystemText("ok");
                cancelButton.GetComponent<Button>().onClick.AddListener(()=> {
                    Close(MessageBoxConst.MsgBoxResult.OK);
                    SoundPlayer.Instance.PlayButtonOK();
                });

                AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                break;
            // The template becomes Cancel and the back-key target; the OK clone follows it as the
            // next sibling under the same parent.
            case MessageBoxConst.MsgBoxButton.OK_CANCEL:
                cancelButton.GetComponentInChildren<Text>().text = GetSystemText("cancel");
                cancelButton.GetComponent<Button>().onClick.AddListener(()=> {
                    Close(MessageBoxConst.MsgBoxResult.CANCEL);
                    SoundPlayer.Instance.PlayButtonCancel();
                });
                AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                CreateButton(cancelButton, GetSystemText("ok"), ()=>{
                    Close(MessageBoxConst.MsgBoxResult.OK);
                    SoundPlayer.Instance.PlayButtonOK();
                });

                // This runs after the cloning, so only the template's ToggleDisableButton receives
                // SetActive(false); a clone keeps the state it was copied with.
                tdb = cancelButton.GetComponent<ToggleDisableButton>();
                if (tdb != null)
                {
                    tdb.SetActive(false);
                }
                break;
            case MessageBoxConst.MsgBoxButton.YES_NO:
                cancelButton.GetComponentInChildren<Text>().text = GetSystemText("no");
                cancelButton.GetComponent<Button>().onClick.AddListener(()=> {
                    Close(MessageBoxConst.MsgBoxResult.NO);
                    SoundPlayer.Instance.PlayButtonCancel();
                });
                AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                CreateButton(cancelButton, GetSystemText("yes"), ()=>{
                    Close(MessageBoxConst.MsgBoxResult.YES);
                    SoundPlayer.Instance.PlayButtonOK();
                });

                tdb = cancelButton.GetComponent<ToggleDisableButton>();
                if (tdb != null)
                {
                    tdb.SetActive(false);
                }
                break;
            // Three buttons in creation order: the Cancel template, a No clone, then a clone
            // labelled from the "ok" key that reports YES.
            case MessageBoxConst.MsgBoxButton.YES_NO_CANCEL:
                cancelButton.GetComponentInChildren<Text>().text = GetSystemText("cancel");
                cancelButton.GetComponent<Button>().onClick.AddListener(()=> {
                    Close(MessageBoxConst.MsgBoxResult.CANCEL);
                    SoundPlayer.Instance.PlayButtonCancel();
                });
                
                AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                CreateButton(cancelButton, GetSystemText("no"), ()=>{
                    Close(MessageBoxConst.MsgBoxResult.NO);
                    SoundPlayer.Instance.PlayButtonCancel();
                });
                CreateButton(cancelButton, GetSystemText("ok"), ()=>{
                    Close(MessageBoxConst.MsgBoxResult.YES);
                    SoundPlayer.Instance.PlayButtonOK();
                });
                
                tdb = cancelButton.GetComponent<ToggleDisableButton>();
                if (tdb != null)
                {
                    tdb.SetActive(false);
                }
                break;
            case MessageBoxConst.MsgBoxButton.JUMP_TO_QUEST:
                {
                    cancelButton.GetComponentInChildren<Text>().text = GetSystemText("cancel");
                    cancelButton.GetComponent<Button>().onClick.AddListener(()=>
                    {
                        Close(MessageBoxConst.MsgBoxResult.CANCEL);
                        SoundPlayer.Instance.PlayButtonCancel();
                    });

                    AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                    // The label comes straight from I18n, without the GetSystemText fallbacks.
                    // Close returns before the object is destroyed, so the scene load after it
                    // still runs.
                    CreateButton(cancelButton, I18n.Instance.t("btn_quest_map"), ()=>
                    {
                        Close(MessageBoxConst.MsgBoxResult.OK);
                        SoundPlayer.Instance.PlayButtonOK();

                        SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP);
                    });

                    tdb = cancelButton.GetComponent<ToggleDisableButton>();
                    if (tdb != null)
                    {
                        tdb.SetActive(false);
                    }
                }
                break;
            case MessageBoxConst.MsgBoxButton.JUMP_TO_GEM_SHOP:
                {
                    cancelButton.GetComponentInChildren<Text>().text = GetSystemText("cancel");
                    cancelButton.GetComponent<Button>().onClick.AddListener(()=>
                    {
                        Close(MessageBoxConst.MsgBoxResult.CANCEL);
                        SoundPlayer.Instance.PlayButtonCancel();
                    });

                    AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                    CreateButton(cancelButton, I18n.Instance.t("buy"), ()=>
                    {
                        Close(MessageBoxConst.MsgBoxResult.OK);
                        SoundPlayer.Instance.PlayButtonOK();
                            
                        // The payment UI opens only when GlobalPlayerHeader.Instance exists; it is
                        // parented to the object named UIRoot, looked up by name at click time.
                        if(GlobalPlayerHeader.Instance != null)
                        PaymentManager.Instance.ShowUI(GameObject.Find("UIRoot").transform);
                    });

                    tdb = cancelButton.GetComponent<ToggleDisableButton>();
                    if (tdb != null)
                    {
                        tdb.SetActive(false);
                    }
                }
                break;
            case MessageBoxConst.MsgBoxButton.JUMP_TO_SHOP:
                {
                    cancelButton.GetComponentInChildren<Text>().text = GetSystemText("cancel");
                    cancelButton.GetComponent<Button>().onClick.AddListener(()=>
                    {
                        Close(MessageBoxConst.MsgBoxResult.CANCEL);
                        SoundPlayer.Instance.PlayButtonCancel();
                    });

                    AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                    CreateButton(cancelButton, I18n.Instance.t("btn_shop"), ()=>
                    {
                        Close(MessageBoxConst.MsgBoxResult.OK);
                        SoundPlayer.Instance.PlayButtonOK();

                        // Reads the params captured from Create, converted with ToInt; a missing
                        // key gives 0. Example: params {"shop_id": 3} loads SHOP with 3, and an
                        // empty dictionary loads SHOP with 0.
                        int shopId = _params.ContainsKey("shop_id") ? _params["shop_id"].ToInt() : 0;
                        SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP, shopId);
                    });

                    tdb = cancelButton.GetComponent<ToggleDisableButton>();
                    if (tdb != null)
                    {
                        tdb.SetActive(false);
                    }
                }
                 break;
            // Unlike the other two-button cases, this one has no ToggleDisableButton step.
            case MessageBoxConst.MsgBoxButton.NOW_LATER:
                cancelButton.GetComponentInChildren<Text>().text = GetSystemText("later");
                cancelButton.GetComponent<Button>().onClick.AddListener(()=> {
                        Close(MessageBoxConst.MsgBoxResult.CANCEL);
                        SoundPlayer.Instance.PlayButtonCancel();
                });

                AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                CreateButton(cancelButton, GetSystemText("now"), ()=>{
                    Close(MessageBoxConst.MsgBoxResult.OK);
                    SoundPlayer.Instance.PlayButtonOK();
                });
                break;
            case MessageBoxConst.MsgBoxButton.RETRY_TITLE:
                {
                    cancelButton.GetComponentInChildren<Text>().text = GetSystemText("back_title");
                    cancelButton.GetComponent<Button>().onClick.AddListener(()=>
                    {
                        Close(MessageBoxConst.MsgBoxResult.CANCEL);
                        SoundPlayer.Instance.PlayButtonCancel();
                    });

                    // Here the back key targets the reconnection clone, so pressing back reports
                    // RETRY and does not return to the title.
                    GameObject o = CreateButton(cancelButton, GetSystemText("reconnection"), ()=>
                    {
                        Close(MessageBoxConst.MsgBoxResult.RETRY);
                        SoundPlayer.Instance.PlayButtonOK();
                    });
                    AndroidBackKeyButton = o.GetComponent<Button>();

                    tdb = cancelButton.GetComponent<ToggleDisableButton>();
                    if (tdb != null)
                    {
                        tdb.SetActive(false);
                    }
                }
                break;
            // The template gives up with CANCEL and is the back-key target; the return clone
            // reports RETRY.
            case MessageBoxConst.MsgBoxButton.RETURN_RETIRE:
                cancelButton.GetComponentInChildren<Text>().text = GetSystemText("giveup");
                cancelButton.GetComponent<Button>().onClick.AddListener(()=> {
                    Close(MessageBoxConst.MsgBoxResult.CANCEL);
                    SoundPlayer.Instance.PlayButtonCancel();
                });

                AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                CreateButton(cancelButton, GetSystemText("return"), ()=>{
                    Close(MessageBoxConst.MsgBoxResult.RETRY);
                    SoundPlayer.Instance.PlayButtonOK();
                });

                break;
            // Both labels come only from the start table, which GetStartText loads if needed.
            case MessageBoxConst.MsgBoxButton.AGREE_NOTAGREE:
                cancelButton.GetComponentInChildren<Text>().text = GetStartText("not_agree");
                cancelButton.GetComponent<Button>().onClick.AddListener(()=> {
                    Close(MessageBoxConst.MsgBoxResult.CANCEL);
                    SoundPlayer.Instance.PlayButtonCancel();
                });

                AndroidBackKeyButton = cancelButton.GetComponent<Button>();
                CreateButton(cancelButton, GetStartText("agree"), ()=>{
                    Close(MessageBoxConst.MsgBoxResult.OK);
                    SoundPlayer.Instance.PlayButtonOK();
                });
                tdb = cancelButton.GetComponent<ToggleDisableButton>();
                if (tdb != null)
                {
                    tdb.SetActive(false);
                }
                break;
            }
        }

        /// <summary>
        /// Picks a table by what is loaded: main first, then error if it holds the key, and start
        /// otherwise. When t returns the key itself, the lookup is treated as a miss and the
        /// caller's text is kept. Example: with main loaded and no entry for "later", the result is
        /// "later".
        /// </summary>
        private string GetSystemText(string _text)
        {
            string ret = _text;
            string key = _text.ToLower();
            if (I18n.Instance.IsLoaded("main"))
            {
                ret = I18n.Instance.t(key);
                if (ret == (key))
                {
                    ret = _text;
                }
            }
            else if (I18n.Instance.IsLoaded("error") && I18n.Instance.ContainsKey(key, "error"))
            {
                // The error table is used only after ContainsKey succeeds, so no key-echo check
                // follows.
                ret = I18n.Instance.t(key, "error");
            }
            else
            {
                // The lower-cased key is passed, so a miss in the start table returns the
                // lower-cased form instead of the original casing.
                ret = GetStartText(key);
            }

            return ret;
        }

        /// <summary>
        /// Loads the start table on first use, looks up the lower-cased text there, and returns the
        /// original text when the lookup echoes the key. Example: "Agree" missing from the table
        /// returns "Agree".
        /// </summary>
        private string GetStartText(string _text)
        {
            string ret = _text;
            if (!I18n.Instance.IsLoaded("start"))
            {
                I18n.Instance.LoadFromResourcesFolder("start");
            }
            string lower = _text.ToLower();
            ret = I18n.Instance.t(lower, "start");
            if (ret == lower)
            {
                ret = _text;
            }

            return ret;
        }
        
        /// <summary>
        /// Clones the given button with its children under the same parent. With worldPositionStays
        /// false the clone keeps its local layout values, and SetParent makes it the last sibling,
        /// after any earlier clones. The clone is returned so that a caller can make it the
        /// back-key target.
        /// </summary>
        private GameObject CreateButton(GameObject _closeButton, string _label, UnityEngine.Events.UnityAction _target)
        {
            GameObject btn = (GameObject)GameObject.Instantiate(_closeButton);
            btn.transform.SetParent( _closeButton.transform.parent, false);
            btn.GetComponentInChildren<Text>().text = _label;
            btn.GetComponent<Button>().onClick.AddListener(_target);
            
            return btn;
        }

        /// <summary>
        /// Sets the panel size first. A null or empty title destroys the title object and nulls the
        /// field, so any later call skips the title branch; the titleless subclasses below rely on
        /// this.
        /// </summary>
        protected void SetTitle(string _title, int _width, int _height)
        {
            if (panel != null)
            {
                panel.GetComponent<RectTransform>().sizeDelta = new Vector2(_width, _height);
            }

            if (title != null)
            {
                if (!string.IsNullOrEmpty(_title))
                {
                    title.text = _title; 
                }
                else
                {
                    Destroy(title.gameObject);
                    title = null;
                }
            }
        }
    }
}
