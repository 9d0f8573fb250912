/*
 * Plays a looping sprite animation. Once more than frameSwapInterval seconds of Time.fixedTime
 * have passed, Update shows the next sprite from hurricaneFrames on the attached SpriteRenderer
 * and wraps back to the first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Hurricane
{
    public class HurricaneAni : MonoBehaviour
    {
        public List<Sprite> hurricaneFrames;

        private SpriteRenderer spriteRenderer;
        private float frameSwapInterval = 0.06f;

        private float frameSwapStartTime;
        private int frameIndex = 0;

        private void Awake()
        {
            spriteRenderer = this.GetComponent<SpriteRenderer>();
            frameSwapStartTime = Time.fixedTime;
        }

        private void Update()
        {
            if (Time.fixedTime - frameSwapStartTime > frameSwapInterval)
            {
                spriteRenderer.sprite = hurricaneFrames[frameIndex++];
                // This wraps after the last sprite, so with 4 frames the order is 0, 1, 2, 3, 0.
                // hurricaneFrames must hold at least one sprite.
                if (frameIndex == hurricaneFrames.Count)
                {
                    frameIndex = 0;
                }

                frameSwapStartTime = Time.fixedTime;
            }
        }
    }
}
