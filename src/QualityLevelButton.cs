/*
 * Button handlers that each store one GraphicsSettings level in SaveManager and then call
 * QualitySettingsManager.Init, so the saved value is in place before Init runs. Unlike
 * GraphicsQualitySettingsModule, they update no underline or menu background.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityLevelButton:MonoBehaviour
{

    public void LowQuality()
    {
        SaveManager.GraphicsDetail = GraphicsSettings.LOW;
        QualitySettingsManager.Init();
    }

    public void MediumQuality()
    {
        SaveManager.GraphicsDetail = GraphicsSettings.MEDIUM;
        QualitySettingsManager.Init();
    }

    public void HighQuality()
    {
        SaveManager.GraphicsDetail = GraphicsSettings.HIGH;
        QualitySettingsManager.Init();
    }

    public void AutoQuality()
    {
        SaveManager.GraphicsDetail = GraphicsSettings.AUTO;
        QualitySettingsManager.Init();
    }

    public void CustomQuality()
    {
        SaveManager.GraphicsDetail = GraphicsSettings.CUSTOM;
        QualitySettingsManager.Init();

    }
}
