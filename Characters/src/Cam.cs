/*
 * Drives the camera's effects from UpdateCam, called once per frame: a decaying random shake
 * started by Shake, a small steady jitter while lasers are active, and a full-screen flash that
 * alternates black and white for a set number of steps after Explode. Awake widens the
 * orthographic view to a minimum world size and sizes the flash sprite to match. Only the z of the
 * starting position is kept, so every reset puts the camera back at x = y = 0.
 */
using UnityEngine;

public class Cam : MonoBehaviour
{
  public static Cam Instance { get { return instance; } }
  private static Cam instance;

  [SerializeField] private GameObject explostionObject;
  [SerializeField] private SpriteRenderer explosionRenderer;


  [SerializeField] private float shakeRange = 0.1f;
  [SerializeField] private float laserShakeRange = 0.1f;
  [SerializeField] private float shakeTime = 1f;
  [SerializeField] private int explodeSteps = 2;
  [SerializeField] private float explodeStepDuration = 0.033333333f;

  private int explodeStep;

  private float leftShakeTime;
  private float leftExplodeTime;
  
  private bool shaking;
  private bool exploding;

  private float startPos;
  private Transform tf;

  // =============================================================

  private void Awake()
  {
    instance = this;
    tf = transform;
    startPos = tf.position.z;

    Camera cam = Camera.main;

    Vector3 wPoint = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));

    // Grows the view in 0.1 steps until the screen's top-right corner lies at least 25 units right
    // and 14 units up in world space. It can only enlarge the view, never shrink it.
    while (wPoint.x < 25 || wPoint.y < 14)
    {
      cam.orthographicSize += 0.1f;
      wPoint = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
    }

    // The corner coordinates are the view's half-extents, so doubling them gives its full width
    // and height.
    explosionRenderer.gameObject.transform.localScale = wPoint * 2.0f;
  }

  // =============================================================

  public void UpdateCam(bool hasLasers = false)
  {
    if (shaking)
    {
      leftShakeTime -= Time.deltaTime;
      if (leftShakeTime > 0.0f)
      {
        // Amplitude shrinks with the time left: with shakeRange 0.1 and 0.5 s left, offsets fall
        // within ±0.05 and fade to zero.
        float x = Random.Range(-shakeRange * leftShakeTime, shakeRange * leftShakeTime);
        float y = Random.Range(-shakeRange * leftShakeTime, shakeRange * leftShakeTime);

        tf.position = new Vector3(x, y, startPos);
      }
      else
      {
        tf.position = Vector3.forward * startPos;
        shaking = false;
      }
    }
    else
    {
      // Laser jitter applies only when no shake is running; a shake replaces it.
      if(hasLasers)
      {
        float x = Random.Range(-laserShakeRange, laserShakeRange);
        float y = Random.Range(-laserShakeRange, laserShakeRange);

        tf.position = new Vector3(x, y, startPos);
      }
      else
      {
        tf.position = Vector3.forward * startPos;
      }
    }

    if(exploding)
    {
      leftExplodeTime -= Time.deltaTime;
      if(leftExplodeTime <= 0.0f)
      {
        // Each step lasts explodeStepDuration. With explodeSteps 2 the flash shows black, then
        // white, then closes when the step count reaches 2.
        leftExplodeTime = explodeStepDuration;
        explodeStep++;
        if(explodeStep == explodeSteps)
        {
          ElriNex.CommonTools.Deactivate(explostionObject);
          exploding = false;
        }
        else
        {
          explosionRenderer.color = (explodeStep % 2 == 1) ? Color.white : Color.black;
        }
      }
    }
  }

  public void StopExploding()
  {
    ElriNex.CommonTools.Deactivate(explostionObject);
    exploding = false;
  }

  public void Shake( float factor = 1.0f )
  {
    shaking = true;
    // A factor above 1 both lengthens the shake and raises its starting amplitude, because
    // amplitude scales with the time left.
    leftShakeTime = shakeTime * factor;
  }

  public void Explode()
  {
    exploding = true;
    // Adding this frame's deltaTime offsets the subtraction on the next UpdateCam call, so the
    // first black step lasts a full step.
    leftExplodeTime = explodeStepDuration + Time.deltaTime;
    explodeStep = 0;
    ElriNex.CommonTools.Activate(explostionObject);
    explosionRenderer.color = Color.black;
    Sounds.Instance.Play(SfxSound.Explosion);
  }

  public void Restore()
  {
    shaking = false;
    exploding = false;
    ElriNex.CommonTools.Deactivate(explostionObject);
    tf.position = Vector3.forward * startPos;
  }

  // =============================================================
}
