/*
 * Shows and hides a screen made of its direct child UIElement components. It does this either at
 * once or through one 0-to-1 tween, whose value UpdateScreen hands to every element. Show and Hide
 * initialise lazily, stop any running tween and start a new one. Showing eases out after a delay;
 * hiding eases in for a shorter time. When the hide tween completes, the screen is marked inactive
 * and its GameObject deactivated. The tween only advances when UpdateScreen is called from
 * outside, and a zero animationTime makes every request instant.
 */
using UnityEngine;
using ElriNex.Tweens;
using System.Collections.Generic;
using System;
 

namespace ElriNex.UI
{
public class UIScreenBase : MonoBehaviour
{
	/// <summary>
	/// Scales both timings: with animationTime 0.4 a show waits 0.2 s and then runs 0.4 s, while a
	/// hide runs 0.2 s.
	/// </summary>
	const float HIDE_FACTOR = 0.5f;
	protected List<UIElement> uiElements;
	int childCount;
	Tween tween;

	[Range(0f, 1f), SerializeField] float animationTime;
	public float AnimationTime
	{
		get
		{
			return animationTime;
		}
		set
		{
			animationTime = value;
		}
	}
	

	bool initialized;
	/// <summary>
	/// A repeat run clears the list first, so elements are not added twice. Disabled UIElements and
	/// deeper descendants are skipped.
	/// </summary>
	protected virtual void Init()
	{

		childCount = transform.childCount;

		if (uiElements == null)
		{
			uiElements = new List<UIElement>();
		}
		else
		{
			while (uiElements.Count != 0)
				uiElements.RemoveAt(0);
		}

		UIElement uiElement;
		for (int i = 0; i < childCount; i++ )
		{
			uiElement = transform.GetChild(i).GetComponent<UIElement>();
			if ((uiElement != null) && uiElement.enabled)
			{
				uiElements.Add(uiElement);
			}
		}

		// From here on childCount is the number of collected elements, and every loop uses it as
		// its bound.
		childCount = uiElements.Count;

		initialized = true;
	}

	bool isActive;
	// set while an animated hide runs, when isActive is still true
	bool hiding;
	public bool IsActive
	{
		get
		{
			return isActive;
		}
	}

	public virtual void Restart()
	{
	}

	public virtual void UpdateScreen()
	{
		if (!isActive) return;
		if (childCount == 0) return;
		// обновляем анимации элементов
		if (!MathTools.EqualTo(animationTime, 0f) && ( tween != null ) && tween.playing)
		{
			// Advances currentValue, the 0..1 progress that each element scales its path by.
			tween.Update();
			for (int e = 0; e < childCount; e++)
			{
				uiElements[e].UpdateAnimation(tween.currentValue);
			}
		}
		
	}

	public virtual void Show (bool animated = true)
	{
		//создаем - если надо
		if (!initialized)
		{
			Init();
		}
		
		if( MathTools.EqualTo(animationTime, 0f) )
			animated = false;


		if (childCount == 0 )
		{
			return;
		}


		
		if (tween != null)
			tween.Stop();

		//показываем. помечаем
		isActive = true;
		hiding = false;

		if (!animated)
		{//без анимации - сразу все в лист экрана
			for (int e = 0; e < childCount; e++)
			{
				uiElements[e].Show();
			}
		}
		else
		{//иначе - по одному, создавая твин и задавая время появления

			if (animationTime >= 0.0001f)
			{
				if (tween == null)
				{
					// Built with false so that PauseAll and ContinueAll leave this tween alone.
					tween = new Tween(false);
				}
				tween.Start(0f, 1f, animationTime, EaseTypes.EaseOutCubic, animationTime * HIDE_FACTOR);
			}

			for (int e = 0; e < childCount; e++)
			{
				uiElements[e].Show(animationTime);
			}
		}
		
	}

	public virtual void Hide(bool animated = true)
	{
		//создаем - если надо
		if (!initialized)
		{
			Init();
		}

		if (MathTools.EqualTo(animationTime, 0f))
			animated = false;


		if (childCount == 0)
		{
			return;
		}


		if (tween != null)
			tween.Stop();


		if (!animated)
		{//без анимации - сразу все в лист экрана

			for (int e = 0; e < childCount; e++)
			{
				uiElements[e].Hide();
			}

			// Only the instant path clears isActive here; the animated path leaves that to
			// OnHided.
			isActive = false;
		}
		else
		{//иначе - по одному, создавая твин и задавая время появления
			if (animationTime >= 0.0001f)
			{
				if (tween == null)
				{
					tween = new Tween(false);
				}
				tween.Start(0f, 1f, animationTime * HIDE_FACTOR, EaseTypes.EaseInCubic, 0f, OnHided);
				// Marks an animated hide in progress, so Switch(true) can still show the screen
				// before OnHided runs.
				hiding = true;
			}
			
			for (int e = 0; e < childCount; e++)
			{
				uiElements[e].Hide(animationTime);
			}
		}		
	}

	public virtual void Switch(bool enable, bool animated = true)
	{
		// Showing is allowed while a hide animates, because isActive stays true until the hide
		// tween finishes. Show stops that tween, so OnHided then never fires.
		if (enable && (!isActive || hiding))
		{
			gameObject.SetActive(true);
			Show(animated);

		}
		
		else if ( !enable && isActive )
		{
			Hide(animated);
		}
	}

	void OnHided()
	{
		isActive = false;
		gameObject.SetActive(false);
	}
}
}
