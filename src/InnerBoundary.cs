/*
 * Lifts balls inside the inner boundary: on each physics step, a ball in the trigger with upward
 * speed below 0.5 gets a unit upward force.
 */
using UnityEngine;
using UnityEngine.UI;

public class InnerBoundary : MonoBehaviour
{
    public GameObject lien;

    private Ball tempBall;


    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ball")
        {
            tempBall = collision.gameObject.GetComponent<Ball>();
            if(tempBall.rigidBody.velocity.y < 0.5f)
            { 
                tempBall = collision.gameObject.GetComponent<Ball>();
                tempBall.rigidBody.AddForce(Vector2.up);
            }
        }
    }



}
