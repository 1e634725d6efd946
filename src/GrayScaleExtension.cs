using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swaps an image between its own sprite and a grayscale copy made once by InitGrayScale.
/// </summary>
public static class GrayScaleExtension
{
    static Dictionary<Image, Sprite[]> dictSprites = new Dictionary<Image, Sprite[]>();

    public static void InitGrayScale(Image img)
    {
        dictSprites[img] = new Sprite[] { img.sprite, GameManager.ConvertSpriteToGrayscale(img.sprite) };
    }

    public static void SetGrayScale(Image img, bool isGray)
    {
        if (!dictSprites.ContainsKey(img))
        {
            return;
        }
        img.sprite = dictSprites[img][isGray ? 1 : 0];
    }
}
