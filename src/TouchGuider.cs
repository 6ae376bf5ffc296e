using UnityEngine;

public class TouchGuider : MonoBehaviour
{
    /// <summary>
    /// 아이콘 가이드 판넬
    /// </summary>
    public GameObject PanelRoot;
    
    /// <summary>
    /// 현재 클릭 횟수
    /// </summary>
    int tapCount = 0;

    /// <summary>
    /// 가이드 종료를 위해 남은 횟수
    /// </summary>
    public int TouchCount = 2;

    /// <summary>
    /// 가이드 화면 클릭 할 때
    /// </summary>
    public void OnClick()
    {
        // Taps past the second are ignored until the check resets the count.
        if(tapCount >= 2)
        {
            return;
        }

        if(tapCount <= 0)
        {
            // The first tap opens a 0.3 second window; two taps in it count as a double tap.
            Invoke("TapCheck", 0.3f);
        }
        tapCount++;
    }
    /// <summary>
    /// 클릭 여부 체크
    /// </summary>
    void TapCheck()
    {
        switch(tapCount)
        {
            // A single tap does nothing and just resets.
            case 1:
                break;
            case 2:
                GameObject.Find("PrimeHeart").GetComponent<PrimeHeart>().IntoPrimeHeart();
                PanelRoot.gameObject.SetActive(false);
                break;
        }

        tapCount = 0;
    }
}
