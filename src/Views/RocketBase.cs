using UnityEngine;
using AI;

/// <summary>
/// A nation's interceptor site.
/// </summary>
public class RocketBase : MonoBehaviour
{
	/// <summary>
	/// The interceptor flies half of ROCKET_FLY_TIME, half again when upgraded; then the weapon it
	/// aims at is destroyed if it is still flying.
	/// </summary>
	public void FireInterceptRocket(GameObject target, bool upgraded)
	{
		float flightTime = AISettings.ROCKET_FLY_TIME / (upgraded ? 4f : 2f);
		Shell.Instance.CallDelayed(() =>
		{
			if(target)
				Debug.Log(target.name + " intercepted");
			Destroy(target);
		}, flightTime);
	}
}
