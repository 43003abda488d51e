using UnityEngine;

/// <summary>
/// Keeps the portal on every frame once BossDefeated is set; nothing here clears the flag.
/// </summary>
public class BossVictoryManager : MonoBehaviour
{
	[SerializeField]
	private GameObject Portal;
	public bool BossDefeated;
	// Start is called before the first frame update
	void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
		if (BossDefeated == true )
		{
			Portal.SetActive(true);
		}
    }
}
