/*
 * Spawns a particle effect at the player root plus a per-kind offset whenever a collider tagged
 * Foot, Hand or Player enters this trigger.
 */
using UnityEngine;

public class FootParticle : MonoBehaviour
{
    public GameObject playerRoot;
    public GameObject footParticle;
    public GameObject handParticle;
    public GameObject jumParticle;
    public Vector3 offset;
    public Vector3 offsetHand;
    public Vector3 offsetJump;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        // The three tag checks are independent, so each entering collider spawns at most the one
        // effect matching its tag.
        if(other.tag == "Foot")
        {
            Instantiate(footParticle, playerRoot.transform.position + offset, Quaternion.identity);
        }

        if((other.tag == "Hand"))
        {
            Instantiate(handParticle, playerRoot.transform.position + offsetHand, Quaternion.identity);
        }

        if((other.tag == "Player"))
        {
            Instantiate(jumParticle, playerRoot.transform.position + offsetJump, Quaternion.identity);
        }
    }
}
