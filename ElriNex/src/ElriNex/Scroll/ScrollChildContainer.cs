/*
 * Turns the child transforms into a horizontal row of ScrollChild items spaced childStep apart,
 * and keeps the child nearest the origin focused. Start sets up the base container with scroll
 * bounds. Each Update runs the base update, then re-checks focus. When another child comes closer
 * to the origin than the focused child's row slot, the row is restored, the old child is
 * unfocused, and the new one is focused and pinned at x = 0. OpenOnPos jumps straight to an index,
 * and OpenOnPos and HideList slide in or out the children inside the visible zone.
 */
namespace ElriNex.Scroll
{
  using System.Collections.Generic;
  using UnityEngine;
  
  public class ScrollChildContainer : ScrollContainerBase
  {
    #region Fields
    [SerializeField]
    private float childStep = 1f;
    
    [Range(1f, 5f)]
    [SerializeField]
    private float scaleFactor = 1f;
    
    [Range(0.01f, 1f)]
    [SerializeField]
    private float scaleTweenTime = 0.01f;
    
    private List<ScrollChild> childs;
    
    private int childCount;
    
    private int focusedChild;
    
    private Vector2 focusedPos;
    
    private Vector2 center;
    #endregion
    
    #region Public properties
    
    public int FocusedChild
    {
      get
      {
        return this.focusedChild;
      }
    }
    
    public float ScaleFactor
    {
      get
      {
        return this.scaleFactor;
      }
      set
      {
        this.scaleFactor = value;
      }
    }
    
    public float ChildStep
    {
      get
      {
        return this.childStep;
      }
      set
      {
        this.childStep = value;
      }
    }
    #endregion
    #region Methods
    
    public override void Restart()
    {
      base.Restart();
      // Clearing the flag lets Start rerun its whole setup.
      this.started = false;
      this.Start();
    }
    
    private void Start()
    {
      if (this.started)
      {
        return;
      }
      this.StartContainer();
      // The bounds let the row scroll from the first child to the last: 5 children with step 1
      // give minX -4 and maxX 0.
      this.minX = -(this.transform.childCount - 1) * this.childStep;
      this.maxX = 0f;
      this.InitChilds();
      if (this.childCount > 0)
      {
        this.center = Vector2.zero;
        // -1 marks that no child is focused, so the next FocusOnChild picks one.
        this.focusedChild = -1;
      }
      this.started = true;
    }
    
    private void InitChilds()
    {
      if (this.tf.childCount == 0)
      {
        Debug.LogError("No children in child scroll container");
        return;
      }
      if (this.childs == null)
      {
        this.childs = new List<ScrollChild>();
      }
      // The list is filled once, reusing a ScrollChild already on a child or adding one. Later
      // calls only re-run Init, which returns each child to its slot.
      if (this.childs.Count == 0 && this.tf.childCount > 0)
      {
        this.childCount = this.tf.childCount;
        for (int i = 0; i < this.childCount; i++)
        {
          GameObject obj = this.tf.GetChild(i).gameObject;
          if (obj.GetComponent<ScrollChild>() != null)
          {
            this.childs.Add(obj.GetComponent<ScrollChild>());
          }
          else
          {
            this.childs.Add(obj.AddComponent<ScrollChild>());
          }
        }
      }
      for (int j = 0; j < this.childCount; j++)
      {
        this.childs[j].Init(j, this.childStep, this.scaleFactor, this.scaleTweenTime);
      }
    }
    
    private void RestorePositions()
    {
      for (int i = 0; i < this.childCount; i++)
      {
        this.childs[i].RestorePosition();
      }
    }
    
    private void Update()
    {
      this.UpdateContainer();
      this.FocusOnChild(true);
    }
    
    private void FocusOnChild(bool animated = false)
    {
      if (this.childCount == 0)
      {
        return;
      }
      float prevDist;
      if (this.focusedChild != -1)
      {
        // The focused child is pinned at x = 0, so its distance is measured from its row slot
        // instead. With step 1, focused child 2 and the container at -2.6, the slot is 0.6 away,
        // so child 3 at 0.4 takes focus.
        this.focusedPos = Vector2.right * (this.focusedChild * this.childStep + this.tf.position.x);
        prevDist = Vector2.Distance(this.center, this.focusedPos);
      }
      else
      {
        // With no child focused, the first child closer than this large constant gets focus.
        prevDist = 100500f;
      }
      for (int i = 0; i < this.childCount; i++)
      {
        if (i != this.focusedChild)
        {
          if (Vector2.Distance(this.center, this.childs[i].transform.position) < prevDist)
          {
            // Restoring the slots first puts the previously pinned child back into the row before
            // the new child is pinned.
            this.RestorePositions();
            if (this.focusedChild != -1)
            {
              this.childs[this.focusedChild].UnFocus();
            }
            this.focusedChild = i;
            this.childs[i].Focus();
            Vector3 newChildPos = this.childs[i].transform.position;
            newChildPos.x = 0f;
            this.childs[i].transform.position = newChildPos;
            break;
          }
        }
        else
        {
          // The focused child is pinned again each frame, so it stays at x = 0 while the container
          // scrolls.
          Vector3 newChildPos = this.childs[i].transform.position;
          newChildPos.x = 0f;
          this.childs[i].transform.position = newChildPos;
        }
      }
    }
    
    public void OpenOnPos(int index, float visibleZone, bool animatedFocus = false, float listAppearanceTime = 0f)
    {
      if (index >= this.childCount)
      {
        return;
      }
      this.RestorePositions();
      if (this.focusedChild != -1)
      {
        this.childs[this.focusedChild].UnFocus(false);
      }
      Vector3 oldPos = this.tf.position;
      // The container shifts left by the slot's offset: step 1.5 and index 2 give container x =
      // -3.
      oldPos.x = -this.childStep * index;
      this.tf.position = oldPos;
      this.childs[index].Focus(animatedFocus);
      oldPos = this.childs[index].transform.position;
      oldPos.x = 0f;
      this.childs[index].transform.position = oldPos;
      this.focusedChild = index;
      // An appearance time of zero skips the slide and leaves the children where they are.
      if (!MathTools.EqualTo(listAppearanceTime, 0f))
      {
        this.PlayAppearance(true, visibleZone, listAppearanceTime);
      }
    }
    
    public void HideList(float visibleZone, float animationTime, bool hideFocused = false)
    {
      this.PlayAppearance(false, visibleZone, animationTime, hideFocused);
    }
    
    private void PlayAppearance(bool appear, float visibleZone, float animationTime, bool appearFocused = false)
    {
      float x;
      for (int i = 0; i < this.childCount; i++)
      {
        // The focused child slides only when asked to, and it always uses the right side.
        if (i == this.focusedChild)
        {
          if (appearFocused)
          {
            this.childs[i].PlayAppearance(appear, visibleZone, false, animationTime);
          }
        }
        else
        {
          x = this.childs[i].transform.position.x;
          // Children in the left half of the zone slide on the left and those in the right half
          // slide on the right. Children outside the zone, or exactly at x = 0, are left as they
          // are.
          if (-visibleZone / 2f <= x && x < 0f)
          {
            this.childs[i].PlayAppearance(appear, visibleZone, true, animationTime);
          }
          else
          {
            if (0f < x && x <= visibleZone / 2f)
            {
              this.childs[i].PlayAppearance(appear, visibleZone, false, animationTime);
            }
          }
        }
      }
    }
    #endregion
  }
}
