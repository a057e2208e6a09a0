/*
 * Plays the gacha knife sound effect once, on the first frame this object's world height is below
 * 1.0; calling Reset arms it again for the next drop.
 */
using UnityEngine;

namespace Saga
{
    public class KnifeAnimationEvent : MonoBehaviour
    {
        static float SE_PLAY_HEIGHT = 1.0f;
        private bool seEnable = true;

        public void Reset()
        {
            seEnable = true;
        }

        private void Update()
        {
            if (seEnable)
            {
                if(this.gameObject.transform.position.y < SE_PLAY_HEIGHT)
                {
                    SoundPlayer.Instance.PlaySE(SoundPlayer.SE.GACHA_KNIFE, this.gameObject);
                    seEnable = false;
                }
            }
        }
    }
}
