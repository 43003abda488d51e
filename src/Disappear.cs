using UnityEngine;

/// <summary>
/// Fades the sprite out while anything is inside its trigger and back in once it leaves.
/// </summary>
public class Disappear : MonoBehaviour
{
    public float FadeSpeed = 1.0f;
    private bool FadingIn = true;
    private int Inside;
	private SpriteRenderer SR;
	
	void Awake()
	{
		SR = GetComponent<SpriteRenderer>();
	}
    // Update is called once per frame
    void Update()
    {
		Color c = SR.color;
		
		
		// Alpha changes by FadeSpeed per second; example: at 1.0 a full fade takes about one
		// second.
		if (FadingIn == true && c.a < 1)
		{
			c.a += FadeSpeed * Time.deltaTime;
		}
		else if (FadingIn == false && c.a > 0)
		{
			c.a -= FadeSpeed * Time.deltaTime;
			}
		
		// The color is only assigned when it changed.
		if (SR.color != c)
		{
			SR.color = c;
		}
		}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		Inside++;
		FadingIn = false;
	}
	
	void OnTriggerExit2D(Collider2D col)
	{
		// Fades back in only once the last collider inside has left.
		FadingIn = --Inside <= 0;
	}

}
