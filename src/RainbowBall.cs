using UnityEngine;

/// <summary>
/// Empty component with no behaviour; the rainbow logic is in Ball.
/// </summary>
public class RainbowBall : MonoBehaviour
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
