/*
 * Drives one item of a horizontal scroll list. The item sits at index times step on local x. Two
 * tweens, advanced in Update, animate its uniform scale and its movement along an axis chosen for
 * each animation. Focus enlarges the item and moves it to a forward z, UnFocus returns it in half
 * the time, and PlayAppearance slides it in from an edge of a visible zone or out past one. Init
 * must run first, because it caches the transform, the base scale and the tweens that the other
 * methods use.
 */
namespace ElriNex.Scroll
{
  using ElriNex.Tweens;
  using UnityEngine;
  
  public class ScrollChild : MonoBehaviour
  {
    #region Constants and static fields
    
    private const float FRONT = -0.2f;
    #endregion
    
    #region Fields
    private int index;
    
    private float step;
    
    private float scaleTweenTime;
    
    private float scaleFactor;
    
    private Tween scaleTween;
    
    private Tween moveTween;
    
    private Vector3 movementAxis;
    
    private Vector3 startScale;
    
    private Transform tf;
    #endregion
    
    #region Methods
    
    public void Init(int index, float step, float scaleFactor, float scaleTweenTime)
    {
      this.tf = this.transform;
      // The scale cached here is the baseline that Focus and UnFocus both scale from.
      this.startScale = this.tf.localScale;
      this.index = index;
      this.step = step;
      this.RestorePosition();
      this.scaleFactor = scaleFactor;
      this.scaleTweenTime = scaleTweenTime;
      // Tweens are created only once, so calling Init again keeps the existing ones.
      if (this.scaleTween == null)
      {
        this.scaleTween = new Tween(true);
      }
      if (this.moveTween == null)
      {
        this.moveTween = new Tween(true);
      }
    }
    
    public void RestorePosition()
    {
      this.tf.localPosition = Vector3.right * this.index * this.step;
    }
    
    private void Update()
    {
      if (this.scaleTween != null && this.scaleTween.playing)
      {
        this.scaleTween.Update();
        // Only the tween's single value is applied, to all three axes.
        this.tf.localScale = Vector3.one * this.scaleTween.currentValue;
      }
      if (this.moveTween != null && this.moveTween.playing)
      {
        // The value that the move tween's Update returns is added along whichever axis the last
        // animation chose.
        this.tf.position += this.movementAxis * this.moveTween.Update();
      }
    }
    
    public void Focus(bool animated = true)
    {
      this.scaleTween.Stop();
      this.moveTween.Stop();
      if (animated)
      {
        // An animated focus starts at half the focused scale. With base scale 1 and factor 2 the
        // item jumps to 1 and grows to 2 while z eases to FRONT.
        this.tf.localScale = this.startScale * this.scaleFactor * 0.5f;
        this.scaleTween.Start(this.tf.localScale.x, this.startScale.x * this.scaleFactor, this.scaleTweenTime, EaseTypes.EaseOutCubic);
        this.moveTween.Start(this.tf.localPosition.z, FRONT, this.scaleTweenTime, EaseTypes.EaseOutCubic);
        this.movementAxis = Vector3.forward;
      }
      else
      {
        this.tf.localScale = this.startScale * this.scaleFactor;
        // Adding the difference to FRONT changes only z and keeps x and y.
        this.tf.localPosition += Vector3.forward * (FRONT - this.tf.localPosition.z);
      }
    }
    
    public void UnFocus(bool animated = true)
    {
      this.scaleTween.Stop();
      this.moveTween.Stop();
      if (!animated)
      {
        this.tf.localScale = this.startScale;
        this.tf.localPosition -= Vector3.forward * this.tf.localPosition.z;
        return;
      }
      this.scaleTween.Start(this.tf.localScale.x, this.startScale.x, this.scaleTweenTime * 0.5f, EaseTypes.EaseOutCubic);
      this.moveTween.Start(this.tf.localPosition.z, 0f, this.scaleTweenTime * 0.5f, EaseTypes.EaseOutCubic);
      this.movementAxis = Vector3.forward;
    }
    
    public void PlayAppearance(bool appear, float visibleZone, bool left, float appearanceTime)
    {
      // Appearance moves along x, while Focus and UnFocus move along z.
      this.movementAxis = Vector3.right;
      if (this.moveTween == null)
      {
        this.moveTween = new Tween(true);
      }
      else
      {
        this.moveTween.Stop();
      }
      float addValue = 0f;
      if (appear)
      {
        float trueStartPos = this.index * this.step;
        // The start point is half the zone plus the item's width away from the centre. With zone
        // 10 and scale 1 that is x = ±5.5, and addValue is the distance back to the item's home
        // slot.
        float centerZone = (visibleZone + this.tf.localScale.x) / 2f;
        Vector3 newStartPoint = this.tf.position;
        newStartPoint.x = left ? -centerZone : centerZone;
        this.tf.position = newStartPoint;
        addValue = trueStartPos - this.tf.localPosition.x;
      }
      else
      {
        // The exit target lies one item width past the zone edge. With zone 10 and scale 1,
        // leaving left from x = -2 gives -6 - (-2) = -4.
        addValue = left ? -visibleZone / 2f - this.tf.localScale.x : visibleZone / 2f + this.tf.localScale.x;
        addValue -= this.tf.position.x;
      }
      // Entering items ease out and leaving items ease in.
      if (appear)
      {
        this.moveTween.Start(0f, addValue, appearanceTime, EaseTypes.EaseOutQuad);
      }
      else
      {
        this.moveTween.Start(0f, addValue, appearanceTime, EaseTypes.EaseInQuad);
      }
    }
    #endregion
  }
}
