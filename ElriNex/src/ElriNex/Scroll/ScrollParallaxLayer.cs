/*
 * Moves this object sideways by deltaX times its factor. Outside a ScrollContainerBase the factor
 * is lowered by one, so a layer with factor f given -d still travels d(1-f) in world space.
 */
using UnityEngine;

namespace ElriNex.Scroll
{
public class ScrollParallaxLayer : MonoBehaviour
{
	Transform tf;

	[Range(-1f, 1f), SerializeField] float parallaxFactor;
	float factorDelta;
	Vector3 moveDelta;


	void Start()
	{
		tf = transform;
		moveDelta = Vector3.zero;

		factorDelta = 0f;
		// this one is for background

		if (GetComponentInParent<ScrollContainerBase>() == null)
			factorDelta -= 1f;
	}

	public void Move(float deltaX)
	{
		moveDelta.x = deltaX * (parallaxFactor + factorDelta);
		tf.position += moveDelta;
	}
	
}
}
