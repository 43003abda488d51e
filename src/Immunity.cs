/*
 * Keeps a caster's HP fixed for timeImmune seconds: castImmunity records current HP, and each
 * Update writes it back, undoing any damage or healing, until the timer ends and the object is
 * destroyed.
 */
using UnityEngine;

public class Immunity : MonoBehaviour
{
    private float timeImmune = 2f;
    private bool casted = false;
    private float timeLeft;
    private MobController Caster;
    private float hp;


    public void castImmunity(MobController caster)
    {
        casted = true;
        timeLeft = timeImmune;
        Caster = caster;
        Debug.Log(Caster.name + " is immune!");
        hp = Caster.HP;
    }

    // Update is called once per frame
    void Update()
    {
        if (casted)
        {
            timeLeft -= Time.deltaTime;
            Caster.HP = hp;
            if (timeLeft <= 0)
            {
                casted = false;
                Debug.Log(Caster.name + " is no longer immune");
                Destroy(gameObject);
            }
        }
    }
}
