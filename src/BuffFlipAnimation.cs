/*
 * Cycles an icon image through its sprites on a timer and shows a number for the sprite currently
 * displayed. Each sprite's name keys a stacked value that AddSprite, RemoveSprite and
 * NotifyValueUpdate change. SpriteUpdate and DispString turn that value into capped, unsigned
 * label text. The label is shown only while the value is nonzero.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
    public class BuffFlipAnimation : FlipAnimation, Ailment.IAilment, NotifyHandler.INotifyListener
    {
        [SerializeField]
        Text text;

        [SerializeField]
        BattleConst.EffectParamsType effectParamsType;

        /// <summary>
        /// Values are keyed by sprite name, so sprites that share a name share one total.
        /// </summary>
        Dictionary<string, int> values = new Dictionary<string, int>();

        [SerializeField]
        bool isPercent = true;

        void Awake()
        {
            // Starting the counter at the interval makes the first Update with two or more sprites
            // advance at once, instead of waiting a full interval.
            this.counter = this.interval;
        }

        void Update()
        {
            // With zero or one sprite there is nothing to cycle, so the label is set by AddSprite,
            // RemoveSprite or NotifyValueUpdate instead.
            if (this.sprites.Count <= 1)
            {
                return;
            }

            this.counter += Time.deltaTime;
            if (this.counter >= this.interval)
            {
				this.counter = 0f;
                this.index++;
                SpriteUpdate();
            }
        }

        void SpriteUpdate()
        {
            // Wraps the index back to the first sprite after the last one, then shows the value
            // stored under the new sprite's name.
            if (this.index >= this.sprites.Count)
            {
                this.index = 0;
            }
            this.image.sprite = sprites[this.index];

            string key = image.sprite.name;

            if(values.ContainsKey(key) && values[key] != 0)
            {
                text.gameObject.SetActive(true);
                DispString(values[key]);
            }else{
                if(this.text != null)text.gameObject.SetActive(false);
            }
        }

        public void AddSprite(Sprite _image, int _value)
        {
            if(values.ContainsKey(_image.name))
            {
                values[_image.name] += _value;
            }else{
                AddSprite(_image);
                values.Add(_image.name,_value);
            }

            // The label is only written directly when one entry exists; with several, the flip
            // cycle picks the value to show.
            if(values.Count <= 1 && values[_image.name] != 0)DispString(values[_image.name]);
        }

        public void RemoveSprite(Sprite _image,int _value)
        {
            if(values.ContainsKey(_image.name))
            {
                values[_image.name] -= _value;
                // An entry is dropped only when its total lands exactly on zero; a total that
                // passes below zero is kept.
                if(values[_image.name] == 0)
                {
                    RemoveSprite(_image);
                    values.Remove(_image.name);

                    if(this.sprites.Count <= 0)
                    {
                        text.gameObject.SetActive(false);
                        return;
                    }

                    SpriteUpdate();
                }else{ 
                    if(values.Count == 1)DispString(values[_image.name]);
                }
            }
        }

        void DispString(int _value)
        {
            // Clamping example: a TEMPORARY value of -70 becomes -50 and shows as "50%", while
            // PASSIVE only caps the upper side, so -70 stays -70.
            if(effectParamsType == BattleConst.EffectParamsType.PASSIVE && _value > 50)
            {
                _value = 50;
            }

            if(effectParamsType == BattleConst.EffectParamsType.TEMPORARY)
            {
                if(_value > 50)
                {
                    _value = 50;
                }else if(_value < -50)
                {
                    _value = -50;
                }
            }

            if(text == null)return;
            
            if(_value != 0)
            {
                // Removing the minus sign displays magnitude only, so any sign must come from the
                // sprite itself.
                text.text = _value.ToString().Replace("-", string.Empty);
                if(isPercent)text.text += "%";
            }

            text.gameObject.SetActive(!(_value == 0));
        }

        public void NotifyValueUpdate(int _id,int _value)
        {
            string key = "icon_status_" + _id.ToInt();
            int value = 0;
            if(values.ContainsKey(key + "_u"))
            {
                // Unlike AddSprite, this overwrites the stored value rather than adding to it.
                // When both the up and down keys exist, each receives the same new value.
                values[key + "_u"] = _value;
                value = values[key + "_u"];
            }

            if(values.ContainsKey(key + "_d"))
            {
                values[key + "_d"] = _value;
                value = values[key + "_d"];
            }

            if(value != 0 && values.Count ==1)DispString(value);
        }
    }
}
