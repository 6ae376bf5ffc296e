using UnityEngine;
using UnityEngine.UI;
public class BigNumber : MonoBehaviour
{

    static char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();

    /// <summary>
    /// 1500 becomes "1.5A", 2,500,000 becomes "2.5B", and anything below 1000 uses the N format
    /// with dotPoint. dotPoint is ignored once a unit is added.
    /// </summary>
    public static string NumberFormat(double number, int dotPoint = 0)
    {
        double origin = number;

        double threshold = 1000;
        int level = -1;

        string unit;
        if (number >= threshold)
        {
            while (number >= threshold)
            {
                threshold *= 1000;
                level += 1;
            }

            number /= (threshold / 1000d);
            // A value that rounds up to 1000.0 is shown in the next unit.
            if (System.Math.Round(number, 1) >= 1000)
            {
                number /= 1000;
                level += 1;
            }

            unit = GetTabUnit(level);
        }
        else
        {
            unit = string.Empty;
        }


        if (unit == string.Empty)
        {
            return origin.ToString("N" + dotPoint);
        }
        else
        {
            // The scaled value rounds below 1000, so no group separator appears. Any comma left is
            // a decimal comma, which becomes a dot.
            return (number.ToString("N1").Replace(",", ".")) + unit;
        }
    }

    static string GetTabUnit(int index)
    {
        string output = string.Empty;
        // Past Z the letter is repeated: index 26 gives "AA" and index 27 gives "BB".
        int sizeIndex = Mathf.FloorToInt(index / 26.0f) + 1;//0~25까지 +1

        int alphaIndex = index % 26;
        for (int i = 0; i < sizeIndex; i++)
        {
            output += alpha[alphaIndex];
        }

        return output;
    }
}
