/*
 * Drops a slimePool prefab each time its object, if it has a MobController, moves more than 20
 * units from the last drop point. Live pools are capped at maxSlimePools, and each pool calls
 * DecreaseSlimePool when it starts to fade.
 */
using UnityEngine;

public class SlimePoolCreator : MonoBehaviour
{
    public int maxSlimePools = 10;
    private Vector2 oldPos;
    private int numSlimePools;

    void Start()
    {
        oldPos = gameObject.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if ((gameObject.GetComponent<MobController>()) && Vector2.Distance(gameObject.transform.position, oldPos) > 20f && numSlimePools < maxSlimePools)
        {
            GameObject obj = Instantiate(Resources.Load("slimePool"), gameObject.transform.position, Quaternion.identity) as GameObject;
            numSlimePools++;
            SpriteRenderer objSprite = obj.GetComponent<SpriteRenderer>();
            if (objSprite)
            {
                objSprite.sortingLayerName = "Ground";
                objSprite.sortingOrder = 2;
               
            }
            obj.GetComponent<SlimePoolController>().parent = gameObject;
            oldPos = gameObject.transform.position;
        }
    }

    public void DecreaseSlimePool()
    {
        numSlimePools--;
        // Each fading pool also rerolls the cap to an integer from 2 to 9, since the int Range
        // excludes its upper bound.
        maxSlimePools = Random.Range(2, 10);
    }
}
