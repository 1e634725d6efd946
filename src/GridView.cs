using UnityEngine;

/// <summary>
/// Scroll list: active copies of itemTemplate under content.
/// </summary>
public class GridView : MonoBehaviour
{
    public GameObject itemTemplate;
    public RectTransform content;

    private bool inited;
    private Vector2 startPosition;

    /// <summary>
    /// Hides the template and keeps the content's start position; runs once.
    /// </summary>
    public void Init()
    {
        if (inited)
        {
            return;
        }
        inited = true;
        itemTemplate.SetActive(false);
        startPosition = content.anchoredPosition;
    }

    public GameObject AddContent()
    {
        Init();
        GameObject go = Instantiate(itemTemplate, content);
        go.SetActive(true);
        return go;
    }

    public void RemoveContent(GameObject go)
    {
        Destroy(go);
    }

    public void ScrollToStart()
    {
        content.anchoredPosition = startPosition;
    }
}
