using UnityEngine;

public class BossWave : MonoBehaviour
{
    private float waveTime = 2f;
    private bool casted = false;
    private float timeLeft;
    private MobController Caster;
    private Collider2D[] Victims;
    private Vector2 Position;

    public void castWave(MobController caster, Collider2D[] victims, Vector2 position)
    {
        casted = true;
        timeLeft = waveTime;
        Caster = caster;
        Victims = victims;
        Position = position;
    }


    // Update is called once per frame
    void Update()
    {
        // After the cast, every frame destroys any blood pools among the victims, skipping those
        // already destroyed; nothing ends this component or clears casted.
        if(casted)
        {
            for(int i = 0; i < Victims.Length; i++)
            {
                if (Victims[i] && Victims[i].GetComponent<BloodPoolPhysics>())
                {
                    Destroy(Victims[i].gameObject);
                }
                
            }
        }
    }
}
