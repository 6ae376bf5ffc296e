/*
 * Displays the remaining play hearts for two minigames and lets the player refill them by watching
 * an ad. SetHeart turns DataController's remaining cooldown into fill amounts for three hearts and
 * toggles the play and ad buttons. OnEnable, a once-per-second Update and a successful ad each
 * call it for both minigames.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TrainingPanel : MonoBehaviour {

    /// <summary>
    /// 미니게임 남은 시간 표시 하트
    /// </summary>
    public Transform[] MiniGameLife;
    public Button[] PlayButton;
    public Button[] ChargeByAdButton;

    float deltaTime = 0;

    /// <summary>
    /// 광고 충전 타겟  1,2
    /// </summary>
    int chargeTargetType;

    void OnEnable()
    {
        SetHeart(0, DataController.GetMiniGamePlayCount(1));
        SetHeart(1, DataController.GetMiniGamePlayCount(2));
        deltaTime = 0;
    }
    /// <summary>
    /// 미니게임 남은 시간 표시하기
    /// </summary>
    /// <param name="type">0 = 러너 , 1 = 클리커</param>
    /// <param name="count">현재 카운트</param>
    public void SetHeart(int type, int count)
    {
        for (int i = 0; i < 3; i++)
        {
            // type 0 and 1 read minigames 1 and 2. Heart i is full once the remaining time falls
            // below its slot; e.g. cooldown 600 and 900 left give -300, 300 and 900, so the fills
            // are 1, 0.5 and 0.
            int time = DataController.GetMinigameRemainTime(type + 1) - DataController.MiniGameCoolTimeSecond * (2 - i);

            //게이지 초기화
            if (time > DataController.MiniGameCoolTimeSecond)
            {
                MiniGameLife[type].GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 0;
            }
            else if (time <= 0)
            {
                MiniGameLife[type].GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 1;
            }
            else
            {
                MiniGameLife[type].GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 1 - (float)time / DataController.MiniGameCoolTimeSecond;
            }
        }
        // Play is allowed while count is positive; the ad button shows only when count is zero or
        // less.
        PlayButton[type].interactable = count > 0;

        //button 처리. 미니게임 플레이 카운트가 0일때
        ChargeByAdButton[type].gameObject.SetActive(count <= 0);

    }
    

    void Update()
    {
        // Accumulates frame time so the hearts redraw about once a second.
        if(deltaTime >= 1f)
        {
            SetHeart(0, DataController.GetMiniGamePlayCount(1));
            SetHeart(1, DataController.GetMiniGamePlayCount(2));
            deltaTime = 0;
        }
        deltaTime += Time.deltaTime;
    }

    /// <summary>
    /// 광고동영상 보고 충전하기
    /// </summary>
    public void ChargeByAd(int type)
    {
        UnityADSManager.Instance.ShowAD(AdsResult);
        chargeTargetType = type;
    }
    /// <summary>
    /// 광고 재생 결과 처리 콜백
    /// </summary>
    void AdsResult(bool IsSuccess)
    {
        if(IsSuccess)
        {
            DataController.Instance.InitMiniGameRemainTime(chargeTargetType);
            SetHeart(0,DataController.GetMiniGamePlayCount(1));
            SetHeart(1, DataController.GetMiniGamePlayCount(2));
        }
    }
}
