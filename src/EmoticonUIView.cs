/*
 * Animated emoticon image shown on the Image of the same GameObject. Frames come from sprites, or
 * are loaded at Start from Resources under imageFilename when that list is empty, and play at
 * framesPerSeconds. Setting IsPlaying to true shows a single sprite directly, or starts the frame
 * coroutine when there are several. That coroutine keeps running while both isAutoPlay and
 * IsPlaying hold. Left clicks reach the registered listeners through Press.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.EventSystems;

namespace Saga
{
    public class EmoticonUIView : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Shared 1x1 texture created on first use by AlphaTexture and reused by every instance.
        /// </summary>
        private static Texture2D alphaTexture;
        public string imageFilename;
        public List<Sprite> sprites;
        public float framesPerSeconds = 10.0f;
        public bool isAutoPlay = true;
        /// <summary>
        /// When set, loading starts playback at a random frame.
        /// </summary>
        public bool isSyncPlay = false;

        /// <summary>
        /// Click listeners run in registration order; AddClickListener refuses nulls and
        /// duplicates.
        /// </summary>
        private List<Action<EmoticonUIView>> OnClickEvent = new List<Action<EmoticonUIView>>();

        private int currentFrame;
        private bool isPlaying = true;
        private Image image;

        public int CurrentFrame
        {
            get
            {
                return currentFrame;
            }
            set
            {
                // Values are clamped to 0..Count, and Count wraps to 0. With four sprites, frame 3
                // plus one gives 4, stored as 0, so playback loops.
                currentFrame = Mathf.Clamp(value, 0, sprites.Count);
                if (currentFrame >= sprites.Count)
                {
                    currentFrame = 0;
                }
            }
        }

        public bool IsPlaying
        {
            get
            {
                return isPlaying;
            }
            set
            {
                isPlaying = value;
                // Each assignment of true acts again, whether it comes from the loader or
                // OnEnable. Assigning false only makes a running loop exit at its next check.
                if (isPlaying && sprites != null)
                {
                    if (sprites.Count == 1)
                    {
                        image.sprite = sprites[0];
                    }
                    else if (sprites.Count > 1)
                    {
                        StartCoroutine(PlayAnimation());
                    }
                }
            }
        }
        public RectTransform ImageRectTransform
        {
            get
            {
                return image.rectTransform;
            }
        }

        public Texture ImageMainTexture
        {
            get
            {
                // Falls back to AlphaTexture when the Image has no texture, so this getter does
                // not return null.
                return image.mainTexture == null ? AlphaTexture : image.mainTexture;
            }
        }
        public static Texture2D AlphaTexture
        {
            get
            {
                if (alphaTexture == null)
                {
                    alphaTexture = new Texture2D(1, 1);
                    alphaTexture.SetPixel(1, 1, new Color(0.0f, 0.0f, 0.0f, 0.0f));
                    alphaTexture.Apply();
                }
                return alphaTexture;
            }
        }

        void Awake()
        {
            // Every other member reads this Image, so it must sit on the same GameObject.
            image = GetComponent<Image>();
        }

        void Start()
        {
            if (sprites == null || sprites.Count == 0)
            {
                StartCoroutine("LoadEmoticonSprites");
            }
        }

        IEnumerator LoadEmoticonSprites()
        {
            if (sprites == null || sprites.Count < 1)
            {
                if (sprites == null)
                {
                    sprites = new List<Sprite>();
                }

                // Loads every sprite under imageFilename in Resources; an empty result leaves
                // nothing to play.
                var sourceSprites = Resources.LoadAll<Sprite>(imageFilename);
                sprites.AddRange(sourceSprites);
            }

            yield return sprites;

            if (sprites != null && sprites.Count > 0 && isSyncPlay)
            {
                currentFrame = UnityEngine.Random.Range(0, sprites.Count);
            }

            // isPlaying starts true, so loading ends by starting playback unless it was switched
            // off before then.
            if (IsPlaying)
            {
                IsPlaying = true;
            }
        }

        void OnEnable()
        {
            // Unity stops coroutines when the object is disabled, so re-enabling it restarts
            // playback here.
            if (IsPlaying)
            {
                IsPlaying = true;
            }
        }


        // エモーティコン押下処理
        public void AddClickListener(System.Action<EmoticonUIView> _action)
        {
            if (_action != null && !OnClickEvent.Contains(_action))
            {
                OnClickEvent.Add(_action);
            }
        }

        // エモーティコン押下処理
        public void RemoveClickListener(System.Action<EmoticonUIView> _action)
        {
            if (_action != null && OnClickEvent.Contains(_action))
            {
                OnClickEvent.Remove(_action);
            }
        }

        // エモーティコン押下処理
        private void Press()
        {
            // Clicks are ignored while the Image component is inactive or disabled.
            if (!image.IsActive())
            {
                return;
            }

            for (int i = 0; i < OnClickEvent.Count; i++)
            {
                var action = OnClickEvent[i];
                if (action != null)
                {
                    action(this);
                }
            }
        }

        IEnumerator PlayAnimation()
        {
            while (isAutoPlay && IsPlaying)
            {
                // The frame advances before it is drawn, so the first sprite shown is the one
                // after currentFrame.
                CurrentFrame++;
                image.sprite = sprites[CurrentFrame];
                // At the default 10 frames per second, each sprite stays on screen for 0.1 s.
                yield return new WaitForSeconds(1 / framesPerSeconds);
            }
        }

        public void ChangePlaying(int _frame)
        {
            // Out-of-range frames are ignored. A valid frame stops playback and pins that sprite.
            if (_frame >= 0 && _frame < sprites.Count)
            {
                IsPlaying = false;
                image.sprite = sprites[_frame];
            }
        }

        void OnDestroy()
        {
            IsPlaying = false;
        }

        public void OnPointerClick(PointerEventData _eventData)
        {
            // Only the left mouse button presses the emoticon.
            if (_eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            Press();
        }
    } // ! EmoticonUIView
} // namespace Saga
