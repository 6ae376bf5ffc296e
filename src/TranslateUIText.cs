/*
 * Fills the sibling Text with the translation of textData at Start; Refresh can be called again
 * after textData.Params changes, as SkinListItem does for its reward text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TranslateUIText : MonoBehaviour
{
    public TranslateTextData textData;
    public Text TargetUIText;

    void Awake()
    {
        TargetUIText = GetComponent<Text>();        
    }
    void Start()
    {
        Refresh();
    }

    /// <summary>
    /// UI 띄우기
    /// </summary>
    public void Refresh()
    {
        if (TargetUIText != null)
        {
            TargetUIText.text = TextDataManager.Instance.GetText(textData);
        }
        else
        {
            Debug.LogWarning(gameObject.name + " : UI Text 컴포넌트가 연결되지 않았습니다.");
        }
    }
}
