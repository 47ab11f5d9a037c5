using UnityEngine;

/// <summary>
/// 업적의 UI에 관한 스크립트
/// </summary>
public class AchievementsObject : MonoBehaviour 
{
    public UILabel NameLabel;
    public UILabel ExplainLabel;
    public UILabel ProgressLabel;
    public UILabel IndemnityLabel;
    public UILabel IndemnityLabel2;

    public UISprite bar;

    public GameObject[] Btn = new GameObject[2];
    
    /// <summary>
    /// UI정보와 절차적 현재레벨 값을 셋팅
    /// </summary>
    /// <param name="Data">업적의 UI정보</param>
    public void UISet(AchievementsData Data)
    {
        NameLabel.text = Data.Name;
        ExplainLabel.text = Data.Explain;
        // Progress always starts at "0" here; only the target Data.Value comes from the data, so
        // the current count must be written elsewhere.
        ProgressLabel.text = "0" + "/" + Data.Value;
        // Both reward labels show the same Indemnity value.
        IndemnityLabel.text = Data.Indemnity.ToString();
        IndemnityLabel2.text = Data.Indemnity.ToString();
    }

}
