using UnityEngine;

/// <summary>
/// Empty component with no behaviour; the bomb logic is in Ball.
/// </summary>
public class BombBall : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
