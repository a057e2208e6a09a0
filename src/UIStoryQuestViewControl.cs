/*
 * Drives the view of a story scene: a background, a name frame and body text in which "<name>"
 * becomes the player's name, character portraits kept per slot index, coroutines that slide and
 * fade them, a full-screen overlay fade, and a choice panel. Buttons and the back key only raise
 * flags (NextButtonClicked, SkipButtonClicked, SelectedChoice), and LateUpdate clears them every
 * frame. A caller must therefore read them in Update or in a coroutine resumed before LateUpdate.
 * Awake clears everything and hides the body frame until SetReady is called.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Saga.Tutorials;

namespace Saga
{
    public class UIStoryQuestViewControl : MonoBehaviour
    {
        /// <summary>
        /// Token replaced by the player's name in name, body and choice texts.
        /// </summary>
        private const string PLAYER_NAME_TAG = "<name>";

	    [SerializeField]
	    private Image BackGroundImage;
	    [SerializeField]
	    private GameObject NameFramePanel;
	    [SerializeField]
	    private Text NameText;
	    [SerializeField]
	    private GameObject BodyFramePanel;
		[SerializeField]
	    private Text BodyText;
	    [SerializeField]
	    private GameObject TapToNextImage;
	    [SerializeField]
	    private GameObject BodyFramePanelShadow;
	    [SerializeField]
	    private GameObject CharacterContainer;
	    [SerializeField]
	    private Button NextButton;
	    [SerializeField]
	    private Button SkipButton;
		[SerializeField]
		private GameObject SelectionPanel;
        [SerializeField]
        private Image OrverlayImage;
        [SerializeField]
        private GameObject CharacterRootPrefab;

        /// <summary>
        /// Gates OnSkipButtonClick and is set only through SetSkipButton. The back-key handler in
        /// Awake does not check it.
        /// </summary>
        private bool isSkipEnabled;

        [SerializeField]
        private Text[] ChoiceTexts = new Text[4];

    	/// <summary>
    	/// Maps a positive slot index to its portrait instance. SetCharacter adds entries and
    	/// ClearCharacter removes them.
    	/// </summary>
    	private Dictionary<int, GameObject> CharacterObjects = new Dictionary<int, GameObject>();
        /// <summary>
        /// True only from the click until the LateUpdate of the same frame.
        /// </summary>
        public bool NextButtonClicked { get; private set; }
        public bool SkipButtonClicked { get; private set; }
        /// <summary>
        /// Zero means no choice this frame; 1 to 4 name the button pressed.
        /// </summary>
        public int SelectedChoice { get; private set; }
        /// <summary>
        /// Set by the name popup's callback and never reset here.
        /// </summary>
        public bool DecidedName { get; private set; }


        private void Awake()
        {
            // Sets the flag directly, so the back key skips even while skip is disabled, and it
            // plays no sound.
            SceneManager.Instance.AddBackKeyActionEvent(() =>
                {
                    SkipButtonClicked = true;
                }
            );

            ClearBackGround();
            ClearCharacterAll();
            ClearMessage();

            BodyFramePanel.SetActive(false);
            BodyFramePanelShadow.SetActive(false);
        }

        private void LateUpdate()
        {
            // Clearing here makes each click count for one frame only, so a poller cannot see the
            // same click twice.
            NextButtonClicked = false;
            SkipButtonClicked = false;
            SelectedChoice = 0;
        }

        private void OnDestroy()
        {
            SceneManager.Instance.RemoveBackKeyActionEvent();
        }

        public void SetReady()
        {
            BodyFramePanel.SetActive(true);
            BodyFramePanelShadow.SetActive(true);
        }

	    public void OnNextButtonClick()
	    {
		    NextButtonClicked = true;
	    }

	    public void OnSkipButtonClick()
        {
		    if(!isSkipEnabled)
			    return;
            SkipButtonClicked = true;
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void OnChoice1ButtonClick()
        {
            SelectedChoice = 1;
            // Hiding the panel stops a second choice until SetChoices shows it again.
            SelectionPanel.SetActive(false);
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void OnChoice2ButtonClick()
        {
            SelectedChoice = 2;
            SelectionPanel.SetActive(false);
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void OnChoice3ButtonClick()
        {
            SelectedChoice = 3;
            SelectionPanel.SetActive(false);
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void OnChoice4ButtonClick()
        {
            SelectedChoice = 4;
            SelectionPanel.SetActive(false);
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void SetBackGround(int backGroundId)
        {
            // Needed after ClearBackGround, which deactivates the image.
            if (!BackGroundImage.gameObject.activeSelf)
            {
                BackGroundImage.gameObject.SetActive(true);
            }

            string resource_path = UIStoryQuest.GetBackgroundImagePath(backGroundId);
    		BackGroundImage.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(resource_path);
        }

        public void ClearBackGround()
        {
    		BackGroundImage.gameObject.SetActive(false);
        }

        public void SetMessage(string body)
        {
            SetNameText(null);
            SetBodyText(body);
        }

        public void SetMessage(string title, string body)
        {
            SetNameText(title);
            SetBodyText(body);
        }

        public void ClearMessage()
        {
            SetNameText(null);
            SetBodyText(null);
        }

        private void SetNameText(string title = null)
        {
            // Null or empty hides the name frame. SetBodyText checks only for null, but an empty
            // body yields the same empty text.
            if (string.IsNullOrEmpty(title))
            {
                NameFramePanel.SetActive(false);
                NameText.text = string.Empty;
            }
            else
            {
                NameFramePanel.SetActive(true);
                NameText.text = title.Replace(PLAYER_NAME_TAG, GameManager.GetPlayer().name);
            }
        }

        private void SetBodyText(string body = null)
        {
            if (body == null)
            {
                BodyText.text = string.Empty;
            }
            else
            {
                BodyText.text = body.Replace(PLAYER_NAME_TAG, GameManager.GetPlayer().name);
            }
        }

        public void SetTapToNext(bool isActive)
        {
            TapToNextImage.SetActive(isActive);
        }

	    public void SetSkipButton(bool isActive)
        {
		    // Field and button visibility change together, so a hidden button also ignores clicks
		    // routed to OnSkipButtonClick.
		    isSkipEnabled = isActive;
		    SkipButton.gameObject.SetActive(isActive);
	    }

        public void SetCharacter(int characterIndex, int characterId, int patternIndex, float xPosition, float yPosition, int switchFlag, int grayFlag, Action callback = null)
        {
            // Zero and negative indexes are ignored, so 0 is never a key; GrayscaleOtherCharacters
            // relies on that.
            if (characterIndex <= 0)
            {
                return;
            }

            bool isLoadCharacter = false;

            // The first call for an index builds the portrait from the prefab. Later calls reuse
            // it and only update position, flip, tint and material.
            if (!CharacterObjects.ContainsKey(characterIndex))
            {
                GameObject characterObject = Instantiate(CharacterRootPrefab);
                characterObject.transform.SetParent(CharacterContainer.transform, false);

                CharacterObjects.Add(characterIndex, characterObject);

                isLoadCharacter = true;
            }

            GameObject targetObject = CharacterObjects[characterIndex];

            // Set position at the last of childs.
            RectTransform targetRectTransform = (RectTransform)targetObject.transform;
            // Moving to the last sibling draws this portrait above the others in the container.
            targetRectTransform.SetAsLastSibling();
            targetRectTransform.anchoredPosition3D = new Vector3(xPosition, yPosition, 0f);

            // A switchFlag of 1 mirrors the portrait through a negative x scale. Any other value
            // restores normal scale.
            if (switchFlag == 1)
            {
                targetRectTransform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                targetRectTransform.localScale = Vector3.one;
            }

            // Set Image Color.
            Image characterImage = targetObject.GetComponent<Image>();
            // A grayFlag of 1 tints gray and 2 tints black; any other value leaves the image
            // untinted white.
            if (grayFlag == 1)
            {
                characterImage.color = Color.gray;
            }
            else if (grayFlag == 2)
            {
                characterImage.color = Color.black;
            }
            else
            {
                characterImage.color = Color.white;
            }

            if (isLoadCharacter)
            {
    	        // Hide until a Material is set.
                characterImage.gameObject.SetActive(false);
            }

            // The ones digit picks the expression and the tens digit picks vec. For example, 23
            // gives expressionId 4 and vec 0, while 5 gives expressionId 6 and vec 2.
            int expressionId = (patternIndex % 10 + 1);
            int vec = (patternIndex / 10) == 0 ? 2 : 0;

            // A new portrait passes null as the current material, and a reused one passes its
            // existing material. When the material is ready, the callback shows a hidden portrait
            // or marks an active one dirty, then runs the caller's callback. It returns early if
            // the image was destroyed in the meantime.
            characterImage.material = Character.CreateStandingMaterial(characterId, expressionId, () =>
            {
                if (characterImage == null) return;

                if(!characterImage.gameObject.activeSelf) {
                    characterImage.gameObject.SetActive(true);
                } else {
                    // ActiveではないのにSetMaterialDirty()を実行するとエラーが出る様だ
                    characterImage.SetMaterialDirty();
                }

                if (callback != null)
                {
                    callback();
                }
            }, isLoadCharacter ? null : characterImage.material, vec);
        }

        public void GrayscaleOtherCharacters(int characterIndex = 0)
        {
            // Only colors change, so the Keys collection can be enumerated directly, unlike in
            // ClearCharacterAll.
            foreach (int otherCharacterIndex in CharacterObjects.Keys)
            {
                if (otherCharacterIndex == characterIndex)
                {
                    continue;
                }
                SetCharacterImageColor(otherCharacterIndex, Color.gray);
            }
        }

        public void SetCharacterImageColor(int characterIndex, Color color)
        {
            if (!CharacterObjects.ContainsKey(characterIndex))
            {
                return;
            }

            Image characterImage = CharacterObjects[characterIndex].GetComponent<Image>();
            characterImage.color = color;
        }

        public void ClearCharacter(int characterIndex)
        {
            if (!CharacterObjects.ContainsKey(characterIndex))
            {
                return;
            }

            // Destroy takes effect at frame end, but the entry is removed at once, so SetCharacter
            // can rebuild this index immediately.
            Destroy(CharacterObjects[characterIndex]);
            CharacterObjects.Remove(characterIndex);
        }

        public void ClearCharacterAll()
        {
            // ToList copies the keys because ClearCharacter removes entries during the loop.
            foreach (int characterIndex in CharacterObjects.Keys.ToList())
            {
                ClearCharacter(characterIndex);
            }
        }

        /**********************
         * xPosition : 移動終了地点
	     * yPosition : 移動終了地点
	     * fromLeft : 左からスライドの場合はtrue
         */
        public Coroutine SlideInCharacter(int characterIndex, float xPosition, float yPosition, bool fromLeft, float speed = 1280f)
        {
            if (!CharacterObjects.ContainsKey(characterIndex))
            {
                return null;
            }

            RectTransform rect = (RectTransform)CharacterObjects[characterIndex].transform;
            // Start x lies half a portrait width past the chosen edge. For example, a width of 400
            // with a reference width of 1280 gives -200 from the left or 1480 from the right.
            float tx = 0f;
            if(fromLeft){
                tx = -rect.sizeDelta.x / 2f;
            }else{
                // Uses the CanvasScaler reference width, not the actual screen width, as the right
                // edge.
                var scaler = this.transform.GetComponent<CanvasScaler>();
                tx = scaler.referenceResolution.x + rect.sizeDelta.x / 2f;
            }
            Vector3 from = new Vector3(tx, yPosition, 0f);
			Vector3 to = new Vector3(xPosition, yPosition, 0f);
			return StartCoroutine(MoveRectTransform(rect, from, to, speed));
		}

        /**
	     * toLeft : 左へスライドの場合はtrue
         */        
        public Coroutine SlideOutCharacter(int characterIndex, bool toLeft, float speed = 1280f)
        {
            if (!CharacterObjects.ContainsKey(characterIndex))
            {
                return null;
            }

            RectTransform rect = (RectTransform)CharacterObjects[characterIndex].transform;
            float tx = 0f;
            if(toLeft){
                tx = -rect.sizeDelta.x / 2f;
            }else{
                var scaler = this.transform.GetComponent<CanvasScaler>();
                tx = scaler.referenceResolution.x + rect.sizeDelta.x / 2f;
            }
            // Sliding out starts from the portrait's current spot and keeps its y.
            var from = new Vector3(rect.anchoredPosition3D.x, rect.anchoredPosition3D.y, 0f);
			var to = new Vector3(tx, rect.anchoredPosition3D.y, 0f);
			return StartCoroutine(MoveRectTransform(rect, from, to, speed));
		}

		IEnumerator MoveRectTransform(RectTransform targetRectTransform, Vector3 from, Vector3 to, float speed)
		{
			float time = 0f;
			// Duration equals distance divided by speed. For example, moving from 1480 to 640 at
			// 1280 takes 840 / 1280, about 0.66 s. A zero distance skips the loop.
			float duration = Vector3.Distance(from, to) / speed;

			while (time < duration)
			{
				targetRectTransform.anchoredPosition3D = Vector3.Lerp(from, to, time / duration);

				yield return null;
				// Time advances after the yield, so the first frame is drawn exactly at from.
				time += Time.deltaTime;
			}

			// Snaps to the target, because the loop stops short of t = 1.
			targetRectTransform.anchoredPosition3D = to;
		}

	    public Coroutine FadeInCharacter(int characterIndex, float duration = 1f)
        {
            if (!CharacterObjects.ContainsKey(characterIndex))
            {
                return null;
            }

    		RectTransform rect = (RectTransform)CharacterObjects[characterIndex].transform;
            // FadeImage rewrites the whole color in white (colorIndex 0), so any gray or black
            // tint from SetCharacter is lost. A fade-out also deactivates the portrait but leaves
            // it in the dictionary.
            return StartCoroutine(FadeImage(rect.GetComponent<Image>(), duration, true));
	    }

    	public Coroutine FadeOutCharacter(int characterIndex, float duration = 1f)
        {
            if (!CharacterObjects.ContainsKey(characterIndex))
            {
                return null;
            }

            RectTransform rect = (RectTransform)CharacterObjects[characterIndex].transform;
            return StartCoroutine(FadeImage(rect.GetComponent<Image>(), duration, false));
    	}

		public void VibrateCharacter(int characterIndex)
		{
			if (!CharacterObjects.ContainsKey(characterIndex))
			{
				return;
			}
			
			SQTweenPosition sq = CharacterObjects[characterIndex].GetComponent<SQTweenPosition>();
			sq.CurvePreset = SQTweenPosition.AnimationCurvePreset.Vibrate;
			sq.Run();
		}

		public void JumpCharacter(int characterIndex)
		{
			if (!CharacterObjects.ContainsKey(characterIndex))
			{
				return;
			}
			
			SQTweenPosition sq = CharacterObjects[characterIndex].GetComponent<SQTweenPosition>();
			sq.CurvePreset = SQTweenPosition.AnimationCurvePreset.Jump;
			sq.Run();
		}

        public Coroutine FadeIn(float duration, int colorIndex)
        {
            // Runs the overlay from opaque to transparent and then hides it, so the scene appears.
            // FadeOut does the reverse and leaves the overlay opaque and active.
            return StartCoroutine(FadeImage(OrverlayImage, duration, false, colorIndex));
        }

        public Coroutine FadeOut(float duration, int colorIndex)
        {
            return StartCoroutine(FadeImage(OrverlayImage, duration, true, colorIndex));
        }

        private IEnumerator FadeImage(Image target, float duration, bool fromZero, int colorIndex = 0)
        {
            float time = 0f;

            Color color;
            // A colorIndex of 1 gives black, 2 gives red, and any other value gives white.
            switch (colorIndex)
            {
                case 1: color = Color.black; break;
                case 2: color = Color.red; break;
                default: color = Color.white; break;
            }

            // Activating first lets a fade start on an image that was hidden by an earlier
            // fade-out.
            target.gameObject.SetActive(true);

			float currentAlpha;
            // A duration of zero or less skips the loop and applies the final alpha at once.
            while (time < duration)
            {
                if(fromZero)
                {
                    currentAlpha = time / duration;
				} else {
					currentAlpha = 1 - time / duration;
				}
				target.color = new Color(color.r, color.g, color.b, currentAlpha);
				
                yield return null;
                time += Time.deltaTime;
            }
            
            if(fromZero)
            {
				currentAlpha = 1f;
                target.color = new Color(color.r, color.g, color.b, currentAlpha);
            }
            else
            {
				currentAlpha = 0f;
                target.color = new Color(color.r, color.g, color.b, currentAlpha);
                target.gameObject.SetActive(false);
            }
        }

		public void SetChoices(List<string> choices)
		{
			// Each cell is half the view width minus 15, capped at 600. For example, 1280 gives
			// 625, capped to 600, while 900 gives 435.
			var width = Mathf.Min((((RectTransform)this.transform).sizeDelta.x - 30) / 2, 600);
			var grid = SelectionPanel.GetComponent<GridLayoutGroup>();
			grid.cellSize = new Vector2(width, grid.cellSize.y);

			// Every button is hidden first, so buttons left from a longer earlier list do not stay
			// visible.
			for (int i = 0; i < ChoiceTexts.Length ; i++) {
				ChoiceTexts[i].transform.parent.gameObject.SetActive(false);
			}

			for (int i = 0 ; i < choices.Count ; i++) {
				// Choices beyond the fourth are dropped, matching the four ChoiceTexts.
				if(i > 3)
					break;
				ChoiceTexts[i].text = choices[i].Replace(PLAYER_NAME_TAG, GameManager.GetPlayer().name);
				ChoiceTexts[i].transform.parent.gameObject.SetActive(true);
			}

			SelectionPanel.SetActive(true);
		}

        public void ShowDecideName()
        {
            TutorialDecideNamePopup.Show(transform, () =>
            {
                DecidedName = true;
            });
        }
    }
}
