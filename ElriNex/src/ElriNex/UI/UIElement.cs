using UnityEngine;

namespace ElriNex.UI
{
/// <summary>
/// Panel that parks off screen on the chosen side and is slid in or out by a 0 to 1 value from its
/// screen.
/// </summary>
public class UIElement : MonoBehaviour
{
	enum HideDirection
	{
		Left,
		Right,
		Up,
		Down
	};
	
	[SerializeField] HideDirection hideDirection;
	
	RectTransform rtf;
	
	float width, height;

	//горизонт вертикаль максимумы - чтоб засечь что элемент полностью появился - и ставит флаг видимости
	float minX, minY, maxX, maxY;

	//координаты растянутого на весь экран элемента ( unit * 2 (относительно центра) * 0.0.5 (для пропорции к половине экрана)
	Vector2 onScreenPos;

	Vector2 outOffScreenPos;



	bool initialized;

	Vector2 startPos;

	Vector2 animDirection;

	public UIElement()
	{

	}
	
	void Init()
	{
		rtf = GetComponent<RectTransform>();

		minX = rtf.anchorMin.x * Screen.width;
		minY = rtf.anchorMin.y * Screen.height;
		maxX = rtf.anchorMax.x * Screen.width;
		maxY = rtf.anchorMax.y * Screen.height;

		width = maxX - minX;
		height = maxY - minY;

		//положение центровой UIShowInfoElement на экране.
		onScreenPos = new Vector2(0f, 0f);

		//рассчитвваем положение панели за пределами экрана-основываясь на размеры экрана и панели.
		switch (hideDirection)
		{
			case HideDirection.Left:
				// Shifts left by the anchor's right edge in pixels so the whole panel leaves the
				// screen.
				outOffScreenPos = new Vector2(-maxX, 0f);
				break;

			case HideDirection.Right:
				// Shifts right by the distance from the left anchor to the screen edge.
				outOffScreenPos = new Vector2(Screen.width - minX, 0f);
				break;

			case HideDirection.Up:
				outOffScreenPos = new Vector2(0f, Screen.height - minY);
				break;

			case HideDirection.Down:
				outOffScreenPos = new Vector2(0f, -maxY);
				break;
		}

		rtf.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		rtf.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

		//сразу мигом выезжаем за экран
		rtf.anchoredPosition = outOffScreenPos;

		initialized = true;
	}

	public void UpdateAnimation(float currentValue)
	{
		// Linear blend: 0 keeps startPos and 1 reaches the target.
		rtf.anchoredPosition = startPos + currentValue * animDirection;
	}

	public void Show(float animationTime = 0f)
	{
		if (!initialized)
		{
			Init();
		}
		
		// A zero time places the element immediately; otherwise it only records the path for
		// UpdateAnimation.
		if (MathTools.EqualTo(animationTime, 0f))
		{
			rtf.anchoredPosition = onScreenPos;
		}
		else
		{
			startPos = rtf.anchoredPosition;
			animDirection = onScreenPos - startPos;
		}
	}

	public void Hide(float animationTime = 0f)
	{		
		if (!initialized)
		{
			Init();
		}

		if (MathTools.EqualTo(animationTime, 0f))
		{
			rtf.anchoredPosition = outOffScreenPos;
		}
		else
		{
			startPos = rtf.anchoredPosition;
			animDirection = outOffScreenPos - startPos;
		}
	}
}
}
