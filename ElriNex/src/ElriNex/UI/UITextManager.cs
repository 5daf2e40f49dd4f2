/*
 * Gathers every UIText below this object, inactive ones included, and sizes them all from one
 * shared fontFactor. Start must create cachedFontSizes before the Init calls, because each UIText
 * calls back into Cache. Cache gives the text the shared staticFont. For each size not seen
 * before, it starts a coroutine that asks the font to render the glyph set one character per
 * frame. FixedUpdate compares fontFactor with the last applied value and redraws every text when
 * it changes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ElriNex.UI
{
public class UITextManager : MonoBehaviour
{
    [SerializeField, Range(0.5f, 1f)]
    float fontFactor = FONT_FACTOR;

    const float FONT_FACTOR = 0.635f;

    [SerializeField, Range(0.5f, 2f)]
    float bottomAlignFactor = BOTTOM_ALIGN_FACTOR;

    const float BOTTOM_ALIGN_FACTOR = 1.3f;

    [SerializeField] Font staticFont;

    // выравнить текст по нижнему краю - подбирать размер так, чтобы было равно
    [SerializeField] bool bottomAlign;

    float prevFontFactor;

    List<int> cachedFontSizes;

    UIText[] allTexts;
    int textsCount;

    const string cacheStr = "1234567890QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm";

    public void Cache(Text text, int fontSize)
    {
        // Without a staticFont, texts keep their own font and nothing is cached.
        if (staticFont == null || text == null) return;

        if (!cachedFontSizes.Contains(fontSize))
        {
            cachedFontSizes.Add(fontSize);

            StartCoroutine(PrecacheFontGlyphs(staticFont, fontSize, FontStyle.Normal, cacheStr));
        }

        text.font = staticFont;
    }

    IEnumerator PrecacheFontGlyphs(Font theFont, int fontSize, FontStyle style, string glyphs)
    {
        for (int i = 0; i < glyphs.Length; i++)
        {
            // Each character is requested on its own, with a yield between requests, so the work
            // is split across frames.
            theFont.RequestCharactersInTexture(glyphs[i].ToString(), fontSize, style);
            // new texture may be created here
            yield return null;
        }

    }


    void FixedUpdate()
    {
        if (!MathTools.EqualTo(prevFontFactor, fontFactor))
        {
            prevFontFactor = fontFactor;
            for (int i = 0; i < textsCount; i++)
            {
                allTexts[i].Redraw(fontFactor);
            }
        }
    }

    void Start()
    {
        prevFontFactor = fontFactor;
        cachedFontSizes = new List<int>();

        allTexts = GetComponentsInChildren<UIText>(true);
        textsCount = allTexts.Length;
        for (int i = 0; i < textsCount; i++ )
        {
            allTexts[i].Init(this, fontFactor);
			// Runs after Init, so BottomAlign uses the pixelHeight that Init measured.
			if (bottomAlign)
			{
				allTexts[i].BottomAlign(bottomAlignFactor);
			}
        }
    }
}
}
