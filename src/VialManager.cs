using UnityEngine;

public class VialManager : MonoBehaviour
{
    public int MaxVials = 2;
    public int FullVials = 0;
    public float Healing = 100f;
    public float Blood;
    public float Threshold = 100f;
    /// <summary>
    /// Full vials are counted at Threshold each; for example, 1 vial, 40 blood and Threshold 100
    /// give 140.
    /// </summary>
    public float TotalBlood { get { return FullVials * Threshold + Blood; } }
    public float MaxBlood { get { return MaxVials * Threshold; } }

    public void AddBlood(float amount)
    {
        if (FullVials < MaxVials)
        {
            Blood += amount;
            if (Blood >= Threshold)
            {
                // Overflow is dropped: 90 blood plus 30 gives one vial and 0, not 20. Once every
                // vial is full, no blood is added.
                Blood = 0;
                FullVials++;
            }
        }
    }

    public void UseVial()
    {
        PlayerController pc = GetComponent<PlayerController>();
        // A vial is neither used nor spent at full health.
        if (FullVials > 0 && pc.HP < pc.HPMax)
        {
            FullVials--;
            pc.ModHealth(Healing, 0);
        }
    }

    private void OnValidate()
    {
        AddBlood(0);
    }
}
