/*
 * Answers two map queries from an earth texture: whether a world position lies over water, through
 * a per-pixel bit mask built from the texture's alpha channel, and a height value read from the
 * texture's red channel. Both queries shift coordinates by 0.5, so a map centred on the origin
 * lands on texture coordinates 0 to 1. Anything outside that range counts as land, or as height 0.
 * The mask must come from LoadWaterMask on a texture with the stored width and height, because
 * ContainsWater indexes it row by row with those dimensions.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Map
{
    public class MapHelper
    {
        private const string WaterMaskFilePath = "WMSK/Textures/EarthScenicPlusMap8k";
        private const string WaterMaskFilePathGlobalWarming = "WMSK/Textures/EarthScenicPlusMap8kGlobalWarming";

        private readonly Texture2D _waterTexture;

        // true if the pos does contain water
        private BitArray _earthWaterMask;
        /// <summary>
        /// Alpha below this marks water, so alpha 10 is water and alpha 16 is land.
        /// </summary>
        private readonly byte _waterMaskLevel = 16; // 0~255
        private readonly Matrix4x4 _worldToLocalMatrix;
        private readonly int _earthTextureWidth;
        private readonly int _earthTextureHeight;

        private bool ContainsWater(Vector3 pos)
        {                        
            Vector4 uv = _worldToLocalMatrix * pos;
            uv.x += 0.5f;
            uv.y += 0.5f;
            if (uv.x < 0 || uv.x >= 1 || uv.y < 0 || uv.y >= 1)
                return false;

            // Row-major index into the mask. With width 4 and height 2, uv (0.6, 0.7) gives row 1,
            // so 1 × 4 = 4, plus column 2, which is index 6.
            int vIdx = (int) (uv.y * _earthTextureHeight) * _earthTextureWidth;
            int hIdx = (int) (uv.x * _earthTextureWidth);
            return _earthWaterMask[vIdx + hIdx];
        }

        public bool CalculateIsOverLand(Vector3 positon)
        {
            return !ContainsWater(positon);
        }

        /// <summary>
        /// Unlike ContainsWater, the position is not transformed by the world-to-local matrix; it
        /// must already be in map-local units.
        /// </summary>
        public float CalculateHeight(Vector2 position)
        {
            position.x += 0.5f;
            position.y += 0.5f;

            // check position is in bounds
            if (position.x < 0 || position.x >= 1 || position.y < 0 || position.y >= 1)
                return 0;

            // get x and y map position
            int x = (int) (_earthTextureWidth * position.x);
            int y = (int) (_earthTextureHeight * position.y);

            // get colour of map
            return _waterTexture.GetPixel(x, y).r;
        }

        private void LoadWaterMask()
        {
            var wmColor = _waterTexture.GetPixels32();
            int len = wmColor.Length;
            _earthWaterMask = new BitArray(len);
            for (var i = 0; i < len; i++)
            {
                // Unity's GetPixels32 returns pixels row by row from the bottom, which matches the
                // row-major indexing in ContainsWater.
                _earthWaterMask[i] = wmColor[i].a < _waterMaskLevel;
            }
        }
    }
}
