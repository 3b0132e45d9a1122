/*
 * Holds four wall references and lets a caller put a 2D physics material on the EdgeCollider2D of
 * the child named wallAll.
 */
using UnityEngine;


public class WallGroup : MonoBehaviour
{
    public GameObject wallTop, wallLeft, wallRight, wallBottom;
    
    
    public void Init(PhysicsMaterial2D pm2d)
    {
        if (pm2d != null)
        {
            transform.Find("wallAll").GetComponent<EdgeCollider2D>().sharedMaterial = pm2d;
        }
    }

    // Update is called once per frame
    private void Update()
    {
     
    }
}
