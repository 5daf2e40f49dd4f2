/*
 * Shows one hero's health and mana as bars scaled in X, and dims the laser and turret buttons
 * while mana is below their cost. StartHud must be called first to record the hero, the maximum
 * values and costs from Balance, and the bars' initial scales; UpdateHud then redraws each frame.
 * Button handling is enabled only if both button images are assigned. Free restores the buttons to
 * white and interactable.
 */
using Characters.Hero;
using UnityEngine;
using UnityEngine.UI;

public class HeroHud : MonoBehaviour
{
	/// <summary>
	/// Full bar X scale at maximum health; e.g. health 50 of 100 gives 3.75.
	/// </summary>
	private const float HEALTH_BAR_LENGTH = 7.5f;
	private const float MANA_BAR_LENGTH = 5.6f;

	private Hero hero;

	private float maxHealth;
	private float maxMana;

	[SerializeField]
	protected Transform healthBarTransform;

	[SerializeField]
	protected Transform manaBarTransform;

	[SerializeField]
	protected Image laserButtonImage;
	[SerializeField]
	protected Image turretButtonImage;

	[SerializeField]
	protected Button laserButton;
	[SerializeField]
	protected Button turretButton;

	/// <summary>
	/// Cached so colors and interactability change only when a cost threshold is crossed, not on
	/// every frame.
	/// </summary>
	private bool laserButtonActive;
	private bool turretButtonActive;
	private float laserCost;
	private float turretCost;

	private bool buttonsEnabled;

	private Vector3 healthBarScale;
	private Vector3 manaBarScale;

	private Color disabledButtonColor;

	public void StartHud(Hero hero)
	{
		this.hero = hero;
		healthBarScale = healthBarTransform.localScale;
		manaBarScale = manaBarTransform.localScale;
		Balance balance = Balance.Instance;
		maxHealth = balance.heroHealth;
		maxMana = balance.heroMaxMana;
		laserCost = balance.laserTurretCost;
		turretCost = balance.shootingTurretCost;
		if (laserButtonImage != null && turretButtonImage != null)
		{
			buttonsEnabled = true;
			laserButtonImage.color = Color.white;
			turretButtonImage.color = Color.white;
			laserButtonActive = true;
			turretButtonActive = true;
			// Disabled buttons keep their color at half alpha.
			disabledButtonColor = new Color (1.0f, 1.0f, 1.0f, 0.5f);
		}
		else
		{
			buttonsEnabled = false;
		}
	}

	public void UpdateHud()
	{
		if (hero == null)
		{
			return;
		}
		if (hero.Health > 0.0f)
		{
			healthBarScale.x = HEALTH_BAR_LENGTH * (hero.Health / maxHealth);
		}
		else
		{
			healthBarScale.x = 0.0f;
			// When health reaches zero the whole HUD object hides itself.
			gameObject.SetActive (false);
		}
		healthBarTransform.localScale = healthBarScale;
		if (hero.Mana > 0.0f)
		{
			manaBarScale.x = MANA_BAR_LENGTH * (hero.Mana / maxMana);
		}
		else
		{
			manaBarScale.x = 0.0f;
		}
		manaBarTransform.localScale = manaBarScale;
		if (buttonsEnabled)
		{
			CheckButtons ();
		}
	}

	public void Free()
	{
		if (laserButtonImage != null)
		{
			laserButtonImage.color = Color.white;
			laserButton.interactable = true;
		}
		if (turretButtonImage != null)
		{
			turretButtonImage.color = Color.white;
			turretButton.interactable = true;
		}
	}

	private void CheckButtons()
	{
		// Each button changes only when its flag disagrees with what mana can pay for; e.g. with
		// cost 30, mana 29 disables it and mana 30 re-enables it.
		if (laserButtonActive && hero.Mana < laserCost)
		{
			laserButtonImage.color = disabledButtonColor;
			laserButtonActive = false;
			laserButton.interactable = false;
		}
		else if (!laserButtonActive && hero.Mana >= laserCost)
		{
			laserButtonImage.color = Color.white;
			laserButtonActive = true;
			laserButton.interactable = true;
		}
		if (turretButtonActive && hero.Mana < turretCost)
		{
			turretButtonImage.color = disabledButtonColor;
			turretButtonActive = false;
			turretButton.interactable = false;
		}
		else if (!turretButtonActive && hero.Mana >= turretCost)
		{
			turretButtonImage.color = Color.white;
			turretButtonActive = true;
			turretButton.interactable = true;
		}
	}
}
