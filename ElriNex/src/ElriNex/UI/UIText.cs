/*
 * Sets a Text's font size from the height it takes on screen. That height is the Text's vertical
 * anchor span multiplied by each ancestor's span and by Screen.height. UITextManager calls Init
 * once, which passes the size to the manager's Cache, and may then call BottomAlign. Redraw
 * applies a new factor, and FixedUpdate recomputes the size each step when bestFit and
 * updateEveryFrame are both set. A positive constantFontSize with bestFit and updateEveryFrame
 * both off skips the measurement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElriNex.UI
{
public class UIText : MonoBehaviour
{
	const float FONT_FACTOR = 0.635f;
	Text text;
	bool initialized = false;
	[SerializeField] bool updateEveryFrame;

	float fontFactor;

	RectTransform rtf;

	// height on screen
	float height;
	float pixelHeight;
	int fontSize;

	[SerializeField] int constantFontSize;
	int align;

	[SerializeField] 
	bool bestFit = true;

	public void Init (UITextManager textManager, float fontFactor)
	{
		if (initialized) return;
		rtf = GetComponent<RectTransform>();
		text = GetComponent<Text>();
		// тексты в цифрах - без высчета..
		if (constantFontSize > 0 && !bestFit && !updateEveryFrame)
		{
			// pixelHeight stays 0 on this path, so a later BottomAlign moves such a text by
			// nothing.
			fontSize = constantFontSize;
			textManager.Cache(text, fontSize);
			initialized = true;
			return;
		}
		

		rtf = GetComponent<RectTransform>();
		text = GetComponent<Text>();
		if (rtf == null || text == null)
		{
			initialized = false;
			return;
		}

		this.fontFactor = fontFactor;

		text.resizeTextForBestFit = false;

		FindHeight();
		// E.g. pixelHeight 100 with factor 0.635 gives floor(63.5) = 63.
		fontSize = Mathf.FloorToInt( pixelHeight * fontFactor );
		textManager.Cache(text, fontSize);

		SetBestFitFontSize();

		initialized = true;
	}

	// высчитывает позицию текста так, чтобы его низ был на определенной позиции
	public void BottomAlign( float alignFactor )
	{
		// Moves the text down by half the offset: pixelHeight 100 and factor 1.3 give align 130
		// and a 65-unit shift. Each call shifts it again.
		align = (int)( pixelHeight * alignFactor );

		if (rtf == null) Debug.Log(name);

		rtf.anchoredPosition -= Vector2.up * align / 2f;
	}


	public void Redraw( float fontFactor )
	{
		// Texts with a fixed size keep it whatever the factor.
		if (!initialized || constantFontSize > 0) return;
		this.fontFactor = fontFactor;
		SetBestFitFontSize();
	}

	void FixedUpdate()
	{
		if (!initialized) return;
		if (bestFit && updateEveryFrame)
		{
			SetBestFitFontSize();
		}
	}

	// встановить шрифт определенного размера
	// исходя из размера элемента

	void SetBestFitFontSize()
	{
		fontSize = Mathf.FloorToInt( pixelHeight * fontFactor );
		text.fontSize = fontSize;
	}

	void FindHeight()
	{
		height = rtf.anchorMax.y - rtf.anchorMin.y;

		if (rtf.parent == null) return;

		RectTransform prevRtfParent = rtf.parent.GetComponent<RectTransform>();

		// Stops below the root, whose span is never applied, and at any ancestor whose span is
		// zero.
		while(prevRtfParent != null && prevRtfParent.parent != null)
		{

			//горизонт вертикаль минимумы
			float prevMinY = prevRtfParent.anchorMin.y;

			//горизонт вертикаль максимумы
			float prevMaxY = prevRtfParent.anchorMax.y;
			
			if (MathTools.EqualTo( (prevMaxY - prevMinY) , 0f))
				break;
			
			// значение (prevMaxY - prevMinY) фактически относится к тому, что в иерархии выше
			height *= (prevMaxY - prevMinY);


			prevRtfParent = prevRtfParent.parent.GetComponent<RectTransform>();
			
		}

		// E.g. a span of 0.5 under a parent span of 0.4 gives 0.2, which is 200 pixels on a
		// 1000-pixel screen.
		pixelHeight = Screen.height * height;
	}
}
}
