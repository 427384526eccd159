/*
 * Displays craft progress as a whole-number countdown label and a fill bar that grows toward full
 * as time runs out.
 */
using GALMEZA.Portable.UI;
using UnityEngine;
using UnityEngine.UI;

public class CraftProgressUIConroller : UIController
{
    public Text ProgressText;
    public Image ProgressFill;
    public void UpdateCraftProgress(double timeLeft, double craftTime)
    {
        ProgressText.text = timeLeft.ToString("0.");
        // For craftTime 10 and timeLeft 4, the fill is (10 - 4) / 10 = 0.6.
        ProgressFill.fillAmount = (float)((craftTime - timeLeft) / craftTime);
    }
}
