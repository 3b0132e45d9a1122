using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only holds scene references; no loading behaviour lives here.
/// </summary>
public class LoadingUI : MonoBehaviour
{
    public Slider loadingBar;
    public Text errorText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
