/*
 * Animates an Image by cycling its sprite through a list of frames, moving to the next frame once
 * more than 0.05 seconds of fixed time have passed since the last swap and wrapping to the first
 * frame after the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Ads
{
    public class AnimatingHurricane : MonoBehaviour
    {
        public List<Sprite> hurricaneFrames;
        private Image imageComponent;

        float frameSwapStartTime;
        private float frameSwapInterval = 0.05f;

        int frameIndex = 0;

        // Start is called before the first frame update
        void Start()
        {
            imageComponent = this.GetComponent<Image>();
            frameSwapStartTime = Time.fixedTime;
        }

        // Update is called once per frame
        void Update()
        {
            if (Time.fixedTime - frameSwapStartTime > frameSwapInterval)
            {
                // The list must hold at least one sprite, because the post-increment shows the
                // current frame and then advances the index.
                imageComponent.sprite = hurricaneFrames[frameIndex++];

                if (frameIndex == hurricaneFrames.Count)
                {
                    frameIndex = 0;
                }

                frameSwapStartTime = Time.fixedTime;
            }
        }
    }
}
