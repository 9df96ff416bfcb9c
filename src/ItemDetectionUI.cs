/*
 * Each ChangeRotation call turns the object 90 degrees, cycling rot through 90, 180, 270 and 0.
 */
using UnityEngine;

public class ItemDetectionUI : MonoBehaviour
{
	public int rot;
	int length = 125;
	float coef = 104.0f;
	int breakForce = 10000;

	public void ChangeRotation()
	{
		transform.rotation = Quaternion.Euler(0, 0, rot += 90);
		if(rot > 270)
		{
			rot = 0;
		}
	}
}
