/*
 * Makes the attached Light flicker while the game is playing. Each fade runs from the current
 * intensity to a random target between minIntensity and maxIntensity over a random time between
 * the two transition bounds. Outside play mode it instead clears the hide flags on any text, mesh
 * or canvas renderer. When flickering is on, it also pins the editor intensity to the midpoint of
 * the range.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
[ExecuteAlways]
public class BasicLight : MonoBehaviour
{
	[Tooltip("When this is enabled, the in-editor light intensity will be the average of the two values beneath it. When it is disabled, it is set as normal in the Light component.")]
	public bool flickerEnabled = true;
	[Tooltip("The lowest intensity the light will go.")]
	public float minIntensity = 8f;
	[Tooltip("The highest intensity the light will go.")]
	public float maxIntensity = 12f;
	[Tooltip("The shortest time it will take the light to lerp between two values. Should be very low, less than one tenth of a second.")]
	public float minTransitionTime = 0.02f;
	[Tooltip("The shortest time it will take the light to lerp between two values. Should be pretty low, no more than 1/6th of a second.")]
	public float maxTransitionTime = 0.2f;
	private float oldIntensity;
	private float targetIntensity;
	private float currentTransitionTime;
	/// <summary>
	/// Progress of the current fade; any value of 1 or more counts as finished, and the next
	/// playing frame picks a new target and duration.
	/// </summary>
	private float t = 1;
	private Light li;
    void Start()
    {
		li = GetComponent<Light>();
    }
	
	void Update()
	{
		if (Application.IsPlaying (gameObject)) {
			if (flickerEnabled) {
				if (t >= 1) {
					// Fading from the light's present value keeps fades continuous, because the
					// last Lerp of a fade lands exactly on its target.
					oldIntensity = li.intensity;
					targetIntensity = Random.Range (minIntensity, maxIntensity);
					currentTransitionTime = Random.Range (minTransitionTime, maxTransitionTime);
					t = 0;
				} else {
					// t starts at 1, so the first frame picks a target before any fade.
					t += (1 / currentTransitionTime) * Time.deltaTime;
					// Mathf.Lerp clamps t, so an overshoot past 1 still ends on the target. For
					// example, a 0.1 s fade at 0.02 s frames adds 0.2 to t each frame and ends
					// after five frames.
					li.intensity = Mathf.Lerp (oldIntensity, targetIntensity, t);
				}
			}
		} else {
			// Only the renderers the object has are shown again.
			if (GetComponent<TextMesh> ()) GetComponent<TextMesh> ().hideFlags = HideFlags.None;
			if (GetComponent<MeshRenderer> ()) GetComponent<MeshRenderer> ().hideFlags = HideFlags.None;
			if (GetComponent<CanvasRenderer> ()) GetComponent<CanvasRenderer> ().hideFlags = HideFlags.None;
			if (flickerEnabled) {
				// With the defaults 8 and 12, the editor shows 10.
				li.intensity = (minIntensity + maxIntensity) / 2;
			}
		}
	}
}
