/*
 * Shows a remain/total pair as whole-number text and as a slider fraction, leaving the text blank
 * until IsStarted is set.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ListItemProgressBar : MonoBehaviour {
    public Text ProgressBarText;
    public Slider ProgressBarImage;
    public bool IsStarted = false; // 시작 전엔 데이터가 보이지 않게 합니다.

    public static string ProgressBarDataName = "ProgressValue_";

    StringBuilder sb = new StringBuilder();
    public void Start() {
        ProgressBarText.text = string.Empty;
    }

    public void OnProgressing(float remain, float total) {
        if (IsStarted == false) return;
        sb.Length = 0;
        sb.Append(remain.ToString("N0"));
        sb.Append(" / ");
        sb.Append(total.ToString("N0"));

        // Example: remain 250 and total 1000 give a slider value of 0.25 and, in an en-US culture,
        // the text "250 / 1,000".
        ProgressBarImage.value = remain / total;
        ProgressBarText.text = sb.ToString();
    }
}
