/*
 * Holds references to a task list panel's parts and a two-entry page counter that is reset to
 * {1,1}. Init finds the parts among the children, so it must run before they are read; TaskItem,
 * for example, compares its parent with dayTaskPanel.listContent.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskPanel : MonoBehaviour
{
    [HideInInspector]
    public int[] page = new int[] {1,1};

    public Text titleText;
   
    [HideInInspector]
    public RectTransform rectTransform;
    
    [HideInInspector]
    public RankingPanelScrollView rankingPanelScrollView;

    [HideInInspector]
    public GameObject listContent;

    [HideInInspector]
    public ScrollRect scrollRect;

    [HideInInspector]
    public bool isSimple;


    void Start()
    {
        InitPage();
    }

    public void InitPage() {
        page = new int[] {1,1};
    }

    public void Init() {
        rectTransform = transform.GetComponent<RectTransform>();
        rankingPanelScrollView = transform.GetComponentInChildren<RankingPanelScrollView>();
        listContent = transform.GetComponentInChildren<VerticalLayoutGroup>().gameObject;
        scrollRect = transform.GetComponentInChildren<ScrollRect>();
        // True only when "My" appears after the first character. A name that starts with "My"
        // gives index 0, so isSimple is false.
        isSimple = this.gameObject.name.IndexOf("My") > 0;
    }
}
